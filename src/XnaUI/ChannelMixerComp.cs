using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Channel mixer: one slider per output channel (red, green, blue). At 0 the channel is its
    /// own; towards +100 it is taken from the next channel (red from green, green from blue, blue
    /// from red), towards -100 from the one before (red from blue, green from red, blue from
    /// green). Drawn with LoaddedEffects.ChannelMixer.
    /// </summary>
    public class ChannelMixerComp : UIToolComp
    {
        UISliderView[] Sliders;
        static readonly string[] Channels = { "Red", "Green", "Blue" };

        public ChannelMixerComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            // Added bottom-up, so red is the top row.
            Sliders = new UISliderView[3];
            for (int i = 2; i >= 0; i--)
                Sliders[i] = AddSlider(Strings.GetString(Channels[i]), -100, 100, 0, false);
        }

        /// <summary>The input weights of output channel i for a slider value v (-100..100).</summary>
        static Vector3 Mix(int i, float v)
        {
            float[] w = new float[3];
            float t = System.Math.Abs(v) / 100f;
            w[i] = 1 - t;
            w[(i + (v > 0 ? 1 : 2)) % 3] = t;
            return new Vector3(w[0], w[1], w[2]);
        }

        protected override void DrawContent(Matrix matrix)
        {
            Effect effect = LoaddedEffects.ChannelMixer;
            for (int i = 0; i < 3; i++)
                effect.Parameters[Channels[i]].SetValue(Mix(i, Sliders[i].Value));
            Begin(matrix, effect);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }
    }
}
