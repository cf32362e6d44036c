/*
 * Wraps the picture round a centre that each touch moves. The centre is kept in 0 to 1 texture
 * coordinates. DrawContent takes the effect from GetEffect, adds Center and TextureSize, and draws
 * the source through it. A subclass overriding GetEffect must supply an effect with those two
 * parameters.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The polar coordinates tool: the picture wrapped round a centre (LoaddedEffects.PolarEffect),
    /// which a touch on the picture sets; the slider sets the amount.
    /// </summary>
    public class PolarCoordComp : UIToolComp
    {
        /// <summary>The centre, in texture coordinates.</summary>
        protected Vector2 Center = new Vector2(0.5f);
        protected UISliderView Slider;

        public PolarCoordComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            // Range 0 to 1, starting at 1, the full amount.
            Slider = AddSlider(Strings.GetString("Amount"), 0, 1, 1);
        }

        public override void Clean()
        {
            base.Clean();
            Center = new Vector2(0.5f);
        }

        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            // Pressed, moved and released states all move the centre. For example, a touch at
            // (300, 100) on a 600×400 picture gives (0.5, 0.25), and points off the picture clamp
            // to its edges.
            Center = Vector2.Clamp(image / new Vector2(Text2DSource.Width, Text2DSource.Height), Vector2.Zero, Vector2.One);
        }

        /// <summary>The effect with its parameters set.</summary>
        protected virtual Effect GetEffect()
        {
            Effect effect = LoaddedEffects.PolarEffect;
            effect.Parameters["Amount"].SetValue(Slider.Value);
            return effect;
        }

        protected override void DrawContent(Matrix matrix)
        {
            Effect effect = GetEffect();
            effect.Parameters["Center"].SetValue(Center);
            effect.Parameters["TextureSize"].SetValue(new Vector2(Text2DSource.Width, Text2DSource.Height));
            Begin(matrix, effect);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }

        protected override void DrawOverlay()
        {
            // Center is scaled back to picture pixels before ToScreen places the handle.
            DrawHandle(ToScreen(Center * new Vector2(Text2DSource.Width, Text2DSource.Height)), PlatformSpec.UIThumbColor);
        }
    }
}
