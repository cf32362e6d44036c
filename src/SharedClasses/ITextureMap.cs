using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace XnaUI
{
    /// <summary>
    /// A texture atlas: the picture file (TexturePath) and where each named part lies in it (Map).
    /// A part whose rectangle has a negative width is stored turned 90 degrees; TexturesMap turns
    /// it back.
    /// </summary>
    public interface ITextureMap
    {
        string TexturePath { get; }
        Dictionary<string, Rectangle> Map { get; }
    }
}
