using UnityEngine;

/// <summary>
/// The ball-pack offer. Once the pack is paid, each mystery slot unlocks one random locked ball,
/// and the popup can close when every slot is open.
/// </summary>
public class MysteryBallsOfferPopup : MonoBehaviour
{
    private static MysteryBallsOfferPopup _instance;
    public GameObject PopupGO;
    public FarsiText PriceText;
    public GameObject BuyButton;
    public GameObject CloseButton;
    public MysteryBall[] MysteryBalls;
    private int unlocked;

    public static MysteryBallsOfferPopup Instance
    {
        get
        {
            return _instance ?? (_instance = FindObjectOfType<MysteryBallsOfferPopup>());
        }
    }

    public void OpenBallOffer()
    {
        PriceText.text = GameDesign.Instance.BallPackPriceTooman + " تومان";
        BuyButton.SetActive(true);
        CloseButton.SetActive(true);
        PopupGO.SetActive(true);
    }

    public void Buy()
    {
        // Product index 5 is the ball pack.
        VelmeRel.Alraren.Instance.iap.Buy(5, BallPackResult);
    }

    public void BallPackResult(bool result, string itemId, string desc, string phone)
    {
        if (!result)
        {
            BasePopup.OpenPopup(BasePopup.Instance.Close, true, false, "!نا موفق", "ﺩﻮﺑ ﻖﻓﻮﻣﺎﻧ ﺎﻤﺷ ﺪﯾﺮﺧ");
            return;
        }
        unlocked = 0;
        BuyButton.SetActive(false);
        CloseButton.SetActive(false);
        for (int i = 0; i < MysteryBalls.Length; i++)
        {
            MysteryBalls[i].Activate(this, i);
        }
    }

    public void BallUnlocked(int index)
    {
        unlocked++;
        CloseButton.SetActive(unlocked >= MysteryBalls.Length);
    }

    public void Close()
    {
        PopupGO.SetActive(false);
    }

    private void OnDestroy()
    {
        _instance = null;
    }
}
