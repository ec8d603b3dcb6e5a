namespace Wing.Gizmos
{
    /// <summary>
    /// Kind of gizmo. The values follow the option order of Sample's dropdown.
    /// </summary>
    public enum EGizmosType
    {
        Move,
        Scale,
        Rotate,
    }

    /// <summary>
    /// Kind of handle: one axis, the plane of the other two axes (LockX moves in Y and Z), or all
    /// three at once.
    /// </summary>
    public enum EGizmosAxisType
    {
        X,
        Y,
        Z,
        LockX,
        LockY,
        LockZ,
        CENTER,
    }
}
