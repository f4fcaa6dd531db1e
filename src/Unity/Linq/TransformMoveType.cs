namespace Unity.Linq
{
    /// <summary>
    /// When setting new Parent Transform behaviour.
    /// </summary>
    public enum TransformMoveType
    {
        /// <summary>
        /// Follow Parent Transform and Reserve Local Position/Rotation/Scale.
        /// </summary>
        FollowParent,
        /// <summary>
        /// Set Origin good for Unit Testing.
        /// </summary>
        Origin,
        /// <summary>
        /// Doing nothing and only change Parent(Unchanged Default behaviour of Unity).
        /// </summary>
        DoNothing,
    }
}
