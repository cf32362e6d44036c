// HardnessBrush: a round stamp of the sprite's shape in the sprite colour (premultiplied, as SpriteBatch's tint
// is), whole out to Hardness (a part of the radius) and fading to nothing at the edge.
uniform sampler2D Texture;
uniform float Hardness;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	float r = length(vTexCoord0.xy - 0.5) * 2.0;
	gl_FragColor = vFrontColor * texture2D(Texture, vTexCoord0.xy).a * (1.0 - smoothstep(min(Hardness, 0.99), 1.0, r));
}
