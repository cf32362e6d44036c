// Lookup: the sprite's colours through a colour table (LookupTexture: a 256x16 strip of 16 tiles of 16x16, tile b
// for the blue level, column r and row g, each level i/15; see build/Filters), blended with the sprite by Intensity.
uniform sampler2D Texture;
uniform sampler2D LookupTexture;
uniform float Intensity;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 color = texture2D(Texture, vTexCoord0.xy);
	vec3 c = clamp(color.rgb, 0.0, 1.0) * 15.0;
	float b0 = floor(c.b);
	float b1 = min(b0 + 1.0, 15.0);
	vec2 rg = (c.rg + 0.5) / vec2(256.0, 16.0);
	vec3 lo = texture2D(LookupTexture, vec2(rg.x + b0 / 16.0, rg.y)).rgb;
	vec3 hi = texture2D(LookupTexture, vec2(rg.x + b1 / 16.0, rg.y)).rgb;
	gl_FragColor = vec4(mix(color.rgb, mix(lo, hi, c.b - b0), Intensity), color.a) * vFrontColor;
}
