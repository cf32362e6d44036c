// FastBlur: one pass of a 9-tap Gaussian blur along Direction (texture coordinates from one tap to the next);
// a pass along x and one along y blur both ways.
uniform sampler2D Texture;
uniform vec2 Direction;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec2 uv = vTexCoord0.xy;
	vec4 sum = texture2D(Texture, uv) * 0.2270270;
	sum += (texture2D(Texture, uv + Direction) + texture2D(Texture, uv - Direction)) * 0.1945946;
	sum += (texture2D(Texture, uv + 2.0 * Direction) + texture2D(Texture, uv - 2.0 * Direction)) * 0.1216216;
	sum += (texture2D(Texture, uv + 3.0 * Direction) + texture2D(Texture, uv - 3.0 * Direction)) * 0.0540540;
	sum += (texture2D(Texture, uv + 4.0 * Direction) + texture2D(Texture, uv - 4.0 * Direction)) * 0.0162162;
	gl_FragColor = sum * vFrontColor;
}
