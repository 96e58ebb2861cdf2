/*
 * Drives the leaderboard scene: two views, one for the score board and one for the time board,
 * switched by tabs. Each tab switch shows one view and its tab marker, hides the other, and sends
 * two background requests, one for the player's own rank and one for the top ten. Each reply fills
 * the matching view when it arrives, so the rows appear some time after the switch. Awake opens
 * the score tab first.
 */
using Backtory.Core.Public;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LeaderBoardManager : MonoBehaviour
{
    public LeaderBoardView TimeLeaderBoard;
    public LeaderBoardView ScoreLeaderBoard;
    public GameObject ScoreTabGO;
    public GameObject TimeTabGO;

    // Use this for initialization
    void Awake()
    {
        // Opening the score tab at start both sets the visible view and starts its first load.
        ScoreTab(true);
    }

    public void LoadPlayerScoreRank()
    {
        TopPlayersScoreLeaderBoard scoreLeaderBoard = new TopPlayersScoreLeaderBoard();
        // On success the fixed player row is shown with the current user's first name, the
        // returned rank and the first entry of Scores; on failure the row is hidden, so a player
        // with no rank sees only the top list.
        scoreLeaderBoard.GetPlayerRankInBackground(rankResponse =>
        {
            if (rankResponse.Successful)
            {
                ScoreLeaderBoard.PlayerElement.gameObject.SetActive(true);
                Debug.Log("Got response " + rankResponse.Code + " " + rankResponse.Message);
                ScoreLeaderBoard.PlayerElement.Name.text = BacktoryUser.CurrentUser.FirstName;
                ScoreLeaderBoard.PlayerElement.Rank.text = rankResponse.Body.Rank.ToString();
                // Scores[0] is read without a length check, so the reply must carry at least one
                // score.
                ScoreLeaderBoard.PlayerElement.Score.text = rankResponse.Body.Scores[0].ToString();
            }
            else
            {
                ScoreLeaderBoard.PlayerElement.gameObject.SetActive(false);
                Debug.Log("Error " + rankResponse.Code + " " + rankResponse.Message);
            }
        });
    }

    public void LoadPlayerTimeRank()
    {
        TopPlayersTimeLeaderBoard timeLeaderBoard = new TopPlayersTimeLeaderBoard();
        timeLeaderBoard.GetPlayerRankInBackground(rankResponse =>
        {
            if (rankResponse.Successful)
            {
                TimeLeaderBoard.PlayerElement.gameObject.SetActive(true);
                Debug.Log("Got response " + rankResponse.Code + " " + rankResponse.Message);
                TimeLeaderBoard.PlayerElement.Name.text = BacktoryUser.CurrentUser.FirstName;
                TimeLeaderBoard.PlayerElement.Rank.text = rankResponse.Body.Rank.ToString();
                TimeLeaderBoard.PlayerElement.Score.text = rankResponse.Body.Scores[0].ToString();
            }
            else
            {
                Debug.Log("Error " + rankResponse.Code + " " + rankResponse.Message);
                TimeLeaderBoard.PlayerElement.gameObject.SetActive(false);
            }
        });
    }

    public void LoadTopTenPlayersScoreRank()
    {
        TopPlayersScoreLeaderBoard scoreLeaderBoard = new TopPlayersScoreLeaderBoard();
        scoreLeaderBoard.GetTopPlayersInBackground(10, leaderboardResponse =>
        {
            if (leaderboardResponse.Successful)
            {
                // The old rows are cleared only after a successful reply, so a failed request
                // leaves the previous list on screen.
                ScoreLeaderBoard.Clear();
                // Reads the rows the answer holds, at most the ten asked for.
                for (int i = 0; i < leaderboardResponse.Body.UsersProfile.Count; i++)
                {
                    var userProfile = leaderboardResponse.Body.UsersProfile[i];
                    // Ranks are shown 1-based from the reply order: the first profile gets rank 1,
                    // the tenth rank 10.
                    ScoreLeaderBoard.AddElement(i + 1, userProfile.Scores[0], userProfile.UserBriefProfile.FirstName);
                }
            }
        });
    }

    public void LoadTopTenPlayersTimeRank()
    {
        TopPlayersTimeLeaderBoard timeLeaderBoard = new TopPlayersTimeLeaderBoard();
        timeLeaderBoard.GetTopPlayersInBackground(10, leaderboardResponse =>
        {
            if (leaderboardResponse.Successful)
            {
                TimeLeaderBoard.Clear();
                // Same loop as the score board, filling the time view instead.
                for (int i = 0; i < leaderboardResponse.Body.UsersProfile.Count; i++)
                {
                    var userProfile = leaderboardResponse.Body.UsersProfile[i];
                    TimeLeaderBoard.AddElement(i + 1, userProfile.Scores[0], userProfile.UserBriefProfile.FirstName);
                }
            }
        });
    }

    /// <summary>
    /// ScoreTab(true) shows the score board and hides the time board; each call reloads both score
    /// requests whatever the argument.
    /// </summary>
    public void ScoreTab(bool active)
    {
        ScoreLeaderBoard.gameObject.SetActive(active);
        ScoreTabGO.SetActive(active);
        TimeTabGO.SetActive(!active);
        TimeLeaderBoard.gameObject.SetActive(!active);
        LoadPlayerScoreRank();
        LoadTopTenPlayersScoreRank();
    }

    /// <summary>
    /// Mirror of ScoreTab for the time board; it also sends both time requests on every call.
    /// </summary>
    public void TimeTab(bool active)
    {
        ScoreLeaderBoard.gameObject.SetActive(!active);
        TimeLeaderBoard.gameObject.SetActive(active);
        ScoreTabGO.SetActive(!active);
        TimeTabGO.SetActive(active);
        LoadTopTenPlayersTimeRank();
        LoadPlayerTimeRank();
    }

    public void ToMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }


    private JsonSerializerSettings JsonnetSetting()
    {
        var settings = new JsonSerializerSettings
        {
            MissingMemberHandling = MissingMemberHandling.Ignore,

            NullValueHandling = NullValueHandling.Ignore,
            DefaultValueHandling = DefaultValueHandling.Include,

            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };
        return settings;
    }



    /// <summary>
    /// The two nested boards differ only in the value of their attribute-marked id field, which is
    /// all that tells the score requests from the time requests above.
    /// </summary>
    public class TopPlayersScoreLeaderBoard : BacktoryLeaderBoard
    {
        [LeaderboardIdAttribute] public static string id = "SCORE_LEADERBOARD_ID";
    }

    public class TopPlayersTimeLeaderBoard : BacktoryLeaderBoard
    {
        [LeaderboardIdAttribute] public static string id = "TIME_LEADERBOARD_ID";
    }
}
