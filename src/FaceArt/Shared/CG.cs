using System;

namespace FaceArt.Shared
{
    /// <summary>
    /// The author's decoder for hidden assets: PlatformSpec sends through Dct the textures and
    /// effects stored in the author's transformed form (textures starting with the bytes
    /// BD AD DF or CB 25 6E, effects not starting with "MGF").
    /// </summary>
    public static class CG
    {
        /// <summary>
        /// Not a working decoder, by design: the project does not rebuild the author's hidden-asset
        /// format. The content shipped here is plain (PNG/JPEG pictures, MGFX effects), so no job
        /// reaches this.
        /// </summary>
        public static byte[] Dct(byte[] bytes)
        {
            throw new NotSupportedException("hidden assets are not decoded here");
        }
    }
}
