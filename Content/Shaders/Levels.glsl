// Levels: Black and White (0..1) become the ends of the range, then Gamma bends the mid tones (above 1 lighter).
uniform sampler2D Texture;
uniform float Black;
uniform float White;
uniform float Gamma;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 color = texture2D(Texture, vTexCoord0.xy);
	vec3 c = clamp((color.rgb - Black) / max(White - Black, 0.004), 0.0, 1.0);
	gl_FragColor = vec4(pow(c, vec3(1.0 / Gamma)), color.a) * vFrontColor;
}
