namespace XNAAnimation
{
    /// <summary>
    /// An easing function in Robert Penner's form: the value at time t of a change from b by c that lasts d.
    /// </summary>
    /// <param name="t">Time since the start.</param>
    /// <param name="b">Value at the start.</param>
    /// <param name="c">Change from the start to the end.</param>
    /// <param name="d">Duralation.</param>
    public delegate float AnimationFunction(float t, float b, float c, float d);
}
