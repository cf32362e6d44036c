// PaintBrush: a stamp's shape (the sprite's alpha) filled with the sprite colour (premultiplied, as SpriteBatch's
// tint is), so a coloured stamp picture paints in the brush colour.
uniform sampler2D Texture;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	gl_FragColor = vFrontColor * texture2D(Texture, vTexCoord0.xy).a;
}
