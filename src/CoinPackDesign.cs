/// <summary>
/// Serializable shop entry pairing a gold amount with its purchase price.
/// </summary>
[System.Serializable]
public class CoinPackDesign
{
    public string Name;
    public int GoldAmount;
    public int PriceTooman;

}
