// TransitionPixelate: from the sprite (the old picture) to TextureTransform as Progress goes 0 -> 1. The old
// picture breaks into ever larger blocks up to the middle, gives way there to the new one, whose blocks then
// shrink back to single pixels.
uniform sampler2D Texture;
uniform sampler2D TextureTransform;
uniform float Progress;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	// 0 at either end, 1 in the middle, where a block is a twentieth of the picture each way.
	float blocks = 1.0 - abs(2.0 * Progress - 1.0);
	vec2 uv = vTexCoord0.xy;
	if (blocks > 0.0)
	{
		vec2 size = vec2(blocks * 0.05);
		uv = (floor(uv / size) + 0.5) * size;
	}
	vec4 before = texture2D(Texture, uv);
	vec4 after = texture2D(TextureTransform, uv);
	gl_FragColor = mix(before, after, smoothstep(0.4, 0.6, Progress)) * vFrontColor;
}
