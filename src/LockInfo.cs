/// <summary>
/// One lock of a game, as the game file lists it. keyTypes holds one key type per dial.
/// </summary>
public class LockInfo
{
    public const int ALPHA_KEY = 0;
    public const int NUMERIC_KEY = 1;
    public const int ALPHA_NUMERIC_KEY = 2;

    public int number;
    public int[] keyTypes;
    public string key;
    public string hint = string.Empty;
    public bool dependent;
}
