/*
 * Drives one ball entry in the shop grid. Init fills in the name, the sprite, and either a fixed
 * label (if the profile owns the ball) or the gold cost (if it does not). Selected and UnSelected
 * switch the highlight, check mark and label. A press passes the stored index to
 * ShopManager.SelectBall, which in turn calls Selected, UnSelected and Init on these views.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBallItemView : MonoBehaviour {

    public int BallNumber;
    public Text Name;
    public Text CoinNumberToOpen;
    public Image Image;
    public Image CheckMarkImage;
    public GameObject ActiveBackImage;
    public Image LockImage;

    public void Init(int ballNum)
    {
        Name.text = GameDesign.Instance.BallDesigns[ballNum].Name;
        BallNumber = ballNum;

        // UnSelected runs before the ownership check so the view starts plain; it also shows the
        // label, which the locked branch then overwrites with the cost.
        UnSelected();
        Image.sprite = MyAssetManager.Instance.Balls[ballNum];

        if (PlayerProfile.Instance.Balls[ballNum])
        {
            LockImage.gameObject.SetActive(false);
            CoinNumberToOpen.gameObject.SetActive(true);
            CoinNumberToOpen.text = "انتخاب";

            UnSelected();
            if (PlayerProfile.Instance.ActiveBall == ballNum)
            {
                Selected();
            }
        }
        else
        {
            LockImage.gameObject.SetActive(true);
            CoinNumberToOpen.gameObject.SetActive(true);
            CoinNumberToOpen.text = GameDesign.Instance.BallDesigns[ballNum].GoldCost.ToString();
        }

    }

    public void Button()
    {
        ShopManager.Instance.SelectBall(BallNumber);
    }

    public void UnSelected()
    {
        ActiveBackImage.gameObject.SetActive(false);

        CoinNumberToOpen.gameObject.SetActive(true);
        CoinNumberToOpen.text = "انتخاب";
        CheckMarkImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the lock and label, shows the check mark and active background; the caller decides
    /// which single view gets this state.
    /// </summary>
    public void Selected()
    {
        ActiveBackImage.gameObject.SetActive(true);
        LockImage.gameObject.SetActive(false);
        CoinNumberToOpen.gameObject.SetActive(false);
        CheckMarkImage.gameObject.SetActive(true);
    }
}
