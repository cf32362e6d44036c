// BodyCurvesIndicator: the BodyCurves frame as lines in LineColor, LineWidth texture pixels wide: the two sides
// bent as BodyCurves bends them, and the top and bottom. Elsewhere transparent. Same frame parameters as
// BodyCurves; the sprite's texture only gives the size (TextureSize) the uv covers.
uniform sampler2D Texture;
uniform vec2 TextureSize;
uniform vec2 FrameCenter;
uniform vec2 FrameHalfSize;
uniform vec2 FrameRotation;
uniform float AmountLeft;
uniform float AmountRight;
uniform vec4 LineColor;
uniform float LineWidth;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec2 d = vTexCoord0.xy * TextureSize - FrameCenter;
	vec2 l = vec2(d.x * FrameRotation.x + d.y * FrameRotation.y, -d.x * FrameRotation.y + d.y * FrameRotation.x) / FrameHalfSize;
	float c = cos(clamp(l.y, -1.0, 1.0) * 1.5707963);
	float side = 1.0 + (l.x < 0.0 ? AmountLeft : AmountRight) * c * c;
	float onSide = step(abs(abs(l.x) - side) * FrameHalfSize.x, LineWidth) * step(abs(l.y), 1.0);
	float onEnd = step(abs(abs(l.y) - 1.0) * FrameHalfSize.y, LineWidth) * step(abs(l.x), 1.0);
	gl_FragColor = LineColor * max(onSide, onEnd) * vFrontColor.a;
}
