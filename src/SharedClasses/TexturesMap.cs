/*
 * Wraps one atlas texture and a map from name to source rectangle. GetTexture copies one region
 * into a new render target, scaled and, when the rectangle's width is negative, rotated a quarter
 * turn. Name arrays for listing are built from the map on first use and cached.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SharedClasses {
    /// <summary>
    /// Load Multiple Auto generated Parts/Sticker to Render Target and provides GetTexture method to Get it. TextureAtlas
    /// </summary>
    public class TexturesMap {
        private Texture2D Text2DMap;
        /// <summary>
        /// The caller's dictionary is stored as a reference; the cached key arrays do not reflect
        /// later changes to it.
        /// </summary>
        private Dictionary<string, Rectangle> Map;
        private string[] keys;
        private string[] keysSorted;

        private string[] Keys {
            get {
                if (keys == null) {
                    keys = Map.Keys.ToArray();
                }
                return keys;
            }
        }

        /// <summary>
        /// Sorted with NaturalComparer once; the comparer is disposed after sorting.
        /// </summary>
        private string[] KeysSorted {
            get {
                if (keysSorted == null) {
                    var keysList = Map.Keys.ToList();
                    using (var comparer = new NaturalComparer()) {
                        keysList.Sort(comparer);
                        keysSorted = keysList.ToArray();
                    }
                }
                return keysSorted;
            }
        }

        public TexturesMap(XnaUI.ITextureMap iTextureMap) {
            Map = iTextureMap.Map;
            XnaHelper.LoadTexture(out Text2DMap, iTextureMap.TexturePath);
        }

        public TexturesMap(string texturePath, Dictionary<string, Rectangle> map) {
            Map = map;
            XnaHelper.LoadTexture(out Text2DMap, texturePath);
        }

        private const float ClockwiseNinetyDegreeRotation = -(float)Math.PI / 2f;

        public string[] GetFileNames(bool sort = false) {
            if (sort) {
                return KeysSorted;
            }
            return Keys;
        }

        /// <summary>
        /// The index follows the unsorted Keys order; an out-of-range index throws.
        /// </summary>
        public string GetFileName(int index) {
            return Keys[index];
        }

        /// <summary>
        /// Returns null for an unknown name. Otherwise it returns a new render target that the
        /// caller must dispose. A negative width marks a rotated entry: for width -100, height 200
        /// and scale 0.5, the target is 100x50 and the region is drawn at -π/2 around its centre.
        /// </summary>
        public void GetTexture(out Texture2D text2DMap, string fileName, float scale = 1) {
            if (!Map.ContainsKey(fileName)) {
                text2DMap = null;
                return;
            }

            var sourceRectangle = Map[fileName];

            float Angle = 0;
            bool ClockwiseNinetyDegree = false;
            if (sourceRectangle.Width < 0) {
                ClockwiseNinetyDegree = true;
                Angle = ClockwiseNinetyDegreeRotation;
                sourceRectangle.Width = Math.Abs(sourceRectangle.Width);
            }

            text2DMap = XnaHelper.CreateRenderTarget(LoaddedEffects.GraphicsDevice,
                                                     ClockwiseNinetyDegree ? (int)(sourceRectangle.Height * scale) : (int)(sourceRectangle.Width * scale),
                                                     ClockwiseNinetyDegree ? (int)(sourceRectangle.Width * scale) : (int)(sourceRectangle.Height * scale));

            LoaddedEffects.GraphicsDevice.SetRenderTarget(null);
            LoaddedEffects.GraphicsDevice.SetRenderTarget((RenderTarget2D)text2DMap);
            LoaddedEffects.GraphicsDevice.Clear(Color.Transparent);
            LoaddedEffects.SBatch.Begin(SpriteSortMode.Immediate, PlatformSpec.BlendState);

            // The origin is in source-rectangle pixels, so it stays at the region's centre before
            // scale and rotation are applied.
            var origin = new Vector2(sourceRectangle.Width * 0.5f, sourceRectangle.Height * 0.5f);

            LoaddedEffects.SBatch.Draw(Text2DMap,
                                       new Vector2(text2DMap.Width * 0.5f, text2DMap.Height * 0.5f),
                                       sourceRectangle, Color.White, Angle, origin, scale, SpriteEffects.None, 0);
            LoaddedEffects.SBatch.End();
            // Restores the back buffer so later drawing is not sent to the returned texture.
            LoaddedEffects.GraphicsDevice.SetRenderTarget(null);
        }

        /// <summary>
        /// Disposes the atlas; GetTexture must not be called afterwards.
        /// </summary>
        public void Unload() {
            Text2DMap.Dispose();
            Text2DMap = null;
        }
    }
}
