/*
 * Tuning asset loaded from a Resources asset named GameDesign on first access to Instance. It
 * holds timings, gold amounts, the coin chance and the ball, court and coin pack catalogs.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameDesign", menuName = "GameDesign", order = 1)]
public class GameDesign : ScriptableObject {

    /// <summary>
    /// A failed load leaves this null, so every access retries Resources.Load.
    /// </summary>
    static GameDesign _instance;
    public static GameDesign Instance {
        get {
            return _instance ?? (_instance = Resources.Load<GameDesign>("GameDesign"));
        }
    }

    public int TimeGameModeTimeLength = 60;
    public float ScoreGameModeHoopTimeLength = 5f;
    public float ScoreGameModeHoopTimeLengthDEBUG = 5f;
    public float SlowMotionTimeLength = 5f;
    public int GoldStart;
    public int RandomGoldGiftMIN;
    public int RandomGoldGiftMax;
    public int RandomVideoGoldMIN;
    public int RandomVideoGoldMax;
    public float CoinChancePercent = 20f;
    public BallDesign[] BallDesigns;
    public CourtDesign[] CourtDesigns;
    public CoinPackDesign[] CoinPacks;
    public int SpecialBallIndex = 5;
    public int BallPackPriceTooman = 5000;
    public int HoursWaitForFreeGift = 5;

}
