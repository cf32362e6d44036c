// Vibrance: saturation raised (Amount > 0) or lowered (Amount < 0), the more the duller the colour is, so
// colours that are already strong change little. Amount 0 leaves the picture as it was.
uniform sampler2D Texture;
uniform float Amount;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 c = texture2D(Texture, vTexCoord0.xy);
	float lum = dot(c.rgb, vec3(0.299, 0.587, 0.114));
	float sat = max(c.r, max(c.g, c.b)) - min(c.r, min(c.g, c.b));
	float k = 1.0 + Amount * (1.0 - sat);
	gl_FragColor = vec4(clamp(mix(vec3(lum), c.rgb, k), 0.0, 1.0), c.a) * vFrontColor;
}
