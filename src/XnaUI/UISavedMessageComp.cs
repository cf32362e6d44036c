/*
 * Shows an animated "saved" confirmation panel: a check icon beside two centred text lines, with
 * an optional result image above them. LoadContent runs the layout (LoadComponents), which adds
 * the child views to Game.Components, converts the rectangles to scaled units and starts the
 * opening slide. It then renders the panel background and the item background once into two render
 * targets. Draw only blits those targets, through MatrixComponentAnimation while an animation
 * runs. ComponentCloseAnimation slides everything off the bottom of the screen, and when that
 * finishes Unload removes and disposes the panel.
 */
using SharedClasses;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace XnaUI
{
	public class UISavedMessageComp : DrawableGameComponent
	{
		SpriteBatch SBatch;

		/// <summary>
		/// Both targets are drawn once in LoadContent or ReSize and reused every frame; Draw never
		/// repaints them.
		/// </summary>
		RenderTarget2D RT2dControl, RT2dItemsBg;
		Texture2D Text2dPoint;
		Texture2D Text2dResult;

		UIText TextViewSaveTitle;
		UIText TextViewSave;
		UIImageView ImgCheck;
		UIImageView ImgResult;

		/// <summary>
		/// Cached scaled draw positions of the two render targets; ItemsRectf_Location differs from
		/// ItemsRectf.Location when IsFullFrame is false.
		/// </summary>
		Vector2 Rectf_Location;
		Vector2 ItemsRectf_Location;

		public bool IsShowResult;
		public bool IsDisposing { get; private set; }

		/// <summary>
		/// Setting IsDontTouch to true also drops any touch that is currently captured, so Update
		/// ignores touches until it is cleared.
		/// </summary>
		bool _IsDontTouch = false;
		public bool IsDontTouch
		{
			get { return _IsDontTouch; }
			set
			{
				_IsDontTouch = value;
				if (_IsDontTouch)
				{
					IsTouchCaptured = false;
				}
			}
		}
		public bool IsTouchCaptured { get; private set; }
		Microsoft.Xna.Framework.Input.Touch.TouchCollection TCollection;
		Microsoft.Xna.Framework.Input.Touch.TouchLocation TouchLoc, PrevLoc;
		/// <summary>
		/// Last LoaddedEffects.TCollectionIndex seen by Update; -1 makes the first Update read the
		/// touch collection.
		/// </summary>
		int TCollectionIndex = -1;

		public Rectanglef Rectf { get; private set; }
		public Rectanglef ItemsRectf { get; private set; }
		public Margin Padding;

		public float BorderThickness, CornerRadius;
		public Matrix MatrixComponentAnimation;
		public bool IsComponentAnimation;

		public Color BgColor, ItemsBgColor, BorderColor;

		/// <summary>
		/// IsFullFrame, IsShowResult, Padding, Duralation and Delay are read by LoadContent, so
		/// they must be set before the component is initialized.
		/// </summary>
		public bool IsFullFrame = true;
		public float Duralation, Delay;
		XNAAnimation.Vector2Animation TransformAnimation;
		XNAAnimation.FloatAnimation ScaleAnimation;
		bool IsHide, IsDispose;

		/// <summary>
		/// rect is in unscaled units; LoadComponents later multiplies it by PlatformSpec.Scale. The
		/// result texture is shared with ImgResult, which does not set IsDisposeSourceAfterUnload,
		/// so it is not disposed through this panel.
		/// </summary>
		public UISavedMessageComp(Game game, Rectanglef rect, ref Texture2D text2dResult) : base(game)
		{
			Rectf = rect;
			Text2dResult = text2dResult;
		}

		public override void Initialize()
		{
			base.Initialize();
		}

		protected override void LoadContent()
		{
			SBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));

			// A 1x1 texture kept for the lifetime of the panel and disposed in Unload.
			Text2dPoint = XnaHelper.CreateTexture2d(GraphicsDevice, 1, 1);
			Text2dPoint.SetData(new int[] { -1 });

			// LoadComponents must run before the render targets are created, because it computes
			// ItemsRectf and converts both rectangles to scaled sizes.
			LoadComponents();

			float minHeight;
			RT2dControl = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)Rectf.Width, (int)Rectf.Height);
			// In full-frame mode the item background covers all of ItemsRectf. Otherwise it is
			// only GetMinHeight tall (scaled) and starts one scaled margin above the title text.
			if (IsFullFrame)
			{
				RT2dItemsBg = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)ItemsRectf.Width, (int)ItemsRectf.Height);
				ItemsRectf_Location = ItemsRectf.Location;
			}
			else
			{
				minHeight = GetMinHeight() * PlatformSpec.Scale;
				RT2dItemsBg = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)ItemsRectf.Width, (int)minHeight);
				ItemsRectf_Location = new Vector2(ItemsRectf.X, TextViewSaveTitle.Rectf.Y - (PlatformSpec.ItemsMargin * PlatformSpec.Scale));
			}
			Rectf_Location = Rectf.Location;

			GraphicsDevice.SetRenderTarget(RT2dControl);
			DrawBg();
			GraphicsDevice.SetRenderTarget(RT2dItemsBg);
			DrawItemsBg();
			GraphicsDevice.SetRenderTarget(null);

			base.LoadContent();
		}
		/// <summary>
		/// Height of the check-and-text block in unscaled units: two rows of SliderHeight plus two
		/// margins. For example, SliderHeight 40 and ItemsMargin 10 give 100.
		/// </summary>
		public static float GetMinHeight()
		{
			var rectHeight = PlatformSpec.SliderHeight;
			var itemsMargin = PlatformSpec.ItemsMargin;
			return rectHeight * 2 + itemsMargin * 2;
		}
		void LoadComponents()
		{
			// ItemsRectf is the unscaled Rectf shrunk by Padding; all child layout below uses
			// these unscaled values.
			ItemsRectf = new Rectanglef(Padding.Left + Rectf.X, Padding.Top + Rectf.Y, Rectf.Width - (Padding.Left + Padding.Right), Rectf.Height - (Padding.Top + Padding.Bottom));

			var rectHeight = PlatformSpec.SliderHeight;
			var itemsMargin = PlatformSpec.ItemsMargin;
			var txtW = ItemsRectf.Width * 0.65f;
			var minHeight = GetMinHeight();
			// Without a result image, the block is centred vertically. With ItemsRectf.Height 300
			// and the sizes above, y = Y + (300 - 100) / 2 = Y + 100.
			var y = ItemsRectf.Y + (ItemsRectf.Height - minHeight) / 2;
			// With a result image, the image gets whatever height the text rows and four margins
			// leave. For a height of 300, resultH = 300 - (40 + 80) = 180. The image starts at Y +
			// 10 and the text rows follow at Y + 210 and Y + 250, which leaves a 10 margin at the
			// bottom.
			var resultH = ItemsRectf.Height - (itemsMargin * 4 + rectHeight * 2);
			if (IsShowResult)
			{
				y = ItemsRectf.Y + itemsMargin;
				var resultRectf = new Rectanglef(ItemsRectf.X, y, ItemsRectf.Width, resultH);
				ImgResult = new UIImageView(Game, resultRectf, ref Text2dResult, ref Text2dResult)
				{
					IsInitWithFadeAnimation = true,
					BgColor = Color.Transparent,
					MinScaleMultiply = 1f,
					MaxScale = 1f,
					FadeAnimDuralation = 1
				};
				ImgResult.Initialize();
				ImgResult.DrawOrder = 101;
				Game.Components.Add(ImgResult);

				y += resultRectf.Height + itemsMargin * 2;
			}
			// The check icon is a square with the height of both text rows, placed immediately
			// left of the text column. The text column is 65% of the width and centred
			// horizontally.
			var iconsRectH = rectHeight * 2;
			var iconRectW = iconsRectH;
			var txtX = ItemsRectf.X + (ItemsRectf.Width - txtW) / 2;
			var iconX = txtX - iconRectW;
			Texture2D check = null;
			XnaHelper.LoadTexture(out check, @"Content/ComponentIcons/Check.png");
			var iconRectf = new Rectanglef(iconX, y, iconRectW, iconsRectH);
			ImgCheck = new UIImageView(Game, iconRectf, ref check, ref check)
			{
				IsDisposeSourceAfterUnload = true,
				IsInitWithFadeAnimation = true,
				BgColor = Color.Transparent,
				MinScaleMultiply = 0.7f,
				MaxScale = 0.7f,
				FadeAnimDuralation = 1
			};
			ImgCheck.Initialize();
			ImgCheck.DrawOrder = 102;
			Game.Components.Add(ImgCheck);
			var txtRectf = new Rectanglef(txtX, y, txtW, rectHeight);
			TextViewSaveTitle = new UIText(Game, txtRectf, SwitchModes.Text, null, ButtonContentModes.Horizontal, Strings.GetString("Saved")
				)
			{
				IsLeftAligned = false,
				CornerRadius = 0.5f,
				BorderThickness = 1 * PlatformSpec.Scale,
				TextScaleHeightRatio = 1,
				MaxIconHeightRatio = 0.5f,
				BgColor = Color.Transparent,
				TextColor = PlatformSpec.UITextColor,
				ItemsBgColor = Color.Transparent,
				BorderColor = Color.Transparent
			};
			TextViewSaveTitle.Initialize();
			TextViewSaveTitle.DrawOrder = 103;
			Game.Components.Add(TextViewSaveTitle);
			y += txtRectf.Height;
			var txtRectf2 = new Rectanglef(txtX, y, txtW, rectHeight);
			TextViewSave = new UIText(Game, txtRectf2, SwitchModes.Text, null, ButtonContentModes.Horizontal, $"{Strings.GetString("SavedTo")} {PlatformSpec.SaveFolder}")
			{
				IsLeftAligned = false,
				CornerRadius = 0.5f,
				BorderThickness = 1 * PlatformSpec.Scale,
				TextScaleHeightRatio = 1,
				MaxIconHeightRatio = 0.5f,
				BgColor = Color.Transparent,
				TextColor = PlatformSpec.UITextColor,
				ItemsBgColor = Color.Transparent,
				BorderColor = Color.Transparent
			};
			TextViewSave.Initialize();
			TextViewSave.DrawOrder = 104;
			Game.Components.Add(TextViewSave);

			// Only now are the panel rectangles scaled, so ComponentOpenAnimation and the render
			// target sizes use scaled values.
			Rectf = Rectf.Scale(PlatformSpec.Scale);
			ItemsRectf = ItemsRectf.Scale(PlatformSpec.Scale);
			ComponentOpenAnimation();
		}

		/// <summary>
		/// rectf is unscaled. Padding is applied after scaling here, and the item target always
		/// takes the full ItemsRectf height whatever IsFullFrame is. Child views are not moved.
		/// </summary>
		public void ReSize(Rectanglef rectf)
		{
			Rectf = rectf.Scale(PlatformSpec.Scale);
			ItemsRectf = new Rectanglef(Padding.Left + Rectf.X, Padding.Top + Rectf.Y, Rectf.Width - (Padding.Left + Padding.Right), Rectf.Height - (Padding.Top + Padding.Bottom));

			RT2dControl.Dispose(); RT2dControl = null;
			RT2dControl = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)Rectf.Width, (int)Rectf.Height);
			RT2dItemsBg.Dispose(); RT2dItemsBg = null;
			RT2dItemsBg = XnaHelper.CreateRenderTarget(GraphicsDevice, (int)ItemsRectf.Width, (int)ItemsRectf.Height);
			Rectf_Location = Rectf.Location;
			ItemsRectf_Location = ItemsRectf.Location;

			GraphicsDevice.SetRenderTarget(RT2dControl);
			DrawBg();
			GraphicsDevice.SetRenderTarget(RT2dItemsBg);
			DrawItemsBg();
			GraphicsDevice.SetRenderTarget(null);
		}
		/// <summary>
		/// Reverses the PlatformSpec.Scale conversion so the caller gets the rectangle back in the
		/// unit passed to the constructor.
		/// </summary>
		public Rectanglef GetRectf()
		{
			return new Rectanglef(Rectf.X / PlatformSpec.Scale, Rectf.Y / PlatformSpec.Scale, Rectf.Width / PlatformSpec.Scale, Rectf.Height / PlatformSpec.Scale);
		}

		/// <summary>
		/// The panel and every child start shifted down so their top edges sit at the bottom of the
		/// screen. They spring up to their place while the scale animates from 0 to 1.
		/// </summary>
		void ComponentOpenAnimation()
		{
			SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseOut, 0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - Rectf.Y), Vector2.Zero, Duralation, Delay);
			TextViewSaveTitle.SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseOut, 0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - TextViewSaveTitle.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false);
			TextViewSave.SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseOut, 0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - TextViewSave.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false);
			ImgCheck.SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseOut, 0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - ImgCheck.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false, false);
			if (IsShowResult)
			{
				ImgResult.SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseOut, 0, 1, new Vector2(0, PlatformSpec.RealResolution.Height - ImgResult.Rectf.Y), Vector2.Zero, Duralation, Delay, false, false, false);
			}
		}
		/// <summary>
		/// Uses a fixed 0.4 duration rather than Duralation. The panel and children move down until
		/// their tops reach the screen bottom while shrinking, and the panel is flagged to hide and
		/// dispose when done.
		/// </summary>
		public void ComponentCloseAnimation()
		{
			var duralation = 0.4f;
			SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseIn, 1, 0.9f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - Rectf.Y), duralation, Delay, true, true);
			TextViewSaveTitle.SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseIn, 1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - TextViewSaveTitle.Rectf.Y), duralation, Delay, true, true);
			TextViewSave.SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseIn, 1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - TextViewSave.Rectf.Y), duralation, Delay, true, true);
			ImgCheck.SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseIn, 1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - ImgCheck.Rectf.Y), duralation, Delay, true, true, false);
			if (IsShowResult)
			{
				ImgResult.SetMatrixAnimation(XNAAnimation.Elastic.EaseOut, XNAAnimation.Elastic.EaseIn, 1, 0.8f, Vector2.Zero, new Vector2(0, PlatformSpec.RealResolution.Height - ImgResult.Rectf.Y), duralation, Delay, true, true, false);
			}
		}
		/// <summary>
		/// Once a disposing animation has started, later calls are ignored, so the close cannot be
		/// interrupted. Enabled and Visible are forced on so the animation is drawn even if the
		/// panel was hidden.
		/// </summary>
		public void SetMatrixAnimation(XNAAnimation.AnimationFunction sAnimFunc, XNAAnimation.AnimationFunction tAnimFunc, float sFrom, float sTo, Vector2 tFrom, Vector2 tTo, float duralation, float delay, bool isHide = false, bool isDispose = false)
		{
			if (IsDisposing) { return; }
			if (isDispose) { IsDisposing = true; }
			Enabled = true;
			Visible = true;
			TransformAnimation = new XNAAnimation.Vector2Animation();
			ScaleAnimation = new XNAAnimation.FloatAnimation();
			IsHide = isHide;
			IsDispose = isDispose;
			IsComponentAnimation = true;
			ScaleAnimation.Init(sFrom, sTo, sAnimFunc
				, duralation, false, false, delay);
			TransformAnimation.Init(tFrom, tTo, tAnimFunc
				, duralation, false, false, delay);
		}
		void ComponentAnimation(GameTime gameTime)
		{
			// Completion is judged only by TransformAnimation; the scale animation is expected to
			// finish with it since both use the same duration and delay.
			if (TransformAnimation.IsAnimation)
			{
				var scale = 0f;
				if (ScaleAnimation.IsAnimation)
				{
					scale = ScaleAnimation.Update(gameTime);
				}
				// A scale of 0 means the scale animation has ended or reports 0. In that case only
				// the translation is applied rather than a zero-size matrix.
				if (scale != 0)
				{
					var translate = TransformAnimation.Update(gameTime);
					// Moves the top-centre of Rectf to the origin, scales, moves it back, then
					// applies the slide. The panel therefore grows or shrinks around its
					// top-centre.
					MatrixComponentAnimation =
						Matrix.CreateTranslation(new Vector3(-(Rectf.X + Rectf.Width / 2), -Rectf.Y, 0)) *
						Matrix.CreateScale(new Vector3(scale, scale, 1)) *
						Matrix.CreateTranslation(new Vector3((Rectf.X + Rectf.Width / 2), (Rectf.Y), 0)) *
						Matrix.CreateTranslation(new Vector3(translate.X, translate.Y, 0));
				}
				else
				{
					MatrixComponentAnimation = Matrix.CreateTranslation(new Vector3(TransformAnimation.Update(gameTime), 1));
				}
			}
			else
			{
				IsComponentAnimation = false;
				// At the end of the close animation the panel is hidden and then, because
				// IsDispose was set, removed and disposed by Unload.
				if (IsHide)
				{
					Enabled = false;
					Visible = false;
				}
				if (IsDispose)
				{
					Unload();
				}
			}
		}

		public override void Update(GameTime gameTime)
		{
			if (IsComponentAnimation)
			{
				// The animation runs before the IsDisposing check so a closing panel keeps
				// animating until Unload.
				ComponentAnimation(gameTime);
			}
			if (IsDisposing) { return; }

			// Touch input is processed only when LoaddedEffects publishes a new collection index.
			// Repeated Updates on the same touch snapshot return early.
			if (TCollectionIndex != LoaddedEffects.TCollectionIndex)
			{
				TCollectionIndex = LoaddedEffects.TCollectionIndex;
			}
			else { return; }

			TCollection = LoaddedEffects.TCollection;
			// A touch is only taken if it starts inside ItemsRectf. Once captured, it is followed
			// even outside that area until released.
			if (TCollection.Count == 0 || IsDontTouch || !IsTouchCaptured && !ItemsRectf.Contains(TCollection[0].Position)) { return; }
			TouchLoc = TCollection[0];
			PrevLoc = new Microsoft.Xna.Framework.Input.Touch.TouchLocation();
			// A touch with no previous location is a new press, which captures the touch. A
			// release clears the capture only if the touch was captured.
			var isPressed = !TouchLoc.TryGetPreviousLocation(out PrevLoc);
			var isReleased = TouchLoc.State == Microsoft.Xna.Framework.Input.Touch.TouchLocationState.Released && IsTouchCaptured;
			if (isPressed) { IsTouchCaptured = true; }
			if (isReleased) { IsTouchCaptured = false; }

			base.Update(gameTime);
		}

		public override void Draw(GameTime gameTime)
		{
			// Drawing is gated on Enabled, which SetMatrixAnimation and the hide or unload paths
			// switch together with Visible.
			if (!Enabled) { return; }
			if (IsComponentAnimation)
			{
				SBatch.Begin(SpriteSortMode.BackToFront, PlatformSpec.BlendState, transformMatrix: MatrixComponentAnimation);
			}
			else SBatch.Begin(SpriteSortMode.BackToFront, PlatformSpec.BlendState);
			SBatch.Draw(RT2dControl, Rectf_Location, Color.White);
			SBatch.Draw(RT2dItemsBg, ItemsRectf_Location, Color.White);
			SBatch.End();

			base.Draw(gameTime);
		}
		void DrawBg()
		{
			// The control background is just the target cleared to BgColor.
			GraphicsDevice.Clear(BgColor);

			SBatch.Begin(SpriteSortMode.BackToFront, PlatformSpec.BlendState);
			SBatch.End();
		}
		void DrawItemsBg()
		{
			// The rounded, bordered item background is painted straight into RT2dItemsBg by the
			// helper, using the scaled ItemsRectf size.
			XnaHelper.DrawItemsBg(ref RT2dItemsBg, ItemsRectf.Width, ItemsRectf.Height, CornerRadius, BorderThickness, ItemsBgColor, BorderColor);
		}

		protected override void Dispose(bool disposing) { base.Dispose(disposing); }
		protected override void UnloadContent() { base.UnloadContent(); }
		/// <summary>
		/// Removes the panel from Game.Components before disposing its render targets, texture and
		/// animations, so no Draw uses them afterwards. The child views are not removed here.
		/// </summary>
		public void Unload()
		{
			Enabled = false;
			Visible = false;

			Game.Components.Remove(this);
			if (TransformAnimation != null) { TransformAnimation.Unload(); }
			if (ScaleAnimation != null) { ScaleAnimation.Unload(); }
			RT2dControl.Dispose(); RT2dControl = null;
			RT2dItemsBg.Dispose(); RT2dItemsBg = null;
			Text2dPoint.Dispose(); Text2dPoint = null;
			Dispose();
		}

		protected override void OnVisibleChanged(object sender, EventArgs args)
		{
			base.OnVisibleChanged(sender, args);
		}

		protected override void OnEnabledChanged(object sender, EventArgs args)
		{
			base.OnEnabledChanged(sender, args);
		}
	}
}
