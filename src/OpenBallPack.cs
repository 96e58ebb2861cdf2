using UnityEngine;

public class OpenBallPack : MonoBehaviour
{
    public Transform[] TargetLocations;
    public Transform StartLoc;
    public GameObject OpenBallPrefab;
    // Use this for initialization
    public OpenBallPack()
    {
        // Runs in a MonoBehaviour constructor, so PlayerProfile is touched whenever Unity
        // constructs the object, including outside play.
        var lockedballs = PlayerProfile.Instance.AllUnOpenedBalls();
        // The comparer returns only 0 to 9, never a negative value, so it breaks the comparison
        // contract. The order is unpredictable rather than evenly shuffled.
        lockedballs.Sort((int x1, int x2) => UnityEngine.Random.Range(0, 10));
        // Unlocks up to four balls, fewer when fewer are locked; indices are taken from 3 down to
        // 0.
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
