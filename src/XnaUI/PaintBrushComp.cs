using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Paint brushes: the finger paints on the photo with the chosen brush (a button each, from the
    /// brushes handed in: name to stamp pictures). Size always, and alpha, hardness and colour
    /// where supported, have sliders; a value set for one brush holds for all where IsSame…ForAll
    /// says so, else each brush keeps its own. Adjustable hardness paints with
    /// LoaddedEffects.HardnessBrush, an adjustable colour with LoaddedEffects.PaintBrush, other
    /// brushes in their pictures' own colours.
    /// </summary>
    public class PaintBrushComp : UIToolComp
    {
        #region Variable Region

        Dictionary<string, string[]> Brushes;
        List<UIPaintBrush> LstBrushes = new List<UIPaintBrush>();
        UIPaintBrush Brush;
        UISliderView SliderSize, SliderAlpha, SliderHardness, SliderColor;
        /// <summary>What has been painted, the photo's size, transparent elsewhere.</summary>
        RenderTarget2D Paint;
        Vector2 LastPoint;
        /// <summary>Seconds the how-to-use hint still shows.</summary>
        float HintTime;

        #endregion

        #region Property Region

        public bool IsAlphaAdjustmentSupported;
        public bool IsHardnessAdjustmentSupported;
        public bool IsColorAdjustmentSupported;
        public bool IsSameSizeForAll;
        public bool IsSameAlphaForAll;
        public bool IsSameColorForAll;
        /// <summary>The first time the tool opens, a hint says how to paint.</summary>
        public bool IsShowHowToUseAnimation;

        #endregion

        /// <summary>brushes: each brush's name and the Content/... pictures of its stamps, used in turn.</summary>
        public PaintBrushComp(Game game, Rectanglef rect, Dictionary<string, string[]> brushes, ref Texture2D source)
            : base(game, rect, ref source)
        {
            Brushes = brushes;
        }

        #region Controls

        protected override void AddControls()
        {
            float size = Math.Min(Text2DSource.Width, Text2DSource.Height) / 15f;
            foreach (KeyValuePair<string, string[]> pair in Brushes)
            {
                Texture2D[] textures = new Texture2D[pair.Value.Length];
                int[] map = new int[textures.Length];
                for (int i = 0; i < textures.Length; i++)
                {
                    XnaHelper.LoadTexture(out textures[i], pair.Value[i]);
                    map[i] = i;
                }
                // Plain shapes paint as a line, pictures one beside the other.
                LstBrushes.Add(new UIPaintBrush(new RGBColor(255, 0, 0), 255, 1, IsColorAdjustmentSupported ? 0.1f : 1.1f, 0, 0.5f, (int)size, (int)(size / 5), (int)(size * 3), map, textures)
                {
                    MinimumBrushFlow = 1,
                    BlendState = BlendState.AlphaBlend,
                    IsSizeAdjustmentSupported = true,
                    IsHardnessAdjustmentSupported = IsHardnessAdjustmentSupported,
                    IsColorAdjustmentSupported = IsColorAdjustmentSupported,
                    IsBrushAlphaAdjustmentSupported = IsAlphaAdjustmentSupported,
                    ColorAdjustmentMode = ColorAdjustmentModes.Rgb,
                    IsResetTextureMapIndexAfterTouchUp = true,
                    BrushAlphaAdjustmentStart = 20,
                    BrushAlphaAdjustmentEnd = 255
                });
            }
            Brush = LstBrushes[0];

            if (LstBrushes.Count > 1)
            {
                string[] names = new List<string>(Brushes.Keys).ToArray();
                UIButtonView[] buttons = AddButtons(Array.ConvertAll(names, Strings.GetString));
                for (int i = 0; i < buttons.Length; i++)
                {
                    UIPaintBrush brush = LstBrushes[i];
                    buttons[i].Clicked += (s, e) => SelectBrush(brush);
                }
            }
            SliderSize = AddSlider(Strings.GetString("Brush Size"), Brush.MinSize, Brush.MaxSize, Brush.Size, false);
            if (IsAlphaAdjustmentSupported)
                SliderAlpha = AddSlider(Strings.GetString("Opacity"), Brush.BrushAlphaAdjustmentStart, Brush.BrushAlphaAdjustmentEnd, Brush.Alpha, false);
            if (IsHardnessAdjustmentSupported)
                SliderHardness = AddSlider(Strings.GetString("Hardness"), 0, 1, Brush.Hardness);
            if (IsColorAdjustmentSupported)
            {
                SliderColor = AddSlider("", 0, 1, 0);
                SliderColor.IsHuePaint = true;
                SliderColor.ReSize(SliderColor.Rectf, true);
            }

            Paint = XnaHelper.CreateRenderTarget(GraphicsDevice, Text2DSource.Width, Text2DSource.Height);
            Clean();
            if (IsShowHowToUseAnimation && !PlatformSpec.GetBoolData("IsPaintHowToUseShown"))
            {
                HintTime = 4;
                PlatformSpec.SetBoolData("IsPaintHowToUseShown", true);
            }
        }

        /// <summary>
        /// Makes brush the one that paints. Where a value is not the same for all, the sliders move to
        /// the brush's own.
        /// </summary>
        void SelectBrush(UIPaintBrush brush)
        {
            Brush = brush;
            if (!IsSameSizeForAll)
                SliderSize.SetValue(brush.Size);
            if (SliderAlpha != null && !IsSameAlphaForAll)
                SliderAlpha.SetValue(brush.Alpha);
            if (SliderHardness != null)
                SliderHardness.SetValue(brush.Hardness);
            if (SliderColor != null && !IsSameColorForAll)
                SliderColor.SetValue(HueOf(brush.Color));
        }

        /// <summary>The sliders' values into the brush, or into every brush where a value is the same for all.</summary>
        void ReadSliders()
        {
            Color color = SliderColor != null ? HueColor(SliderColor.Value) : Color.Red;
            foreach (UIPaintBrush brush in LstBrushes)
            {
                if (brush == Brush || IsSameSizeForAll)
                    brush.Size = (int)SliderSize.Value;
                if (SliderAlpha != null && (brush == Brush || IsSameAlphaForAll))
                    brush.Alpha = (int)SliderAlpha.Value;
                if (SliderHardness != null && brush == Brush)
                    brush.Hardness = SliderHardness.Value;
                if (SliderColor != null && (brush == Brush || IsSameColorForAll))
                    brush.Color = new RGBColor(color.R, color.G, color.B);
            }
        }

        static Color HueColor(float hue)
        {
            float h = hue * 6;
            return new Color(new Vector3(Math.Abs(h - 3) - 1, 2 - Math.Abs(h - 2), 2 - Math.Abs(h - 4)));
        }

        static float HueOf(RGBColor c)
        {
            float max = Math.Max(c.R, Math.Max(c.G, c.B));
            float d = max - Math.Min(c.R, Math.Min(c.G, c.B));
            if (d == 0)
                return 0;
            float h = max == c.R ? (c.G - c.B) / d : max == c.G ? 2 + (c.B - c.R) / d : 4 + (c.R - c.G) / d;
            return (h / 6 + 1) % 1;
        }

        #endregion

        #region Painting

        public override void Update(GameTime gameTime)
        {
            HintTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            base.Update(gameTime);
        }

        /// <summary>A stroke: a stamp where the finger lands, stamps along its way, the end when it lifts.</summary>
        protected override void OnTouch(TouchLocationState state, Vector2 image)
        {
            ReadSliders();
            Effect effect = null;
            if (Brush.IsHardnessAdjustmentSupported)
            {
                effect = LoaddedEffects.HardnessBrush;
                effect.Parameters["Hardness"].SetValue(Brush.Hardness);
            }
            else if (Brush.IsColorAdjustmentSupported)
                effect = LoaddedEffects.PaintBrush;

            GraphicsDevice.SetRenderTarget(Paint);
            SBatch.Begin(SpriteSortMode.Immediate, Brush.BlendState, SamplerState.LinearClamp, null, RasterizerState.CullNone, effect);
            if (state == TouchLocationState.Pressed)
                Brush.Begin(SBatch, image);
            else
                Brush.DrawLine(SBatch, LastPoint, image);
            SBatch.End();
            GraphicsDevice.SetRenderTarget(null);

            LastPoint = image;
            if (state == TouchLocationState.Released)
                Brush.End();
        }

        protected override void DrawContent(Matrix matrix)
        {
            Begin(matrix, null);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.Draw(Paint, Vector2.Zero, Tint);
            SBatch.End();
        }

        /// <summary>The hint, fading out over its last second.</summary>
        protected override void DrawOverlay()
        {
            if (HintTime > 0)
                UIViewBase.DrawText(SBatch, Strings.GetString("PaintHowToUse"), ImageRectf, PlatformSpec.PanelHeight * 0.4f * PlatformSpec.Scale, 0, Color.White * Math.Min(1, HintTime));
        }

        /// <summary>Nothing painted.</summary>
        public override void Clean()
        {
            base.Clean();
            GraphicsDevice.SetRenderTarget(Paint);
            GraphicsDevice.Clear(Color.Transparent);
            GraphicsDevice.SetRenderTarget(null);
        }

        public override void Unload()
        {
            foreach (UIPaintBrush brush in LstBrushes)
                foreach (Texture2D texture in brush.Textures)
                    texture.Dispose();
            Paint.Dispose();
            base.Unload();
        }

        #endregion
    }
}
