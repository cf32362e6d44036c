// Mask: the sprite kept only where inputTexture lets it through. The mask's red channel is the share kept
// (white keeps, black clears), so a white mask with a black rectangle cuts that rectangle out of the sprite.
uniform sampler2D Texture;
uniform sampler2D inputTexture;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 color = texture2D(Texture, vTexCoord0.xy) * vFrontColor;
	gl_FragColor = color * texture2D(inputTexture, vTexCoord0.xy).r;
}
