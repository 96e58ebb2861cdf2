/// <summary>
/// Game modes, Score or Timed; PlayerProfile.SetGameMode saves the chosen one.
/// </summary>
public enum EGameType
{
    Score,
    Timed
}
