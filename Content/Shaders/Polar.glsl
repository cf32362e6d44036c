// Polar: the polar-coordinates distortion around Center (texture coordinates). A point's angle around the centre
// picks the column and its distance (1 at the farthest corner) the row, so the picture's top wraps round the
// centre and its bottom lies outside. Amount (0-1) mixes from the picture to the full distortion.
uniform sampler2D Texture;
uniform vec2 TextureSize;
uniform vec2 Center;
uniform float Amount;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec2 c = Center * TextureSize;
	vec2 d = vTexCoord0.xy * TextureSize - c;
	vec2 corner = max(c, TextureSize - c);
	vec2 polar = vec2(atan(d.y, d.x) / 6.2831853 + 0.5, length(d) / length(corner));
	gl_FragColor = texture2D(Texture, mix(vTexCoord0.xy, polar, Amount)) * vFrontColor;
}
