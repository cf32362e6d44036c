// DodgeBurn: Exposure > 0 lightens (dodge), < 0 darkens (burn), the mid tones most and black and white not at
// all; 1 raises the tones to the power 1/2, -1 to the power 2, 0 leaves the picture as it was.
uniform sampler2D Texture;
uniform float Exposure;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 c = texture2D(Texture, vTexCoord0.xy);
	gl_FragColor = vec4(pow(c.rgb, vec3(exp2(-Exposure))), c.a) * vFrontColor;
}
