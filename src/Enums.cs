/// <summary>
/// Result, fighting-style and race options used for warriors.
/// </summary>
public enum EResult
{
    Deafult = 0,
    Win = 1,
    Lost = 2,
}

public enum EWarriorFightType
{
    Warrior = 0,
    Archer = 1,
}

public enum EWarriorType
{
    Human = 0,
    Orc = 1,
}
