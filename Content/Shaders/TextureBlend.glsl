// TextureBlend: the sprite (the photo) with OverlayTexture laid over the whole of it. The overlay is
// premultiplied; its alpha, times Opacity, is how much it covers the photo.
uniform sampler2D Texture;
uniform sampler2D OverlayTexture;
uniform float Opacity;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 photo = texture2D(Texture, vTexCoord0.xy);
	vec4 overlay = texture2D(OverlayTexture, vTexCoord0.xy) * Opacity;
	gl_FragColor = (photo * (1.0 - overlay.a) + overlay) * vFrontColor;
}
