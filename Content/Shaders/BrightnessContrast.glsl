// BrightnessContrast: the colours stretched about mid grey by Contrast (1 keeps them), then raised by Brightness.
uniform sampler2D Texture;
uniform float Brightness;
uniform float Contrast;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 color = texture2D(Texture, vTexCoord0.xy);
	gl_FragColor = vec4(clamp((color.rgb - 0.5) * Contrast + 0.5 + Brightness, 0.0, 1.0), color.a) * vFrontColor;
}
