/// <summary>
/// The saved progress of one game: one flag per lock, by its index in Main.locks.
/// </summary>
public class GameInfo
{
    public string name;
    public bool[] unlocked;
}
