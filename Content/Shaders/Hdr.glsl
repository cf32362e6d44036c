// Hdr: the HDR look. Each pixel's brightness is pushed away from the mean brightness of its surroundings (two
// rings of samples, 6 and 14 pixels out), which brings out local detail, and the colour is a little enriched;
// Amount 0 leaves the picture as it was, 1 is the full look. TexelSize is one pixel (1/width, 1/height).
uniform sampler2D Texture;
uniform vec2 TexelSize;
uniform float Amount;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

float Lum(vec2 uv)
{
	return dot(texture2D(Texture, uv).rgb, vec3(0.299, 0.587, 0.114));
}

void main()
{
	vec2 uv = vTexCoord0.xy;
	vec4 c = texture2D(Texture, uv);
	float lum = dot(c.rgb, vec3(0.299, 0.587, 0.114));
	float around = 0.0;
	for (int i = 0; i < 8; i++)
	{
		float a = float(i) * 0.785398;
		vec2 d = vec2(cos(a), sin(a)) * TexelSize;
		around += Lum(uv + d * 6.0) + Lum(uv + d * 14.0);
	}
	around /= 16.0;
	vec3 rgb = c.rgb + (lum - around) * 1.5 * Amount;
	float l2 = dot(rgb, vec3(0.299, 0.587, 0.114));
	rgb = mix(vec3(l2), rgb, 1.0 + 0.3 * Amount);
	gl_FragColor = vec4(clamp(rgb, 0.0, 1.0), c.a) * vFrontColor;
}
