using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// Blender: a second photo, picked from the library as the main menu does (in the tutorial, the
    /// demo's own), in a frame that moves, scales and turns, blended onto the photo with the blend
    /// mode the mode button steps through and the opacity slider (LoaddedEffects.BlendingModes).
    /// Cancelling the pick closes the tool and asks for the functions menu (GotoFunctionMenu).
    /// </summary>
    public partial class BlenderComp : UIFrameToolComp
    {
        #region Variable Region

        static readonly string[] Modes = { "BlendNormal", "BlendMultiply", "BlendScreen", "BlendOverlay", "BlendDarken", "BlendLighten", "BlendDifference" };
        int Mode;
        UIButtonView BtnMode;
        UISliderView SliderOpacity;
        /// <summary>The second photo.</summary>
        Texture2D Text2dSecond;
        /// <summary>The second photo at its place, the photo's size, transparent elsewhere.</summary>
        RenderTarget2D Layer;
        /// <summary>The place Layer was drawn for.</summary>
        Vector4 LayerPlace;

        #endregion

        /// <summary>Raised when the tool asks for the functions menu to open again.</summary>
        public static event EventHandler GotoFunctionMenu;

        public BlenderComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        /// <summary>The opacity slider and the mode button; then the second photo is asked for.</summary>
        protected override void AddControls()
        {
            SliderOpacity = AddSlider(Strings.GetString("Opacity"), 0, 100, 100, false);
            BtnMode = AddButtons(Strings.GetString(Modes[0]))[0];
            BtnMode.Clicked += (s, e) => BtnMode.Text = Strings.GetString(Modes[Mode = (Mode + 1) % Modes.Length]);
            Layer = XnaHelper.CreateRenderTarget(GraphicsDevice, Text2DSource.Width, Text2DSource.Height);

            if (IsDemo)
            {
                XnaHelper.LoadTexture(out Text2dSecond, "Content/HelpImages/HelpImage-Blender.jpg");
                PlaceFrame(Text2dSecond, 1);
            }
            else
            {
                PlatformSpec.ImageSelected += PlatformSpec_ImageSelected;
                PlatformSpec.LoadImageFromLibrary(true);
            }
        }

        /// <summary>The library's answer: the second photo fitted on the first, or, with none, back to the functions menu.</summary>
        void PlatformSpec_ImageSelected(object sender, ImageSelectedEventArgs e)
        {
            PlatformSpec.ImageSelected -= PlatformSpec_ImageSelected;
            if (e.Text2d == null)
            {
                Close();
                if (GotoFunctionMenu != null)
                    GotoFunctionMenu(this, EventArgs.Empty);
                return;
            }
            Text2dSecond = e.Text2d;
            PlaceFrame(Text2dSecond, 1);
        }

        /// <summary>Layer is drawn again whenever the frame has moved.</summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            Vector4 place = new Vector4(FrameCenter, FrameScale, FrameRotation);
            if (Text2dSecond == null || IsDisposing || place == LayerPlace)
                return;
            LayerPlace = place;
            GraphicsDevice.SetRenderTarget(Layer);
            GraphicsDevice.Clear(Color.Transparent);
            SBatch.Begin(SpriteSortMode.Deferred, PlatformSpec.BlendState, SamplerState.LinearClamp, null, RasterizerState.CullNone);
            DrawFrameTexture(Color.White);
            SBatch.End();
            GraphicsDevice.SetRenderTarget(null);
        }

        protected override void DrawContent(Matrix matrix)
        {
            Effect effect = LoaddedEffects.BlendingModes;
            effect.Parameters["OverlayTexture"].SetValue(Layer);
            effect.Parameters["Mode"].SetValue((float)Mode);
            effect.Parameters["Opacity"].SetValue(Text2dSecond == null ? 0 : SliderOpacity.Value / 100f);
            Begin(matrix, effect);
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }

        /// <summary>The second photo back to its first place.</summary>
        public override void Clean()
        {
            base.Clean();
            if (Text2dSecond != null)
                PlaceFrame(Text2dSecond, 1);
        }

        public override void Unload()
        {
            PlatformSpec.ImageSelected -= PlatformSpec_ImageSelected;
            if (Text2dSecond != null)
                Text2dSecond.Dispose();
            Layer.Dispose();
            base.Unload();
        }
    }
}
