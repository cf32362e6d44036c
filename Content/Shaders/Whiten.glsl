// Whiten: takes the colour out (yellow teeth, red eyes' whites) and lifts the brightness. Strength 0..1.
uniform sampler2D Texture;
uniform float Strength;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 c = texture2D(Texture, vTexCoord0.xy);
	float lum = dot(c.rgb, vec3(0.299, 0.587, 0.114));
	vec3 white = mix(c.rgb, vec3(lum), 0.8 * Strength);
	white += (vec3(1.0) - white) * 0.3 * Strength;
	gl_FragColor = vec4(white, c.a) * vFrontColor;
}
