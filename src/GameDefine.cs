namespace GameDefine
{
    /// <summary>
    /// Pawn IDs, indices into FactoryPawns.AllPawnClass: 0 is the recruit, 1 the firebat, and
    /// Strength the special soldier that stronger bots carry.
    /// </summary>
    public enum soldierType
    {
        Marine = 0,
        Firebat = 1,
        Strength = 2,
    }
}
