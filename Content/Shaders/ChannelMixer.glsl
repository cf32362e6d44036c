// ChannelMixer: each output channel is a mix of the input's red, green and blue; Red, Green and Blue hold the
// weights of the input channels for that output (1,0,0 / 0,1,0 / 0,0,1 leaves the picture as it was).
uniform sampler2D Texture;
uniform vec3 Red;
uniform vec3 Green;
uniform vec3 Blue;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 c = texture2D(Texture, vTexCoord0.xy);
	vec3 rgb = clamp(vec3(dot(c.rgb, Red), dot(c.rgb, Green), dot(c.rgb, Blue)), 0.0, c.a);
	gl_FragColor = vec4(rgb, c.a) * vFrontColor;
}
