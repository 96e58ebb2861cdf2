/*
 * Runs the end-of-round panel: Show fades it in through its CanvasGroup, may reveal the offer
 * button, and, once the player is connected, sends each unsent high score as a background event.
 * Restart, Back, Balls and Backs hide the panel the same way before handing control on. The gift
 * and video handlers pay out through PlayerProfile and open RewardScreen. Update redraws the gift
 * label each frame from PlayerProfile's gift timer.
 */
using System;
using System.Collections.Generic;
using Backtory.Core.Public;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndGameScreen : MonoBehaviour
{
    /// <summary>
    /// Found once in Awake; every show and hide goes through its alpha, blocksRaycasts and
    /// interactable together, so the panel is only visible while it also takes input.
    /// </summary>
    private CanvasGroup canvasgp;
    public GameObject OfferButtonGO;
    public GameObject FreeGoldForVideo;
    public FarsiText GetFreeGiftText;
    private string adID;

    // Use this for initialization
    void Awake()
    {
        canvasgp = GetComponent<CanvasGroup>();
    }


    public void Show()
    {
        canvasgp.alpha = 1;
        canvasgp.blocksRaycasts = true;
        canvasgp.interactable = true;
        AddGoldUI.Intsance.Show(true);

        // Random.Range on ints excludes the upper bound, so it yields 0 to 4 and only 4 passes the
        // test: the offer button appears on about one end screen in five.
        ActivateOffer(UnityEngine.Random.Range(0, 5) > 3);

        // Connected is set by a successful login or registration, so offline rounds skip the
        // submission and leave both "submitted" flags unchanged for a later Show.
        if (PlayerProfile.Instance.Connected)
        {
            //SUMBIT NEW SCORE!!
            if (!PlayerProfile.Instance.LastScoreSubmited)
            {
                List<BacktoryGameEvent.FieldValue> data = new List<BacktoryGameEvent.FieldValue>() { new BacktoryGameEvent.FieldValue("Score", PlayerProfile.Instance.HighScore) };
                BacktoryGameEvent scoreSubmitEvent = new BacktoryGameEvent()
                {
                    Name = "ScoreSubmit",
                    FieldsAndValues = data
                };

                // The callback runs when the server answers; only a successful reply marks the
                // high score as sent, so a failed send is tried again on the next Show.
                scoreSubmitEvent.SendInBackground((respone) =>
                {
                    if (respone.Successful)
                        PlayerProfile.Instance.HighScoreSubmited();
                    Debug.Log(respone.Code + " " + respone.Message);
                });
            }

            // Same flow as above for the timed mode's best, sent under its own event name and
            // flag.
            if (!PlayerProfile.Instance.LastTimeScoreSubmited)
            {
                List<BacktoryGameEvent.FieldValue> data = new List<BacktoryGameEvent.FieldValue>() { new BacktoryGameEvent.FieldValue("Score", PlayerProfile.Instance.TimeHighScore) };
                BacktoryGameEvent scoreSubmitEvent = new BacktoryGameEvent()
                {
                    Name = "TimeScoreSubmit",
                    FieldsAndValues = data
                };
                scoreSubmitEvent.SendInBackground((respone) =>
                {
                    if (respone.Successful)
                        PlayerProfile.Instance.TimeHighScoreSubmited();
                });
            }
        }

        // The video button starts hidden each time the panel opens.
        FreeGoldForVideo.SetActive(false);
    }

    public void Restart()
    {
        canvasgp.alpha = 0;
        canvasgp.blocksRaycasts = false;
        canvasgp.interactable = false;
        GameManager.Instance.StartGame();
    }

    public void Back()
    {
        canvasgp.alpha = 0;
        canvasgp.blocksRaycasts = false;
        canvasgp.interactable = false;
        SceneManager.LoadScene("MainMenu");
    }

    public void Balls()
    {
        canvasgp.alpha = 0;
        canvasgp.blocksRaycasts = false;
        canvasgp.interactable = false;
        GameManager.Instance.ToShop();
    }

    /// <summary>
    /// Does the same as Balls: both hide the panel and go to the shop through GameManager.
    /// </summary>
    public void Backs()
    {
        canvasgp.alpha = 0;
        canvasgp.blocksRaycasts = false;
        canvasgp.interactable = false;
        GameManager.Instance.ToShop();
    }

    /// <summary>
    /// Does nothing while hasGift is false; the countdown in Update shows how long is left until it
    /// turns true.
    /// </summary>
    public void GetFreeGift()
    {
        if (PlayerProfile.Instance.hasGift())
        {
            PlayerProfile.Instance.UseGift();
            RewardScreen.Instance.Show(true);
        }
    }

    public void WatchVideoForGold()
    {
        InterestialAdManager.Instance.ShowAd(VideoWatchedForGold);
    }

    /// <summary>
    /// Showed and Installed both pay the video reward, hide the video button and record the view;
    /// any other result, including a failure with its error text, falls through and changes
    /// nothing.
    /// </summary>
    void VideoWatchedForGold(AdShowResult adSeeresult, string error)
    {
        switch (adSeeresult)
        {
            case AdShowResult.Showed:
                PlayerProfile.Instance.UseVideoGift();
                RewardScreen.Instance.Show(true);
                FreeGoldForVideo.SetActive(false);
                PlayerProfile.Instance.WatchedVideo();
                break;
            case AdShowResult.Installed:
                PlayerProfile.Instance.UseVideoGift();
                RewardScreen.Instance.Show(true);
                FreeGoldForVideo.SetActive(false);
                PlayerProfile.Instance.WatchedVideo();
                break;
        }
    }

    public void ToLeaderboard()
    {
        SceneManager.LoadScene("LeaderBoard");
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
            GetFreeGiftText.text = "سکه هديه!";
        }
        else
        {
            // TimeSpan components, not totals: with 1 h 2 min 3 s left the label reads "3 : 2 :
            // 1", seconds first.
            var ts = PlayerProfile.Instance.giftAvailable.Subtract(DateTime.Now);
            GetFreeGiftText.text = ts.Seconds + " : " + ts.Minutes + " : " + ts.Hours;
        }
    }
}
