// Sharpen: each pixel pushed away from the mean of its four neighbours by Amount (0 leaves the picture as it
// was). TexelSize is one pixel of the sprite's texture in texture coordinates (1/width, 1/height).
uniform sampler2D Texture;
uniform vec2 TexelSize;
uniform float Amount;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec2 uv = vTexCoord0.xy;
	vec4 c = texture2D(Texture, uv);
	vec3 n = texture2D(Texture, uv + vec2(TexelSize.x, 0.0)).rgb + texture2D(Texture, uv - vec2(TexelSize.x, 0.0)).rgb
		+ texture2D(Texture, uv + vec2(0.0, TexelSize.y)).rgb + texture2D(Texture, uv - vec2(0.0, TexelSize.y)).rgb;
	gl_FragColor = vec4(clamp(c.rgb + (c.rgb - n * 0.25) * Amount, 0.0, 1.0), c.a) * vFrontColor;
}
