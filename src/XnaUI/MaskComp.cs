using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SharedClasses;

namespace XnaUI
{
    /// <summary>
    /// The mask tool: a shape (Content/Textures/Masks/Mask1.png …, chosen from a grid) in a frame to
    /// move, scale and turn; the photo is kept inside the shape and covered outside it with
    /// BrushColor (LoaddedEffects.MaskOutsideEffect).
    /// </summary>
    public class MaskComp : UIOverlayToolComp
    {
        /// <summary>The shape drawn at its place on the photo, at most 1024 pixels across; its alpha is what is kept.</summary>
        RenderTarget2D Rt2dMask;

        public MaskComp(Game game, Rectanglef rect, ref Texture2D source)
            : base(game, rect, ref source)
        {
        }

        protected override void AddControls()
        {
            AddMenuButton("Content/ComponentIcons/MaskMenu.png");
            SetMenu(LoadNumbered("Content/Textures/Masks/Mask"), null, 3);
            PlaceFrame(MenuTextures[0], 0.6f);

            Vector2 size = ContentSize;
            float scale = Math.Min(1, 1024 / Math.Max(size.X, size.Y));
            Rt2dMask = XnaHelper.CreateRenderTarget(GraphicsDevice, Math.Max(1, (int)(size.X * scale)), Math.Max(1, (int)(size.Y * scale)));
        }

        protected override void OnMenuItemSelected(int index)
        {
            FrameTexture = MenuTextures[index];
        }

        /// <summary>Draws the shape into the mask after the touches have moved it.</summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (Rt2dMask == null || IsDisposing)
                return;
            GraphicsDevice.SetRenderTarget(Rt2dMask);
            GraphicsDevice.Clear(Color.Transparent);
            SBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, null, RasterizerState.CullNone, null,
                Matrix.CreateScale(Rt2dMask.Width / ContentSize.X, Rt2dMask.Height / ContentSize.Y, 1));
            DrawFrameTexture(Color.White);
            SBatch.End();
            GraphicsDevice.SetRenderTarget(null);
        }

        protected override void DrawContent(Matrix matrix)
        {
            Effect effect = LoaddedEffects.MaskOutsideEffect;
            effect.Parameters["inputTexture"].SetValue(Rt2dMask);
            effect.Parameters["CoverColor"].SetValue(BrushColor.ToVector4());
            Begin(matrix, effect);
            GraphicsDevice.SamplerStates[1] = SamplerState.LinearClamp;
            SBatch.Draw(Text2DSource, Vector2.Zero, Tint);
            SBatch.End();
        }

        /// <summary>For the tutorial: the first shape back in the middle.</summary>
        public override void Clean()
        {
            base.Clean();
            IsMenuOpen = false;
            PlaceFrame(MenuTextures[0], 0.6f);
        }

        public override void Unload()
        {
            if (Rt2dMask != null)
                Rt2dMask.Dispose();
            Rt2dMask = null;
            base.Unload();
        }
    }
}
