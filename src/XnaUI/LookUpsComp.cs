using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Filters: the colour tables (PNG) in LookUpsPath, shown as thumbnails of the photo through
    /// each; the one in the middle of the row (Identity at first) is applied (LoaddedEffects.LookupEffect) at the
    /// intensity slider's strength.
    /// </summary>
    public class LookUpsComp : UIToolComp
    {
        UISliderView SliderIntensity;
        UIListView_TextureList ListFilters;
        /// <summary>The colour tables, in the list's order.</summary>
        List<Texture2D> LstLookUps;

        /// <summary>The folder of the colour tables.</summary>
        public string LookUpsPath = "Content/Filters";

        public LookUpsComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        /// <summary>
        /// The intensity slider and, above it, the row of filters. The row loads the tables; they are
        /// kept here and the row shows the thumbnails instead.
        /// </summary>
        protected override void AddControls()
        {
            SliderIntensity = AddSlider(Strings.GetString("Intensity"), 0, 100, 100, false);

            string[] paths = PlatformSpec.GetFiles(LookUpsPath, true, "*.png");
            string[] names = Array.ConvertAll(paths, Path.GetFileNameWithoutExtension);
            Rectanglef row = NextRow(PlatformSpec.PanelHeight * 2);
            // The identity table (the photo as it is) is the one chosen first.
            ListFilters = new UIListView_TextureList(Game, row, names, paths, Math.Max(0, Array.IndexOf(names, "Identity")))
            {
                FullText = "Identity",
                TextCenter = 1.1f,
                IconCenter = 2.2f,
                IconScale = 0.75f,
                BorderThickness = 1 * PlatformSpec.Scale,
                ItemsCornerRadius = CornerRadius,
                ItemLeftMargin = PlatformSpec.ItemsMargin * PlatformSpec.Scale,
                ItemSize = new Sizef(row.Height * 0.8f * PlatformSpec.Scale, row.Height * PlatformSpec.Scale),
                SliderSelectMode = SliderSelectModes.Near,
                ItemBgColor = PlatformSpec.UIItemsBgColor,
                ItemSelectedBgColor = PlatformSpec.UIThumbColor,
                BorderColor = PlatformSpec.UIBorderColor,
                TextColor = PlatformSpec.UITextColor
            };
            AddControl(ListFilters);

            LstLookUps = new List<Texture2D>(ListFilters.LstTextures);
            float fit = row.Height * PlatformSpec.Scale / Math.Max(Text2DSource.Width, Text2DSource.Height);
            Effect effect = LoaddedEffects.LookupEffect;
            effect.Parameters["Intensity"].SetValue(1f);
            for (int i = 0; i < LstLookUps.Count; i++)
            {
                RenderTarget2D thumb = XnaHelper.CreateRenderTarget(GraphicsDevice, Math.Max(1, (int)(Text2DSource.Width * fit)), Math.Max(1, (int)(Text2DSource.Height * fit)));
                effect.Parameters["LookupTexture"].SetValue(LstLookUps[i]);
                RenderTo(thumb, Text2DSource, effect);
                ListFilters.LstTextures[i] = thumb;
            }
        }

        protected override void DrawContent(Matrix matrix)
        {
            if (LstLookUps.Count == 0)
            {
                base.DrawContent(matrix);
                return;
            }
            Effect effect = LoaddedEffects.LookupEffect;
            effect.Parameters["LookupTexture"].SetValue(LstLookUps[ListFilters.SelectedIndex]);
            effect.Parameters["Intensity"].SetValue(SliderIntensity.Value / 100f);
            Begin(matrix, effect);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }

        /// <summary>Frees the colour tables; the row frees its thumbnails.</summary>
        public override void Unload()
        {
            foreach (Texture2D lookUp in LstLookUps)
                lookUp.Dispose();
            LstLookUps.Clear();
            base.Unload();
        }
    }
}
