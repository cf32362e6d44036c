// TransitionFadeCircle: from the sprite (the old picture) to TextureTransform through a circle that opens from
// the centre as Progress goes 0 -> 1. FuzzyAmount is the width of the circle's soft edge, as a share of the
// distance from the centre to a corner (0 gives a hard edge).
uniform sampler2D Texture;
uniform sampler2D TextureTransform;
uniform float Progress;
uniform float FuzzyAmount;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec2 uv = vTexCoord0.xy;
	// 0 at the centre, 1 at the corners.
	float dist = distance(uv, vec2(0.5)) / 0.70710678;
	// The edge starts on the centre at Progress 0 and has passed the corners at Progress 1.
	float radius = Progress * (1.0 + FuzzyAmount);
	float t = clamp((radius - dist) / max(FuzzyAmount, 0.0001), 0.0, 1.0);
	gl_FragColor = mix(texture2D(Texture, uv), texture2D(TextureTransform, uv), t) * vFrontColor;
}
