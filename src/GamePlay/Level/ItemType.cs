namespace GamePlay.Level
{
    /// <summary>
    /// None marks an empty inventory slot.
    /// </summary>
    public enum ItemType
    {
        None,
        Water,
        Oil,
        Wire,
        Magnet,
        Banner,
        Bettery,
    }
}
