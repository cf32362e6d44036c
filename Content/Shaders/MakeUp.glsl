// MakeUp: the colour MakeUpColor laid on the skin as a "colour" blend: the make-up's hue and saturation with the
// skin's own lightness, so the skin's shading and texture stay. Strength 0..1.
uniform sampler2D Texture;
uniform vec4 MakeUpColor;
uniform float Strength;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 c = texture2D(Texture, vTexCoord0.xy);
	vec3 w = vec3(0.299, 0.587, 0.114);
	vec3 m = MakeUpColor.rgb + vec3(dot(c.rgb, w) - dot(MakeUpColor.rgb, w));
	// Bring the colour back into range about its lightness, as the colour blend mode does.
	float l = dot(m, w);
	float lo = min(m.r, min(m.g, m.b));
	float hi = max(m.r, max(m.g, m.b));
	if (lo < 0.0)
		m = l + (m - l) * l / (l - lo);
	if (hi > 1.0)
		m = l + (m - l) * (1.0 - l) / (hi - l);
	gl_FragColor = vec4(mix(c.rgb, m, Strength), c.a) * vFrontColor;
}
