/*
 * Drives the game's scenes inside the test process through the Harness helpers: Load opens a
 * scene, Do runs a semicolon-separated script of clicks, collider hits, typing and frame steps and
 * returns the printed output, and At and Find locate objects. All tests share one running game and
 * the PlayerProfile singleton. Paid always switches the paid flag back off, and the subscription
 * and ad-removal purchases are consumed in finally blocks. StartRound, Basket and AssertCombo
 * build rounds and score baskets by hitting hoop colliders. The last two tests build their own
 * PlayerProfile and call its buying and scoring rules without any scene.
 */
using System.Net;
using System.Text;
using System.Threading.Tasks;
using ArabicSupport;
using UnityEngine;
using VelmeRel;
using Xunit;
using static Harness;

/// <summary>
/// The subscription job, and the rules the jobs rest on, in the one game run inside the test process.
/// </summary>
public class InGameTests
{
    /// <summary>
    /// Runs the script while InAppHelper.Paid is set, and the tests here expect purchases started
    /// by it to succeed. The finally block clears the flag even if a command throws, so later tests
    /// in the same game start unpaid.
    /// </summary>
    static void Paid(string commands)
    {
        InAppHelper.Paid = true;
        try
        {
            Do(commands);
        }
        finally
        {
            InAppHelper.Paid = false;
        }
    }

    [Fact]
    public void Subscription_UnpaidStaysOff_PaidRewardsAndOpensItems_CancelledThroughTheServer()
    {
        // Without the paid flag, subscribing must leave the player unregistered and keep the
        // Subscribe button visible.
        Load("MainMenu");
        Do("click MainMenu SubscribeClick");
        Assert.False(Alraren.IsRegistered);
        Assert.True(At("MainMenu/Subscribe").activeSelf);

        int gold = PlayerProfile.Instance.Gold;
        // The two frames give the purchase time to register the subscription and grant its reward
        // before the asserts.
        Paid("click MainMenu SubscribeClick; frames 2");
        try
        {
            Assert.True(Alraren.IsRegistered);
            Assert.True(At("MainMenu/Unsubscribe").activeSelf);
            // Accepts any positive multiple of 200, so a gain of 400 passes and a gain of 300
            // fails.
            Assert.True(PlayerProfile.Instance.Gold - gold >= 200 && (PlayerProfile.Instance.Gold - gold) % 200 == 0);
            Alraren.ShowIntro();
            // The one frame after ShowIntro must report the MainMenu scene while the subscription
            // is active.
            Assert.Contains("scene: MainMenu", Do("frames 1"));
            Load("Shop");
            // An active subscription must unlock court 9 and ball 26 by the time the Shop scene
            // has loaded.
            Assert.True(PlayerProfile.Instance.Courts[9] && PlayerProfile.Instance.Balls[26]);

            Load("MainMenu");
            // Nothing listens at the subscription URL yet, so the cancel request fails, the popup
            // shows the connection error and the subscription stays registered.
            Do("click MainMenu UnsubscribeButton_Click; frames 2");
            Assert.Equal("Could not cancel: Cannot connect to destination host", Find<BasePopup>().Message.text);
            Assert.True(Alraren.IsRegistered);

            // The listener answers exactly one request at the subscription URL with an empty JSON
            // object and reports the path the game asked for.
            var server = new HttpListener();
            server.Prefixes.Add(Scenes.SubscriptionUrl);
            server.Start();
            // GetContext blocks until a request arrives, so it must wait on its own task, started
            // before the click that sends the request.
            var request = Task.Run(() =>
            {
                var context = server.GetContext();
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("{}"));
                context.Response.Close();
                return context.Request.Url.AbsolutePath;
            });
            Do("click MainMenu UnsubscribeButton_Click; frames 2");
            // The listener is stopped right after the click, so a request sent later is not
            // answered.
            server.Stop();
            // The request path must include the daily_subscription token route, and only after
            // this reply does the game drop the registration.
            Assert.Contains("daily_subscription/tokens/", request.Result);
            Assert.False(Alraren.IsRegistered);
            Assert.Equal("Your subscription is cancelled.", Find<BasePopup>().Message.text);
        }
        finally
        {
            // Consumes the subscription in every case, so a failed assert does not leave later
            // tests subscribed.
            InAppHelper.consumePurchase(new Purchase("daily_subscription", "", ""));
        }
    }

    [Fact]
    public void BallPack_PaidSlotsEachUnlockOneLockedBall_AndCloseWhenAllAreOpen()
    {
        Load("MainMenu");
        int owned = PlayerProfile.Instance.UnlockedBallNum();
        // Opens the offer and buys it with the paid flag set.
        Do("click MainMenu Offer");
        Paid("click MysteryBallsOfferPopup Buy");
        // Ten frames let the slots appear. Clicking slot 0 twice still opens only one ball, so
        // four clicks on three slots add exactly three.
        Do("frames 10; click Slot 0 Button; click Slot 0 Button; click Slot 1 Button; click Slot 2 Button");
        Assert.Equal(owned + 3, PlayerProfile.Instance.UnlockedBallNum());
        // Close stays hidden until every slot is opened. The fourth slot brings the count to owned
        // + 4 and shows Close.
        Assert.False(At("Offer/Close").activeSelf);
        Do("click Slot 3 Button");
        Assert.Equal(owned + 4, PlayerProfile.Instance.UnlockedBallNum());
        Assert.True(At("Offer/Close").activeSelf);
        Do("click MysteryBallsOfferPopup Close");
    }

    [Fact]
    public void PaidStore_CoinPackCreditsThePackChosen_RemovedAdsSwapTheButtonForTheText()
    {
        Load("Shop");
        int gold = PlayerProfile.Instance.Gold;
        // Buys the pack at index 3. The credit must be that pack's designed GoldAmount, and the
        // gold label must show the new total.
        Paid("click ShopManager BuyGoldPack 3");
        Assert.Equal(gold + GameDesign.Instance.CoinPacks[3].GoldAmount, PlayerProfile.Instance.Gold);
        Assert.Equal(PlayerProfile.Instance.Gold.ToString(), AddGoldUI.Intsance.GoldText.text);

        StartRound();
        Do("click GameManager Pause");
        // The RemoveAds button shows before the purchase. Afterwards it is hidden and the
        // AdsRemoved text appears in its place.
        Assert.True(At("PauseMenu/RemoveAds").activeSelf);
        try
        {
            Paid("click PauseMenu RemovedAdds");
            Assert.False(At("PauseMenu/RemoveAds").activeSelf);
            Assert.True(At("PauseMenu/AdsRemoved").activeSelf);
        }
        finally
        {
            // Clears both the profile flag and the stored purchase, so later tests again see ads
            // enabled.
            PlayerProfile.Instance.AdsRemoved = false;
            InAppHelper.consumePurchase(new Purchase("remove_ads", "", ""));
        }
    }

    /// <summary>
    /// Marks the tutorial as seen and picks score mode before loading Play, so the round starts
    /// without the tutorial. The 70 frames let the first hoop and ball settle before any hit.
    /// </summary>
    static GameManager StartRound()
    {
        PlayerProfile.Instance.SawTutorial();
        PlayerProfile.Instance.SetGameMode(EGameType.Score);
        Load("Play");
        Do("frames 70");
        return GameManager.Instance;
    }

    /// <summary>
    /// Scores by hitting the clone's upper collider and then its lower collider, then steps one
    /// frame so the HUD updates. With fallFromHoop, the ball's LastFallHeight is set to the hoop's
    /// y plus that offset first; for example, 5 puts the fall start 5 units above the hoop.
    /// </summary>
    static string Basket(string hoop, float? fallFromHoop = null)
    {
        var game = GameManager.Instance;
        if (fallFromHoop.HasValue) game.CurrBasketBall.LastFallHeight = game.CurrHoop.transform.position.y + fallFromHoop.Value;
        return Do("hit " + hoop + "(Clone)/UpCollider; hit " + hoop + "(Clone)/DownCollider; frames 1");
    }

    /// <summary>
    /// The combo label holds text that has gone through ArabicFixer.Fix, so the expected message is
    /// passed through Fix before comparing.
    /// </summary>
    static void AssertCombo(string score, string combo, string message)
    {
        var game = GameManager.Instance;
        Assert.Equal(score, game.Score.text);
        Assert.Equal(combo, game.ComboMessage.ComboAmount.text);
        Assert.Equal(ArabicFixer.Fix(message), game.ComboMessage.ComboType.text);
    }

    [Fact]
    public void Combos_CleanBackboardLongFallElseReset_EachBasketAddsTheCombo()
    {
        // Each basket adds its combo count to the score: 1, then 1+2 = 3, then 3+3 = 6, then 6+4 =
        // 10.
        var game = StartRound();
        Basket("HoopRight");
        AssertCombo("1", "1", "پرتاب تمیز");
        // A backboard hit before the basket gives the second message and keeps the combo growing.
        Do("frames 70; hit HoopLeft(Clone)/Back");
        Basket("HoopLeft");
        AssertCombo("3", "2", "پرتاب به تخته");
        // A ring hit followed by leaving the hoop still scores with the same message as the first
        // basket.
        Do("frames 70; hit HoopRight(Clone)/RingFront; hit HoopRight(Clone) exit");
        Basket("HoopRight");
        AssertCombo("6", "3", "پرتاب تمیز");
        Do("frames 70; hit HoopLeft(Clone)/RingFront");
        // A ring hit still counts when the ball falls from 5 units above the hoop, which gives the
        // long-fall message.
        Basket("HoopLeft", 5f);
        AssertCombo("10", "4", "پرتاب از ارتفاع");
        Assert.False(game.CurrBasketBall.FireBallParticleGO.activeSelf);
        Do("frames 70");
        // The fifth basket in a row adds 5 (10 + 5 = 15) and lights the fire particles that the
        // fourth basket did not.
        Basket("HoopRight");
        Assert.True(game.CurrBasketBall.FireBallParticleGO.activeSelf);
        Do("frames 70; hit HoopLeft(Clone)/RingBack");
        // A ring hit with a fall of 0 resets the combo, so this basket adds only 1 (15 + 1 = 16),
        // puts out the fire and plays the cheer sound.
        string output = Basket("HoopLeft", 0f);
        Assert.Equal("16", game.Score.text);
        Assert.False(game.CurrBasketBall.FireBallParticleGO.activeSelf);
        Assert.NotEmpty(game.CheeringPeoples);
        Assert.Contains("sound: cheer", output);
        for (int i = 0; i < 7; i++)
        {
            Do("frames 70");
            Basket(i % 2 == 0 ? "HoopRight" : "HoopLeft");
        }
        // After seven more baskets in a row, the crowd must hold exactly seven cheering people.
        Assert.Equal(7, game.CheeringPeoples.Count);
    }

    [Fact]
    public void Coins_SomeHoopsCarryOneByTheDesignedChance_EachHitAddsGold_PaidOnceAtGameOver()
    {
        var game = StartRound();
        int withCoin = 0, without = 0;
        // Plays up to 60 hoops and stops once at least one hoop with a coin and one without have
        // been seen, so the designed chance is neither 0 nor 1.
        for (int i = 0; i < 60 && (withCoin == 0 || without == 0); i++)
        {
            if (At("Coin(Clone)") == null)
            {
                without++;
            }
            else
            {
                withCoin++;
                Do("hit Coin(Clone)");
                // Each coin hit adds 1 gold to the round's label, or 2 with a special ball, so
                // after three coins the label reads 3 or 6.
                Assert.Equal((withCoin * (PlayerProfile.Instance.SpecialBall() ? 2 : 1)).ToString(), game.GoldAmount.text);
            }
            Basket(i % 2 == 0 ? "HoopRight" : "HoopLeft");
            Do("frames 70");
        }
        Assert.True(withCoin > 0 && without > 0);
        int gold = PlayerProfile.Instance.Gold;
        // Game over is clicked twice, yet the profile must gain the round's gold only once.
        Do("click GameManager GameOver; click GameManager GameOver; frames 2");
        Assert.Equal(gold + int.Parse(game.GoldAmount.text), PlayerProfile.Instance.Gold);
    }

    [Fact]
    public void SlowMotion_EndsTheRound_UnlessABasketIsScoredInIt()
    {
        var game = StartRound();
        Basket("HoopRight");
        // With no basket for 310 frames, the round enters its ending phase at half time scale.
        Do("frames 310");
        Assert.True(game.gameOvering);
        Assert.Equal(0.5f, Time.timeScale);
        // A basket scored during the slow phase gets its own combo message, cancels the ending and
        // sets the time scale to 1.5.
        Basket("HoopLeft");
        AssertCombo("3", "2", "تو وقت اضافه");
        Assert.False(game.gameOvering);
        Assert.Equal(1.5f, Time.timeScale);
        Do("frames 310");
        Assert.True(game.gameOvering);
        // A second idle stretch starts the slow phase again, and 620 more frames end the round.
        Assert.Contains("GameOver", Do("frames 620"));
        Assert.True(game.gameOver);
    }

    [Fact]
    public void PhoneEntry_EachFaultQueuesItsMessage_AndQuittingAsksFirst()
    {
        Load("Intro");
        // Sends three faulty numbers before any message is dismissed: 13 digits, 4 digits, and 11
        // digits starting with 1, then asks to quit. The message box must show their messages in
        // order, one per OK click.
        Do("type Phone 0912345678901; click GetPhone OKButton_Click; type Phone 0912; click GetPhone OKButton_Click; " +
            "type Phone 19123456789; click GetPhone OKButton_Click; click GetPhone GetQuitConfirm");
        var box = Find<MessageBox>();
        foreach (var message in new[] { "The number is 2 digits too long.", "The number is 7 digits too short.", "The number must start with 09." })
        {
            Assert.Equal(message, box.messageText.text);
            Do("click MessageBox OKButton_Click");
        }
        Assert.Equal("Quit the game?", box.messageText.text);
        Assert.True(box.questionLayout.activeSelf);
        Do("click MessageBox NoButton_Click");
        // No keeps the game running. Yes sets the engine's quit request, which is cleared
        // afterwards because the game is shared with other tests.
        Assert.False(Engine.QuitRequested);
        Do("click GetPhone GetQuitConfirm; click MessageBox YesButton_Click");
        Assert.True(Engine.QuitRequested);
        Engine.QuitRequested = false;
        // A valid 11-digit number starting with 09 leads to the MainMenu scene.
        Assert.Contains("scene: MainMenu", Do("type Phone 09123456789; click GetPhone OKButton_Click; frames 2"));
    }

    [Fact]
    public void VoiceChannel_RefusesASecondClipUnlessOverridden()
    {
        Load("MainMenu");
        // The 120 frames let the menu's own startup sounds finish, so the voice channel is free.
        Do("frames 120");
        var audio = AudioManager.Instance;
        var clip = new AudioClip { name = "voice", length = 0.5f };
        Assert.True(audio.PlayAudioClip(clip));
        // While the half-second clip plays, a second request is refused unless the override
        // argument is true.
        Assert.False(audio.PlayAudioClip(clip));
        Assert.True(audio.PlayAudioClip(clip, true));
        Do("frames 40");
        // Forty frames are enough in the harness for the clip to end, after which the channel
        // accepts again.
        Assert.True(audio.PlayAudioClip(clip));
    }

    [Fact]
    public void Profile_BuyingAndSelectingRules()
    {
        // The fresh profile has 100 gold and owns only ball 0 and court 0.
        var profile = new PlayerProfile { Gold = 100, Balls = new bool[30], Courts = new bool[10] };
        profile.Balls[0] = profile.Courts[0] = true;
        Assert.False(profile.UpdateSelectedBall(3));
        Assert.False(profile.BuyBall(3, false));
        // Ball 1 costs 50 gold (100 - 50 = 50). Buying it again fails, and ball 3 is refused
        // unpaid.
        Assert.True(profile.BuyBall(1, false));
        Assert.Equal(50, profile.Gold);
        Assert.False(profile.BuyBall(1, false));
        Assert.False(profile.UpdateSelectedCourt(2));
        // With true, ball 3 is bought without spending gold, and owning it lets court 2 be
        // selected.
        Assert.True(profile.BuyBall(3, true));
        Assert.Equal(50, profile.Gold);
        Assert.True(profile.UpdateSelectedBall(3));
        Assert.True(profile.UpdateSelectedCourt(2));
        Assert.Equal(2, profile.ActiveCourt);
        Assert.False(profile.UpdateSelectedCourt(1));
        profile.Gold = 250;
        // Court 1 costs 200 gold (250 - 200 = 50) and can be selected only after it is bought.
        profile.BuyCourt(1, false);
        Assert.Equal(50, profile.Gold);
        Assert.True(profile.UpdateSelectedCourt(1));
    }

    [Fact]
    public void Profile_BetterScoresBecomeTheBestAndWaitToBeSubmitted()
    {
        var profile = new PlayerProfile();
        // A first result becomes the best score and is marked as not yet submitted.
        profile.EndGameScore(5);
        profile.EndGameTimeScore(4);
        Assert.Equal(5, profile.HighScore);
        Assert.False(profile.LastScoreSubmited || profile.LastTimeScoreSubmited);
        profile.HighScoreSubmited();
        profile.TimeHighScoreSubmited();
        // Lower scores later change neither the bests nor the submitted flags.
        profile.EndGameScore(3);
        profile.EndGameTimeScore(2);
        Assert.Equal(5, profile.HighScore);
        Assert.Equal(4, profile.TimeHighScore);
        Assert.True(profile.LastScoreSubmited && profile.LastTimeScoreSubmited);
    }
}
