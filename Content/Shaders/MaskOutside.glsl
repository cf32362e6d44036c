// MaskOutside: the sprite kept where inputTexture's alpha is (the mask's shape, in the sprite's
// coordinates) and covered with CoverColor outside it, with the shape's soft edge between the two.
uniform sampler2D Texture;
uniform sampler2D inputTexture;
uniform vec4 CoverColor;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 color = texture2D(Texture, vTexCoord0.xy);
	float keep = texture2D(inputTexture, vTexCoord0.xy).a;
	gl_FragColor = mix(CoverColor, color, keep) * vFrontColor;
}
