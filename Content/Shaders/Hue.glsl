// Hue: every colour's hue turned by Shift (in turns: 0.5 is half the colour wheel), saturation and value kept.
uniform sampler2D Texture;
uniform float Shift;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 color = texture2D(Texture, vTexCoord0.xy);
	vec3 c = color.rgb;
	float v = max(c.r, max(c.g, c.b));
	float d = v - min(c.r, min(c.g, c.b));
	float h = 0.0;
	if (d > 0.0)
	{
		if (v == c.r)
			h = (c.g - c.b) / d;
		else if (v == c.g)
			h = 2.0 + (c.b - c.r) / d;
		else
			h = 4.0 + (c.r - c.g) / d;
	}
	h = fract(h / 6.0 + Shift);
	// Back from hue, saturation (d / v) and value.
	vec3 k = clamp(abs(fract(h + vec3(1.0, 2.0 / 3.0, 1.0 / 3.0)) * 6.0 - 3.0) - 1.0, 0.0, 1.0);
	gl_FragColor = vec4(v - d + d * k, color.a) * vFrontColor;
}
