/*
 * Serializable court entry; the two-argument constructor marks it as bought with balls rather than
 * gold, at ballCost.
 */
using UnityEngine;

[System.Serializable]
public class CourtDesign {
    public string Name;
    public bool BuyWithGold;
    public int BallCost;

    public CourtDesign() {
    }

    public CourtDesign(string name, int ballCost) {
        this.BuyWithGold = false;
        this.BallCost = ballCost;
        this.Name = name;
    }
}
