// Fluid: one step of a liquify push. Inside the circle of radius Radius (texture pixels) around Center, the
// picture moves by Delta (texture pixels), fully at the centre and fading smoothly to nothing at the edge.
uniform sampler2D Texture;
uniform vec2 TextureSize;
uniform vec2 Center;
uniform vec2 Delta;
uniform float Radius;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec2 p = vTexCoord0.xy * TextureSize;
	float w = 1.0 - smoothstep(0.0, Radius, distance(p, Center));
	gl_FragColor = texture2D(Texture, (p - Delta * w) / TextureSize) * vFrontColor;
}
