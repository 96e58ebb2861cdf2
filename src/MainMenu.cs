/*
 * Runs the main menu scene: Awake sets up the subscription buttons, mode markers, offer button and
 * gold display, starts music and logs in to Backtory in the background. A successful login sets
 * PlayerProfile.Connected, which the leaderboard button and the end screen's score upload check.
 * The other public methods are button handlers that change scenes, set the shop's entry tab or pay
 * gifts through PlayerProfile and RewardScreen. Update swaps the gift button and its countdown
 * every frame.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Backtory.Core.Public;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

public class MainMenu : MonoBehaviour
{
    private static MainMenu _instance;
    public GameObject SettingGO;
    public GameObject subscribeButton;
    public GameObject unsubscribeButton;
    public GameObject OfferButtonGO;
    public GameObject ConnectingGO;
    public GameObject RegisterPopUp;
    public GameObject blockScreenGameObject;
    string adID;
    [Multiline]
    public string errorHeader;
    [Multiline]
    public string errorText;
    public GameObject TimeModeGO;
    public GameObject ScoreModeGO;
    public FarsiText timeText;
    public GameObject getFreeGiftLayout;
    public GameObject timeLayout;
    public GameObject FreeGoldForVideo;
    public GameObject FreeGift;
    public GameObject GameMode;


    public static MainMenu Instance
    {
        get
        {
            // Lazily found on first use and cached; OnDestroy clears the cache so a reloaded menu
            // scene finds its new instance instead of a destroyed one.
            return _instance ?? (_instance = FindObjectOfType<MainMenu>());
        }
    }

    // Use this for initialization
    void Awake()
    {
        VelmeRel.Alraren.Instance.iap.CheckInventory();
        // The handler is removed again in OnDisable, so a menu that is disabled or unloaded does
        // not keep receiving inventory events.
        VelmeRel.Alraren.Instance.iap.OnInventory += SetSubButton;
        Debug.Log(PlayerProfile.Instance.Gold);
        AddGoldUI.Intsance.Show(true);

        ScoreModeGO.SetActive(PlayerProfile.Instance.GameType == EGameType.Score);
        TimeModeGO.SetActive(PlayerProfile.Instance.GameType == EGameType.Timed);

        #region OFFER POPUP REQUEST
        int unlockedBallNum = PlayerProfile.Instance.UnlockedBallNum();
        int lockedBallNum = PlayerProfile.Instance.Balls.Length - unlockedBallNum;
        // Shown only when five or more balls are still locked: with 12 balls and 8 unlocked, 4
        // stay locked and the button stays hidden.
        if (lockedBallNum >= 5)
        {
            ActivateOffer(true);
        }
        #endregion

        if (VelmeRel.Alraren.IsRegistered)
        {
            Debug.Log("bug");
            VelmeRel.Alraren.GiveRewardConsideringTime();
        }



        AudioManager.Instance.PlayBackgroundMusic();


        // The device's unique ID is the username and the shared PlayerProfile.password the
        // password, the same pair RegisterPopup registers; failure leaves Connected as it was and
        // no message is shown.
        BacktoryUser.LoginInBackground(SystemInfo.deviceUniqueIdentifier, PlayerProfile.password, loginResponse =>
        {
            if (loginResponse.Successful)
            {
                PlayerProfile.Instance.Connected = true;
            }
        });
    }

    public void Quit()
    {
        Application.Quit();
    }


    public void SubscribeClick()
    {

        VelmeRel.Alraren.Instance.SubscribeRequest();
    }

    /// <summary>
    /// Shows exactly one of the subscribe and unsubscribe buttons, and hides the wait overlay the
    /// subscribe and cancel flows show.
    /// </summary>
    public void SetSubButton()
    {
        Debug.Log("inventory" + VelmeRel.Alraren.IsRegistered);
        subscribeButton.SetActive(!VelmeRel.Alraren.IsRegistered);
        unsubscribeButton.SetActive(VelmeRel.Alraren.IsRegistered);
        VelmeRel.Alraren.Instance.waitOverlay.SetActive(false);
    }



    void OnDisable()
    {
        VelmeRel.Alraren.Instance.iap.OnInventory -= SetSubButton;
    }

    public void UnsubscribeButton_Click()
    {
        VelmeRel.Alraren.CancelSubscribtion(_UnsubscribeDone, _UnsubscribeError);
        VelmeRel.Alraren.Instance.waitOverlay.SetActive(true);
    }

    void _UnsubscribeDone()
    {
        blockScreenGameObject.SetActive(false);
    }

    void _UnsubscribeError(string obj)
    {
        blockScreenGameObject.SetActive(false);
        // errorText is a format string; its {0} receives the error text passed to the callback.
        BasePopup.OpenPopup(errorHeader, String.Format(errorText, obj), null, null, false, true);
    }

    void OnDestroy()
    {
        _instance = null;
    }

    public void ToggleGameMode(bool score)
    {
        PlayerProfile.Instance.SetGameMode(score ? EGameType.Score : EGameType.Timed);
        ScoreModeGO.SetActive(score);
        TimeModeGO.SetActive(!score);
    }

    public void ToLeaderboard()
    {
        // The connecting overlay stays up while the scene loads, and is hidden again only on the
        // offline path.
        ConnectingGO.SetActive(true);

        if (PlayerProfile.Instance.Connected)
        {
            SceneManager.LoadScene("LeaderBoard");
        }
        else
        {
            BasePopup.OpenPopup("مشکل در اتصال", "ﺖﺳﺍ ﺩﻮﺟﻮﻣ ﺎﻤﺷ ﻝﺎﺼﺗﺍ ﺭﺩ ﯽﻠﻜﺸﻣ", null, null, true, true);
            ConnectingGO.SetActive(false);
        }
    }

    public void GetFreeGift()
    {
        if (PlayerProfile.Instance.hasGift())
        {
            PlayerProfile.Instance.UseGift();
            RewardScreen.Instance.Show(true);
        }
    }

    public void WatchVideoForCoin()
    {
        InterestialAdManager.Instance.ShowAd(VideoWatchedForGold);
    }

    /// <summary>
    /// Same payout rules as the end screen: Showed and Installed reward the player and record the
    /// view, other results do nothing.
    /// </summary>
    void VideoWatchedForGold(AdShowResult adSeeresult, string error)
    {
        switch (adSeeresult)
        {
            case AdShowResult.Showed:
                PlayerProfile.Instance.UseVideoGift();
                RewardScreen.Instance.Show(true);
                PlayerProfile.Instance.WatchedVideo();
                break;
            case AdShowResult.Installed:
                PlayerProfile.Instance.UseVideoGift();
                RewardScreen.Instance.Show(true);
                PlayerProfile.Instance.WatchedVideo();
                break;
        }
    }

    public void ToPlay()
    {
        SceneManager.LoadScene("Play");
    }

    public void ToBallShop()
    {
        // The number tells the Shop scene which tab to open: 0 for backs, 1 for balls, 2 for
        // coins, as the three handlers set it.
        PlayerProfile.Instance.SetShopEntryTab(1);
        SceneManager.LoadScene("Shop");
    }

    public void ToCoinShop()
    {
        PlayerProfile.Instance.SetShopEntryTab(2);
        SceneManager.LoadScene("Shop");
    }

    public void ToBackShop()
    {
        PlayerProfile.Instance.SetShopEntryTab(0);
        SceneManager.LoadScene("Shop");
    }

    public void Setting()
    {
        SettingGO.SetActive(true);
    }

    public void Offer()
    {
        MysteryBallsOfferPopup.Instance.OpenBallOffer();
    }

    public void ActivateOffer(bool activate)
    {
        OfferButtonGO.SetActive(activate);
    }

    private void Update()
    {
        if (PlayerProfile.Instance.hasGift())
        {
            getFreeGiftLayout.SetActive(true);
            timeLayout.SetActive(false);
        }
        else
        {
            // Components of the remaining time, seconds first: 1 h 2 min 3 s left reads "3 : 2 :
            // 1".
            var ts = PlayerProfile.Instance.giftAvailable.Subtract(DateTime.Now);
            timeText.text = ts.Seconds + " : " + ts.Minutes + " : " + ts.Hours;
            getFreeGiftLayout.SetActive(false);
            timeLayout.SetActive(true);
        }
    }

    public void ToRate()
    {

    }
}
