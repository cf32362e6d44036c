namespace FaceArt
{
    /// <summary>
    /// Named by FunctionsMenuComp's "using static FaceArt.Background"; none of its members is used.
    /// </summary>
    public static class Background
    {
    }
}
