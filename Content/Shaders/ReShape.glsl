// ReShape: the picture pushed by Offset (pixels) around Center (pixels), fully at the centre and fading to
// nothing at Radius (pixels). TextureSize is the sprite texture's size in pixels.
uniform sampler2D Texture;
uniform vec2 TextureSize;
uniform vec2 Center;
uniform vec2 Offset;
uniform float Radius;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec2 p = vTexCoord0.xy * TextureSize;
	float w = clamp(1.0 - distance(p, Center) / Radius, 0.0, 1.0);
	w = w * w * (3.0 - 2.0 * w);
	gl_FragColor = texture2D(Texture, (p - Offset * w) / TextureSize) * vFrontColor;
}
