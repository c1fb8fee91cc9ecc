/// <summary>
/// Saved progress: the highest unlocked level and the highest cleared one. Both are 0 for a new
/// player, so that SetLockImage unlocks level 1.
/// </summary>
public class GameData
{
    public int maxLevel;
    public int okLevel;
}
