// Pinch_Bloat: enlarges (Amount > 0) or shrinks (Amount < 0, down to -1) what lies inside an ellipse: the frame
// centred at FrameCenter with half sides FrameHalfSize (texture pixels), turned by FrameRotation (cos, sin).
// Inside, a point at the distance r (0 centre, 1 edge) shows the picture from the distance r^(1 + 0.6 Amount).
uniform sampler2D Texture;
uniform vec2 TextureSize;
uniform vec2 FrameCenter;
uniform vec2 FrameHalfSize;
uniform vec2 FrameRotation;
uniform float Amount;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec2 d = vTexCoord0.xy * TextureSize - FrameCenter;
	vec2 l = vec2(d.x * FrameRotation.x + d.y * FrameRotation.y, -d.x * FrameRotation.y + d.y * FrameRotation.x) / FrameHalfSize;
	float r = length(l);
	vec2 uv = vTexCoord0.xy;
	if (r < 1.0 && r > 0.0001)
	{
		l = l * pow(r, 0.6 * Amount) * FrameHalfSize;
		uv = (FrameCenter + vec2(l.x * FrameRotation.x - l.y * FrameRotation.y, l.x * FrameRotation.y + l.y * FrameRotation.x)) / TextureSize;
	}
	gl_FragColor = texture2D(Texture, uv) * vFrontColor;
}
