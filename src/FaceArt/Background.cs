namespace FaceArt
{
    /// <summary>
    /// Named by FunctionsMenuComp.6.cs's "using static FaceArt.Background"; the first commit uses none of its members.
    /// </summary>
    public static class Background
    {
    }
}
