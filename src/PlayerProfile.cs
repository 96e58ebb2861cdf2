using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's saved state, kept as JSON in PlayerPrefs. Instance reads it on first use, or starts a
/// new profile from GameDesign. Every change is saved at once, and the gold counter shows the gold.
/// </summary>
public class PlayerProfile
{
    private const string ProfileKey = "PlayerProfile";

    /// <summary>
    /// Shared password of the leaderboard service; the device ID is the username.
    /// </summary>
    public static string password = "basketball";

    private static PlayerProfile _instance;
    public static PlayerProfile Instance
    {
        get
        {
            if (_instance == null)
            {
                string json = PlayerPrefs.GetString(ProfileKey);
                _instance = string.IsNullOrEmpty(json) ? NewProfile() : JsonConvert.DeserializeObject<PlayerProfile>(json);
            }
            return _instance;
        }
    }

    public int Gold;
    public bool[] Balls;
    public bool[] Courts;
    public int ActiveBall;
    public int ActiveCourt;
    public EGameType GameType;
    public bool Tutorial;
    public int shopEntryTab;
    public string Name;
    public int HighScore;
    public bool LastScoreSubmited = true;
    public int TimeHighScore;
    public bool LastTimeScoreSubmited = true;
    public DateTime giftAvailable;
    /// <summary>
    /// Gold paid by the last gift or video, for the reward screen.
    /// </summary>
    public int LastGift;
    public bool SoundOn = true;
    public bool MusicOn = true;
    public bool AdsRemoved;

    /// <summary>
    /// Logged in to the leaderboard service; for this run only.
    /// </summary>
    [JsonIgnore]
    public bool Connected;

    private static PlayerProfile NewProfile()
    {
        PlayerProfile profile = new PlayerProfile();
        profile.Gold = GameDesign.Instance.GoldStart;
        profile.Balls = new bool[GameDesign.Instance.BallDesigns.Length];
        profile.Courts = new bool[GameDesign.Instance.CourtDesigns.Length];
        profile.Balls[0] = true;
        profile.Courts[0] = true;
        profile.giftAvailable = DateTime.Now;
        return profile;
    }

    public static void SaveProfile()
    {
        PlayerPrefs.SetString(ProfileKey, JsonConvert.SerializeObject(Instance));
        if (AddGoldUI.Intsance)
        {
            AddGoldUI.Intsance.UpdateGold(Instance.Gold);
        }
    }

    public void AddGold(int amount)
    {
        Gold += amount;
        SaveProfile();
    }

    public void UnlockBall(int index)
    {
        Balls[index] = true;
        SaveProfile();
    }

    public int UnlockedBallNum()
    {
        int count = 0;
        for (int i = 0; i < Balls.Length; i++)
        {
            if (Balls[i])
            {
                count++;
            }
        }
        return count;
    }

    public List<int> AllUnOpenedBalls()
    {
        List<int> locked = new List<int>();
        for (int i = 0; i < Balls.Length; i++)
        {
            if (!Balls[i])
            {
                locked.Add(i);
            }
        }
        return locked;
    }

    public bool SpecialBall()
    {
        return ActiveBall == GameDesign.Instance.SpecialBallIndex;
    }

    /// <summary>
    /// False when the ball is owned already or the gold does not cover its cost.
    /// </summary>
    public bool BuyBall(int index, bool free)
    {
        int cost = GameDesign.Instance.BallDesigns[index].GoldCost;
        if (Balls[index] || (!free && Gold < cost))
        {
            return false;
        }
        if (!free)
        {
            Gold -= cost;
        }
        UnlockBall(index);
        return true;
    }

    /// <summary>
    /// A court bought with gold costs its BallCost in gold.
    /// </summary>
    public void BuyCourt(int index, bool free)
    {
        int cost = GameDesign.Instance.CourtDesigns[index].BallCost;
        if (Courts[index] || (!free && Gold < cost))
        {
            return;
        }
        if (!free)
        {
            Gold -= cost;
        }
        Courts[index] = true;
        SaveProfile();
    }

    public bool UpdateSelectedBall(int index)
    {
        if (!Balls[index])
        {
            return false;
        }
        ActiveBall = index;
        SaveProfile();
        return true;
    }

    /// <summary>
    /// A court that is not bought with gold opens once enough balls are owned.
    /// </summary>
    public bool UpdateSelectedCourt(int index)
    {
        CourtDesign design = GameDesign.Instance.CourtDesigns[index];
        if (!Courts[index] && !design.BuyWithGold && UnlockedBallNum() >= design.BallCost)
        {
            Courts[index] = true;
        }
        if (!Courts[index])
        {
            return false;
        }
        ActiveCourt = index;
        SaveProfile();
        return true;
    }

    public void SetGameMode(EGameType gameType)
    {
        GameType = gameType;
        SaveProfile();
    }

    public void SawTutorial()
    {
        Tutorial = true;
        SaveProfile();
    }

    public void SetShopEntryTab(int tab)
    {
        shopEntryTab = tab;
        SaveProfile();
    }

    public void SetName(string name)
    {
        Name = name;
        SaveProfile();
    }

    /// <summary>
    /// A better score becomes the best and waits to be submitted.
    /// </summary>
    public void EndGameScore(int score)
    {
        if (score > HighScore)
        {
            HighScore = score;
            LastScoreSubmited = false;
            SaveProfile();
        }
    }

    public void HighScoreSubmited()
    {
        LastScoreSubmited = true;
        SaveProfile();
    }

    public void EndGameTimeScore(int score)
    {
        if (score > TimeHighScore)
        {
            TimeHighScore = score;
            LastTimeScoreSubmited = false;
            SaveProfile();
        }
    }

    public void TimeHighScoreSubmited()
    {
        LastTimeScoreSubmited = true;
        SaveProfile();
    }

    public bool hasGift()
    {
        return DateTime.Now >= giftAvailable;
    }

    public void UseGift()
    {
        giftAvailable = DateTime.Now.AddHours(GameDesign.Instance.HoursWaitForFreeGift);
        LastGift = UnityEngine.Random.Range(GameDesign.Instance.RandomGoldGiftMIN, GameDesign.Instance.RandomGoldGiftMax + 1);
        AddGold(LastGift);
    }

    public void UseVideoGift()
    {
        LastGift = UnityEngine.Random.Range(GameDesign.Instance.RandomVideoGoldMIN, GameDesign.Instance.RandomVideoGoldMax + 1);
        AddGold(LastGift);
    }

    public void WatchedVideo()
    {
        SaveProfile();
    }

    public void Sound(bool on)
    {
        SoundOn = on;
        SaveProfile();
        AudioManager.Instance.Sound(on);
    }

    public void Music(bool on)
    {
        MusicOn = on;
        SaveProfile();
        AudioManager.Instance.Music(on);
    }

    public bool HasAdds()
    {
        return !AdsRemoved;
    }

    public void RemoveAdds()
    {
        AdsRemoved = true;
        SaveProfile();
    }
}
