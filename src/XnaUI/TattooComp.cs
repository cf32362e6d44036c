using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Tattoo: a tattoo picture chosen from the row of thumbs is laid on the skin in a frame that
    /// a drag inside moves and the corner arrow scales and turns; the ink is multiplied with the
    /// skin so its shading shows through (LoaddedEffects.TattooEffect), at the chosen opacity.
    /// </summary>
    public class TattooComp : UIFrameToolComp
    {
        /// <summary>The tattoo pictures, Content/Tattoos/Tattoo1.png and on.</summary>
        static readonly int TattooCount = 3;

        UISliderView SliderOpacity;

        public TattooComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        static string TattooPath(int index)
        {
            return "Content/Tattoos/Tattoo" + (index + 1) + ".png";
        }

        /// <summary>The thumbs between Cancel and OK, the opacity above them.</summary>
        protected override void AddControls()
        {
            List<string> texts = new List<string>();
            List<string> icons = new List<string>();
            for (int i = 0; i < TattooCount; i++)
            {
                texts.Add("");
                icons.Add(TattooPath(i));
            }
            UISwitchButtonView thumbs = new UISwitchButtonView(Game, NextRow(PlatformSpec.PanelHeight), texts, icons, 0)
            {
                BorderThickness = 1 * PlatformSpec.Scale,
                CornerRadius = 1,
                ThumbScale = 1,
                MaxIconScale = 0.8f,
                SwitchMode = SwitchModes.IconOnly,
                BgColor = Color.Transparent,
                BorderColor = PlatformSpec.UIBorderColor,
                ItemsBgColor = PlatformSpec.UIItemsBgColor,
                ThumbColor = PlatformSpec.UIThumbColor,
            };
            AddControl(thumbs);
            thumbs.ItemSelected += (s, e) => LoadTattoo(e.Index);
            SliderOpacity = AddSlider(Strings.GetString("Opacity"), 0, 1, 0.85f);
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            LoadTattoo(0);
        }

        /// <summary>Puts the chosen tattoo in the frame, in the middle at a third of the photo's size.</summary>
        void LoadTattoo(int index)
        {
            if (FrameTexture != null)
                FrameTexture.Dispose();
            Texture2D tattoo;
            XnaHelper.LoadTexture(out tattoo, TattooPath(index));
            PlaceFrame(tattoo, 0.35f);
        }

        protected override void DrawContent(Matrix matrix)
        {
            Effect effect = LoaddedEffects.TattooEffect;
            FrameShader.SetFrame(effect, Text2DSource, FrameCenter, new Vector2(FrameTexture.Width, FrameTexture.Height) * FrameScale / 2, FrameRotation);
            effect.Parameters["TattooTexture"].SetValue(FrameTexture);
            effect.Parameters["Opacity"].SetValue(SliderOpacity.Value);
            Begin(matrix, effect);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }

        public override void Clean()
        {
            base.Clean();
            PlaceFrame(FrameTexture, 0.35f);
        }

        public override void Unload()
        {
            FrameTexture.Dispose();
            base.Unload();
        }
    }
}
