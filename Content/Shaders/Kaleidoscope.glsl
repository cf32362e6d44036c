// Kaleidoscope: around Center (texture coordinates) the circle is cut into Segments equal slices, each showing the
// first slice (the one starting at the right, turning clockwise), mirrored in every other slice.
uniform sampler2D Texture;
uniform vec2 TextureSize;
uniform vec2 Center;
uniform float Segments;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec2 c = Center * TextureSize;
	vec2 d = vTexCoord0.xy * TextureSize - c;
	float slice = 6.2831853 / Segments;
	float a = mod(atan(d.y, d.x), 2.0 * slice);
	a = a > slice ? 2.0 * slice - a : a;
	vec2 uv = (c + length(d) * vec2(cos(a), sin(a))) / TextureSize;
	gl_FragColor = texture2D(Texture, clamp(uv, 0.0, 1.0)) * vFrontColor;
}
