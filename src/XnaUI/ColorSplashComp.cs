using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Colour splash: the picture in grey, and painting brings the colour back where painted. The
    /// grey is made with LoaddedEffects.ChannelMixer, every channel taking the picture's luminance.
    /// </summary>
    public class ColorSplashComp : UIBrushKeepToolComp
    {
        static readonly Vector3 Luminance = new Vector3(0.299f, 0.587f, 0.114f);

        public ColorSplashComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void RenderEffect(RenderTarget2D target, Texture2D from)
        {
            Effect effect = LoaddedEffects.ChannelMixer;
            effect.Parameters["Red"].SetValue(Luminance);
            effect.Parameters["Green"].SetValue(Luminance);
            effect.Parameters["Blue"].SetValue(Luminance);
            RenderTo(target, from, effect);
        }
    }
}
