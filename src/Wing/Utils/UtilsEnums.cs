namespace Wing.Utils
{
    /// <summary>
    /// Mouse button ids as Event.button gives them.
    /// </summary>
    public enum EMouseButton
    {
        Left = 0,
        Right = 1,
        Middle = 2,
    }

    /// <summary>
    /// Which gizmo a snap setting belongs to.
    /// </summary>
    public enum ESnapType
    {
        Move,
        Scale,
        Rotate,
    }
}
