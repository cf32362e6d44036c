// Pixellate: the sprite in square blocks; each block takes the colour at its centre. BlockSize is the block's
// side in uv units of each axis (side in pixels / texture size).
uniform sampler2D Texture;
uniform vec2 BlockSize;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec2 uv = (floor(vTexCoord0.xy / BlockSize) + 0.5) * BlockSize;
	gl_FragColor = texture2D(Texture, uv) * vFrontColor;
}
