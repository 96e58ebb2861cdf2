/*
 * Fills one leaderboard row's name, score and rank labels from strings.
 */
using UnityEngine;

public class LeaderBoardElement : MonoBehaviour
{
    public FarsiText Name;
    public FarsiText Score;
    public FarsiText Rank;
    // Use this for initialization

    public void Init(string name, string score, string rank)
    {
        Name.text = name;
        Score.text = score;
        Rank.text = rank;
    }
}
