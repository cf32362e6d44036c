// Tattoo: TattooTexture laid onto the picture in a frame (centre FrameCenter, half sides FrameHalfSize in
// texture pixels, turned by FrameRotation = (cos, sin)), multiplied with the skin so its shading shows through
// the ink, Opacity 0..1. TattooTexture is premultiplied, as the app's textures are.
uniform sampler2D Texture;
uniform sampler2D TattooTexture;
uniform vec2 TextureSize;
uniform vec2 FrameCenter;
uniform vec2 FrameHalfSize;
uniform vec2 FrameRotation;
uniform float Opacity;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 c = texture2D(Texture, vTexCoord0.xy);
	vec2 d = vTexCoord0.xy * TextureSize - FrameCenter;
	vec2 l = vec2(d.x * FrameRotation.x + d.y * FrameRotation.y, -d.x * FrameRotation.y + d.y * FrameRotation.x) / FrameHalfSize;
	if (abs(l.x) < 1.0 && abs(l.y) < 1.0)
	{
		vec4 t = texture2D(TattooTexture, l * 0.5 + 0.5) * Opacity;
		c.rgb = c.rgb * (1.0 - t.a) + c.rgb * t.rgb;
	}
	gl_FragColor = c * vFrontColor;
}
