// UnSharpen: unsharp masking; the difference between the sprite and its 3x3 blur is added back Amount times,
// which brings out detail.
uniform sampler2D Texture;
uniform vec2 TexelSize;
uniform float Amount;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 c = texture2D(Texture, vTexCoord0.xy);
	vec3 blur = vec3(0.0);
	for (int y = -1; y <= 1; y++)
		for (int x = -1; x <= 1; x++)
			blur += texture2D(Texture, vTexCoord0.xy + vec2(float(x), float(y)) * TexelSize).rgb;
	blur /= 9.0;
	gl_FragColor = vec4(clamp(c.rgb + (c.rgb - blur) * Amount, 0.0, 1.0), c.a) * vFrontColor;
}
