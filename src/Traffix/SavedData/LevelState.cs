namespace Traffix.SavedData
{
    /// <summary>
    /// Saved state of a level; (int)state - 1 is its star count. Chaos results are Stars3 to
    /// Stars6.
    /// </summary>
    public enum LevelState
    {
        Locked = 0,
        notUnlocked = 0,
        Stars0,
        Stars1,
        Stars2,
        Stars3,
        Stars4,
        Stars5,
        Stars6
    }
}
