namespace Unity.Linq
{
    /// <summary>
    /// Cloned Transform behaviour when found Parent Transform and Local Position/Rotation/Scale.
    /// </summary>
    public enum TransformCloneType
    {
        /// <summary>
        /// KeepOriginal Transform to clone.
        /// </summary>
        KeepOriginal,
        /// <summary>
        /// Follow Parent Transform.
        /// </summary>
        FollowParent,
        /// <summary>
        /// Sets Origin good for Unit Testing.
        /// </summary>
        Origin,
        /// <summary>
        /// Doing nothing(Unchanged Default behaviour of Unity).
        /// </summary>
        DoNothing,
    }
}
