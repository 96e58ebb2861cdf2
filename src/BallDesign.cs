/// <summary>
/// Serializable ball entry holding a name and its gold cost.
/// </summary>
[System.Serializable]
public class BallDesign
{
    public string Name;
    public int GoldCost;

    public BallDesign()
    {
    }

    public BallDesign(string name, int goldCost)
    {
        this.GoldCost = goldCost;
        this.Name = name;
    }
}
