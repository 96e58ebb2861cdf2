/*
 * Checks each feature by starting the player as its own process with Harness.Run and reading what
 * it prints: scene changes, played sounds, network status lines and the object trees dumped by
 * "show". After cuts the output down to the text following a given command. Tests that pass a
 * folder from NewFolder keep the saved settings there, read the stored profile back with Profile,
 * and in two tests run the player a second time on the same folder. ToMenu, FirstRound,
 * RightBasket and LeftBasket are shared script pieces joined onto each test's own commands.
 */
using System.IO;
using ArabicSupport;
using Newtonsoft.Json.Linq;
using Xunit;
using static Harness;

/// <summary>
/// One test a job, each through the player as its own process with a fresh profile.
/// </summary>
public class JobTests
{
    /// <summary>
    /// prefs.json stores a Strings map whose PlayerProfile entry is itself a JSON string, so the
    /// profile is parsed a second time.
    /// </summary>
    static JObject Profile(string folder)
    {
        var prefs = JObject.Parse(File.ReadAllText(Path.Combine(folder, "prefs.json")));
        return JObject.Parse((string)prefs["Strings"]["PlayerProfile"]);
    }

    [Fact]
    public void StartUp_KeepsTheManagersAndShowsTheIntro()
    {
        string output = Run("frames 2; show");
        // Init must load before Intro, the two manager clones must be listed, and the intro window
        // must be shown without any menu appearing.
        Assert.True(output.IndexOf("scene: Init") < output.IndexOf("scene: Intro"));
        Assert.Contains("  AssetManager(Clone)", output);
        Assert.Contains("  AudioManager(Clone)", output);
        Assert.Contains("IntroWindow", After(output, "show"));
        Assert.DoesNotContain("MainMenu", output);
    }

    [Fact]
    public void Intro_PagesThenPhoneEntryThenMainMenu()
    {
        // Pages through the intro twice, enters a number containing a letter, dismisses the
        // message, then enters a valid number.
        string output = Run("frames 2; click IntroWindow NextPage_Click; click IntroWindow NextPage_Click; show IntroRoot; " +
            "type Phone 0912345678x; click GetPhone OKButton_Click; show MessageBox; click MessageBox OKButton_Click; " +
            "type Phone 09123456789; click GetPhone OKButton_Click; frames 2");
        string pages = After(output, "show IntroRoot");
        Assert.Contains("Page text=\"Subscribe for a daily gift of gold.\"", pages);
        Assert.Contains("LastPage", pages);
        // After two page turns only the last page remains.
        Assert.DoesNotContain("OtherPages", pages);
        Assert.Contains("Message text=\"Use digits only.\"", After(output, "show MessageBox"));
        Assert.Contains("scene: MainMenu", After(output, "frames 2"));
    }

    [Fact]
    public void MainMenu_ButtonsGiftModeAndWaysOut()
    {
        string folder = NewFolder();
        // Ends with a dump of the main menu after switching the game mode, and the menu asserts
        // read that last dump.
        string output = Run(ToMenu + "show MainMenu; click MainMenu ToLeaderboard; show Canvas/BasePopup; click BasePopup Yes; " +
            "click MainMenu GetFreeGift; click MainMenu GetFreeGift; frames 1; show MainMenu/FreeGift; click MainMenu ToggleGameMode false; show MainMenu; " +
            "click MainMenu ToBallShop; frames 2; show BallShop", folder);
        string menu = After(output, "show MainMenu");
        Assert.Contains("Subscribe", menu);
        Assert.DoesNotContain("Unsubscribe", menu);
        Assert.Contains("TimeMode", menu);
        Assert.DoesNotContain("ScoreMode", menu);
        // With no server, the leaderboard shows the connection popup and never changes scene.
        Assert.Contains(ArabicFixer.Fix("مشکل در اتصال"), After(output, "show Canvas/BasePopup"));
        Assert.DoesNotContain("scene: LeaderBoard", output);
        Assert.Contains("GiftTime", After(output, "show MainMenu/FreeGift"));
        var profile = Profile(folder);
        // The saved gold must equal 100 plus the saved LastGift value.
        Assert.Equal(100 + (int)profile["LastGift"], (int)profile["Gold"]);
        Assert.Contains("ballsView 0", After(output, "show BallShop"));
    }

    [Fact]
    public void ScoreRound_TutorialBasketsCombosAndGameOver()
    {
        string output = Run(ToMenu + "click MainMenu ToPlay; frames 2; show Hud; click GameManager StartGame; frames 70; tap; " + RightBasket +
            "frames 80; tap; " + LeftBasket + "frames 1; show Hud; frames 1000");
        // Passing true reads the first Hud dump, taken before play, which still shows the
        // tutorial. Without it, the later dump after two baskets is read, showing score 1+2 = 3
        // and combo 2.
        Assert.Contains("Tutorial", After(output, "show Hud", true));
        Assert.Contains("sound: tap", output);
        string hud = After(output, "show Hud");
        Assert.Contains("Score text=\"3\"", hud);
        Assert.Contains("Amount text=\"2\"", hud);
        Assert.Contains("GameOver", After(output, "frames 1000"));
    }

    [Fact]
    public void TimedRound_OneTimerForTheRoundAndTheTimedBest()
    {
        string folder = NewFolder();
        string output = Run(ToMenu + "click MainMenu ToggleGameMode false; " + FirstRound + RightBasket + "frames 80; " + LeftBasket +
            "frames 1; show Hud/TimeBar; click GameManager LoadMainMenu; frames 2; show MainMenu", folder);
        // In time mode, the bar is at 0.98 after two baskets, and leaving to the menu keeps time
        // mode selected.
        Assert.Contains("TimeBar fill=0.98", After(output, "show Hud/TimeBar"));
        Assert.DoesNotContain("ScoreMode", After(output, "show MainMenu"));
        // A score of 3 is saved only as the timed best, and the score-mode best stays 0.
        Assert.Equal(3, (int)Profile(folder)["TimeHighScore"]);
        Assert.Equal(0, (int)Profile(folder)["HighScore"]);
    }

    [Fact]
    public void PauseMenu_SoundToggleRemoveAdsFailureAndExit()
    {
        string folder = NewFolder();
        string output = Run(ToMenu + FirstRound + RightBasket + "click GameManager Pause; click PauseMenu/Sound ToggleSound; show PauseMenu; " +
            "click PauseMenu RemovedAdds; show Canvas/BasePopup; click BasePopup Yes; click PauseMenu Resume; " +
            "click GameManager ToMainMenu; click BasePopup No; frames 30; show Hud/TimeBar; show PauseMenu/Sound; " +
            "click GameManager ToMainMenu; click BasePopup Yes; frames 2", folder);
        string pause = After(output, "show PauseMenu");
        Assert.Contains("Sound on=False", pause);
        Assert.Contains("SoundOff", pause);
        // Declining to leave and stepping 30 frames must show the bar at 0.90, below the 0.98 of
        // the timed round test.
        Assert.Contains("TimeBar fill=0.90", After(output, "show Hud/TimeBar"));
        Assert.DoesNotContain("on=", After(output, "show PauseMenu/Sound"));
        Assert.Contains("ﺪﺷ ﻭﺮﺑ ﻭﺭ ﻞﻜﺸﻣ ﺎﺑ ﺎﻤﺷ ﺪﯾﺮﺧ", After(output, "show Canvas/BasePopup"));
        Assert.Contains("scene: MainMenu", After(output, "frames 2"));
        // The muted sound setting is saved, while the unpaid ad removal stays off.
        Assert.False((bool)Profile(folder)["SoundOn"]);
        Assert.False((bool)Profile(folder)["AdsRemoved"]);
    }

    [Fact]
    public void EndScreen_SubmitsTheBestAndRestarts()
    {
        string folder = NewFolder();
        // Registers a name, plays a round, clicks game over twice, then restarts from the end
        // screen.
        string output = Run(ToMenu + "click RegisterPopup SetActive true; type RegisterPopup/Name Sara; click RegisterPopup Register; " + FirstRound +
            RightBasket + "click GameManager GameOver; click GameManager GameOver; frames 2; show EndGameScreen; " +
            "click EndGameScreen Restart; frames 2; show Hud", folder);
        Assert.Contains("FreeGift", After(output, "show EndGameScreen"));
        // A 200 OK line must appear, and the saved profile must mark the last score as submitted.
        Assert.Contains("200 OK", output);
        Assert.True((bool)Profile(folder)["LastScoreSubmited"]);
        // The restarted round starts again from a score of 0.
        Assert.Contains("Score text=\"0\"", After(output, "show Hud"));
    }

    [Fact]
    public void Shop_BallsCourtsAndCoinPacks()
    {
        string folder = NewFolder();
        // Buys ball 1, confirms ball 3, tries an unpaid coin pack, and then clicks courts 1 and 2.
        // The dumps after each step capture the popup text.
        string output = Run(ToMenu + "click MainMenu ToBallShop; frames 2; click ballsView 1 Button; show BallShop/Balls/ballsView 1; show Canvas/GoldUI; " +
            "click ballsView 3 Button; click BasePopup Yes; show CoinShop; click ShopManager BuyGoldPack 0; show Canvas/BasePopup/Popup/Message; " +
            "click ShopManager ChangeTab 0; click courtsView 1 Button; show Canvas/BasePopup/Popup; click courtsView 2 Button; show Canvas/BasePopup", folder);
        Assert.Contains("Check", After(output, "show BallShop/Balls/ballsView 1"));
        Assert.Contains("Gold text=\"50\"", After(output, "show Canvas/GoldUI"));
        Assert.Contains("Coins", After(output, "show CoinShop"));
        Assert.Contains("ﺩﻮﺑ ﻖﻓﻮﻣﺎﻧ ﺎﻤﺷ ﺪﯾﺮﺧ", After(output, "show Canvas/BasePopup/Popup/Message"));
        Assert.Contains("ﺪﯾﺭﺍﺪﻧ ﯽﻓﺎﻛ ﻪﻜﺳ ﻦﯿﻣﺯ", After(output, "show Canvas/BasePopup/Popup"));
        Assert.Contains("ﺪﯾﺭﺍﺩ ﺯﺎﯿﻧ ﭖﻮﺗ3", After(output, "show Canvas/BasePopup"));
        var profile = Profile(folder);
        // Only ball 1 is paid for (100 - 50 = 50) and selected. Ball 3 stays unowned.
        Assert.Equal(50, (int)profile["Gold"]);
        Assert.Equal(1, (int)profile["ActiveBall"]);
        Assert.False((bool)profile["Balls"][3]);
    }

    [Fact]
    public void LeaderBoard_TopPlayersAndOwnRowHiddenWithoutATimedScore()
    {
        string output = Run(ToMenu + "click RegisterPopup SetActive true; type RegisterPopup/Name Sara; click RegisterPopup Register; " + FirstRound +
            RightBasket + "click GameManager GameOver; frames 1; click EndGameScreen ToLeaderboard; frames 2; show ScoreBoard; " +
            "click LeaderBoardManager TimeTab true; show TimeBoard");
        string score = After(output, "show ScoreBoard");
        Assert.Contains("Row(Clone)", score);
        Assert.Contains("Name text=\"Sara\"", score);
        Assert.Contains("PlayerRow", score);
        // The player's own row shows on the score board but not on the time board, since no timed
        // score exists.
        Assert.DoesNotContain("PlayerRow", After(output, "show TimeBoard"));
    }

    [Fact]
    public void Register_NameSavedNameTakenAndError()
    {
        string folder = NewFolder();
        string output = Run(ToMenu + "click RegisterPopup SetActive true; type RegisterPopup/Name; click RegisterPopup Register; show RegisterPopup/Message; " +
            "type RegisterPopup/Name Sara; click RegisterPopup Register; show RegisterPopup/Message; " +
            "click MainMenu ToPlay; frames 2; click GameManager LoadMainMenu; frames 2; " +
            "click RegisterPopup SetActive true; type RegisterPopup/Name Reza; click RegisterPopup Register; show RegisterPopup/Message", folder);
        // With true, the first Message dump is read: the empty-name attempt gives the connection
        // error. The last dump, for the second name, gives the name-taken message.
        Assert.Contains(ArabicFixer.Fix("مشکل در اتصال!"), After(output, "show RegisterPopup/Message", true));
        Assert.Contains(ArabicFixer.Fix("نام کاربری شما با موفقيت ثبت شد!"), output);
        Assert.Contains(ArabicFixer.Fix("نام کاربری شما قبلا استفاده شده است!!"), After(output, "show RegisterPopup/Message"));
        // Only the first registered name is saved in the profile.
        Assert.Equal("Sara", (string)Profile(folder)["Name"]);
    }

    [Fact]
    public void BallPackOffer_UnpaidGivesTheFailurePopup()
    {
        string output = Run(ToMenu + "click MainMenu Offer; show Canvas/MysteryBallsOfferPopup; click MysteryBallsOfferPopup Buy; show Canvas");
        Assert.Contains("Price text=\"" + ArabicFixer.Fix("5000 تومان") + "\"", output);
        Assert.Contains("ﺩﻮﺑ ﻖﻓﻮﻣﺎﻧ ﺎﻤﺷ ﺪﯾﺮﺧ", After(output, "show Canvas"));
        // Without payment, the offer shows the failure popup and slot 0 keeps its locked sprite.
        Assert.Contains("Slot 0 sprite=locked ball", After(output, "show Canvas"));
    }

    [Fact]
    public void Sound_MuteSettingsAppliedAtTheNextStart()
    {
        string folder = NewFolder();
        // The first run mutes both sound and music and saves them to the folder.
        string first = Run(ToMenu + FirstRound + "click GameManager Pause; click PauseMenu/Sound ToggleSound; click PauseMenu/Music ToggleMusic", folder);
        Assert.Contains("sound: music", first);
        // The second run uses the same folder, and its GameInit dump must show all three volumes
        // at 0 from the saved settings.
        string output = Run("frames 2; show GameInit", folder);
        Assert.Contains("Music volume=0", output);
        Assert.Contains("Voice volume=0", output);
        Assert.Contains("Effects volume=0", output);
    }

    [Fact]
    public void Profile_GoldBallsAndGiftLastBetweenRuns()
    {
        string folder = NewFolder();
        Run(ToMenu + "click MainMenu GetFreeGift; click MainMenu ToBallShop; frames 2; click ballsView 1 Button", folder);
        int gold = (int)Profile(folder)["Gold"];
        // A second run on the same folder must show the saved gold, the gift timer and ball 1 as
        // owned.
        string output = Run(ToMenu + "frames 1; show Canvas/GoldUI; show MainMenu/FreeGift; click MainMenu ToBallShop; frames 2; show BallShop/Balls/ballsView 1", folder);
        Assert.Contains("Gold text=\"" + gold + "\"", output);
        Assert.Contains("GiftTime", After(output, "show MainMenu/FreeGift"));
        Assert.Contains("Check", After(output, "show BallShop/Balls/ballsView 1"));
    }
}
