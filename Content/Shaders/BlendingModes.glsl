// BlendingModes: OverlayTexture (premultiplied, transparent where it has nothing) laid onto the sprite with the blend
// mode Mode (0 Normal, 1 Multiply, 2 Screen, 3 Overlay, 4 Darken, 5 Lighten, 6 Difference) at Opacity.
uniform sampler2D Texture;
uniform sampler2D OverlayTexture;
uniform float Mode;
uniform float Opacity;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 base = texture2D(Texture, vTexCoord0.xy);
	vec4 over = texture2D(OverlayTexture, vTexCoord0.xy);
	vec3 b = base.rgb;
	vec3 s = over.a > 0.0 ? over.rgb / over.a : vec3(0.0);
	vec3 r = s;
	if (Mode > 5.5)
		r = abs(b - s);
	else if (Mode > 4.5)
		r = max(b, s);
	else if (Mode > 3.5)
		r = min(b, s);
	else if (Mode > 2.5)
		r = mix(2.0 * b * s, 1.0 - 2.0 * (1.0 - b) * (1.0 - s), step(0.5, b));
	else if (Mode > 1.5)
		r = 1.0 - (1.0 - b) * (1.0 - s);
	else if (Mode > 0.5)
		r = b * s;
	gl_FragColor = vec4(mix(b, r, over.a * Opacity), base.a) * vFrontColor;
}
