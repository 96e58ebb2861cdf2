/// <summary>
/// Two directions, Left and Right, for choosing a side.
/// </summary>
public enum EDir
{
    Left,
    Right
}
