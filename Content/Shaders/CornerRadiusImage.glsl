// CornerRadiusImage: the sprite with its corners rounded off. Size is the sprite's drawn size and Radius the
// corners' radius, both in the same pixels; outside the rounded rectangle it is transparent, with a one-pixel
// soft edge.
uniform sampler2D Texture;
uniform vec2 Size;
uniform float Radius;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec2 halfSize = Size * 0.5;
	vec2 q = abs(vTexCoord0.xy * Size - halfSize) - (halfSize - vec2(Radius));
	float distance = length(max(q, 0.0)) + min(max(q.x, q.y), 0.0) - Radius;
	gl_FragColor = texture2D(Texture, vTexCoord0.xy) * vFrontColor * clamp(0.5 - distance, 0.0, 1.0);
}
