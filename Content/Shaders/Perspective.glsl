// Perspective: the quadrilateral of the sprite's texture given by the homography rows H0, H1, H2 (from the unit
// square of the drawn rectangle to texture pixels) straightened into the drawn rectangle. Outside the texture is
// transparent.
uniform sampler2D Texture;
uniform vec2 TextureSize;
uniform vec3 H0;
uniform vec3 H1;
uniform vec3 H2;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec3 q = vec3(vTexCoord0.xy, 1.0);
	vec2 uv = vec2(dot(H0, q), dot(H1, q)) / dot(H2, q) / TextureSize;
	float inside = step(0.0, uv.x) * step(uv.x, 1.0) * step(0.0, uv.y) * step(uv.y, 1.0);
	gl_FragColor = texture2D(Texture, uv) * vFrontColor * inside;
}
