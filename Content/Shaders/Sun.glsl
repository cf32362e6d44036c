// Sun: a warm light at Center (texture coordinates) screened onto the sprite. It fades out at Radius (a part of the
// picture's height; Aspect is width / height) and is Strength bright at its middle.
uniform sampler2D Texture;
uniform vec2 Center;
uniform float Radius;
uniform float Aspect;
uniform float Strength;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 color = texture2D(Texture, vTexCoord0.xy);
	float fall = 1.0 - smoothstep(0.0, Radius, length((vTexCoord0.xy - Center) * vec2(Aspect, 1.0)));
	vec3 light = vec3(1.0, 0.85, 0.6) * clamp(fall * fall * Strength, 0.0, 1.0);
	gl_FragColor = vec4(1.0 - (1.0 - color.rgb) * (1.0 - light), color.a) * vFrontColor;
}
