// HighLightAndShadows: Shadows (0..1) lifts the dark tones and Highlights (0..1) brings the bright tones down;
// mid greys move little and 0, 0 leaves the picture as it was.
uniform sampler2D Texture;
uniform float Shadows;
uniform float Highlights;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 c = texture2D(Texture, vTexCoord0.xy);
	float lum = dot(c.rgb, vec3(0.299, 0.587, 0.114));
	float dark = (1.0 - lum) * (1.0 - lum);
	float bright = lum * lum;
	float delta = 0.5 * (Shadows * dark - Highlights * bright);
	gl_FragColor = vec4(clamp(c.rgb + delta, 0.0, 1.0), c.a) * vFrontColor;
}
