// BodyCurves: pulls the left and right sides of a frame (centre FrameCenter, half sides FrameHalfSize in texture
// pixels, turned by FrameRotation = (cos, sin)) out (Amount > 0) or in (< 0), most at mid-height and not at all
// at the top and bottom. A side at 1 (in half widths from the centre) moves to 1 + Amount; the band out to 2 is
// stretched or squeezed to match, so nothing outside it moves. AmountLeft/AmountRight lie in -0.5..0.5.
uniform sampler2D Texture;
uniform vec2 TextureSize;
uniform vec2 FrameCenter;
uniform vec2 FrameHalfSize;
uniform vec2 FrameRotation;
uniform float AmountLeft;
uniform float AmountRight;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec2 d = vTexCoord0.xy * TextureSize - FrameCenter;
	vec2 l = vec2(d.x * FrameRotation.x + d.y * FrameRotation.y, -d.x * FrameRotation.y + d.y * FrameRotation.x) / FrameHalfSize;
	vec2 uv = vTexCoord0.xy;
	float x = abs(l.x);
	if (abs(l.y) < 1.0 && x < 2.0)
	{
		float c = cos(l.y * 1.5707963);
		float a = (l.x < 0.0 ? AmountLeft : AmountRight) * c * c;
		x = x <= 1.0 + a ? x / (1.0 + a) : 1.0 + (x - 1.0 - a) / (1.0 - a);
		l.x = sign(l.x) * x;
		l *= FrameHalfSize;
		uv = (FrameCenter + vec2(l.x * FrameRotation.x - l.y * FrameRotation.y, l.x * FrameRotation.y + l.y * FrameRotation.x)) / TextureSize;
	}
	gl_FragColor = texture2D(Texture, uv) * vFrontColor;
}
