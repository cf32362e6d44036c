// Smooth: skin smoothing. A 7x7 blur, one sample every TexelSize, that weighs each neighbour by how close its
// lightness is to the centre's, so pores and small blemishes blur while edges (eyes, lips, hair) stay.
// Strength 0..1 mixes it in.
uniform sampler2D Texture;
uniform vec2 TexelSize;
uniform float Strength;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 centre = texture2D(Texture, vTexCoord0.xy);
	vec3 sum = vec3(0.0);
	float weights = 0.0;
	for (int y = -3; y <= 3; y++)
	{
		for (int x = -3; x <= 3; x++)
		{
			vec3 c = texture2D(Texture, vTexCoord0.xy + vec2(float(x), float(y)) * TexelSize).rgb;
			float d = dot(c - centre.rgb, vec3(0.299, 0.587, 0.114));
			float w = exp(-d * d * 20.0 - float(x * x + y * y) * 0.08);
			sum += c * w;
			weights += w;
		}
	}
	gl_FragColor = vec4(mix(centre.rgb, sum / weights, Strength), centre.a) * vFrontColor;
}
