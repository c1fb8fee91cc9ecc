/// <summary>
/// One row of CanvasUI's level table: the player's starting gold, the enemy's buying budget, the
/// spawn attempts per tick and the tick interval in seconds.
/// </summary>
public class LevelData
{
    public int Gold { get; set; }
    public int EnemyGold { get; set; }
    public int EnemyCount { get; set; }
    public int CreateWarriorTime { get; set; }
}
