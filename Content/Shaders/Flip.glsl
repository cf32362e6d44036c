// Flip: the sprite turned clockwise by Quarter quarter turns (0-3) and then mirrored where Mirror is 1
// (x: left-right, y: top-bottom). The sprite is drawn into a rectangle of the turned size.
uniform sampler2D Texture;
uniform float Quarter;
uniform vec2 Mirror;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec2 uv = mix(vTexCoord0.xy, 1.0 - vTexCoord0.xy, Mirror);
	if (Quarter > 2.5)
		uv = vec2(1.0 - uv.y, uv.x);
	else if (Quarter > 1.5)
		uv = 1.0 - uv;
	else if (Quarter > 0.5)
		uv = vec2(uv.y, 1.0 - uv.x);
	gl_FragColor = texture2D(Texture, uv) * vFrontColor;
}
