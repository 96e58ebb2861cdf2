/*
 * Unlocks up to four of the player's unopened balls, picked at random, as soon as the object
 * starts. The list from PlayerProfile is shuffled and the first four entries, or all of them if
 * fewer, are passed to UnlockBall.
 */
using System.Linq;
using UnityEngine;

public class OpenBallPack : MonoBehaviour
{
    public Transform[] TargetLocations;
    public Transform StartLoc;
    public GameObject OpenBallPrefab;
    // Use this for initialization
    void Start()
    {
        var lockedballs = PlayerProfile.Instance.AllUnOpenedBalls();
        // Each ball draws one random key, so the order is an even shuffle.
        lockedballs = lockedballs.OrderBy(x => UnityEngine.Random.Range(0f, 1f)).ToList();
        // The checks go from the fourth entry down to the first, so with two unopened balls only
        // [1] and then [0] are unlocked, and with none nothing happens.
        if (lockedballs.Count >= 4)
        {
            PlayerProfile.Instance.UnlockBall(lockedballs[3]);
        }

        if (lockedballs.Count >= 3)
        {
            PlayerProfile.Instance.UnlockBall(lockedballs[2]);
        }

        if (lockedballs.Count >= 2)
        {
            PlayerProfile.Instance.UnlockBall(lockedballs[1]);
        }

        if (lockedballs.Count >= 1)
        {
            PlayerProfile.Instance.UnlockBall(lockedballs[0]);
        }
    }
}
