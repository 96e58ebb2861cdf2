// Stand-in for the Backtory game backend SDK (users, game events, leaderboards), kept in memory
// for the run. Results are computed from what was sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Backtory.Core.Public;

namespace Backtory.Core
{
    /// <summary>Host side: the backend's state, and the panel setting that links an event to a leaderboard.</summary>
    public static class BacktoryServer
    {
        internal static Dictionary<string, BacktoryUser> Users = new Dictionary<string, BacktoryUser>();
        internal static Dictionary<string, string> EventBoards = new Dictionary<string, string>();
        /// <summary>Best score of each user (by username) on each leaderboard, in the order first reached.</summary>
        internal static Dictionary<string, Dictionary<string, int>> Boards = new Dictionary<string, Dictionary<string, int>>();

        public static void LinkEvent(string eventName, string leaderboardId)
        {
            EventBoards[eventName] = leaderboardId;
        }

        internal static BacktoryResponse<T> Answer<T>(int code, string message, T body = default(T))
        {
            return new BacktoryResponse<T> { Code = code, Message = message, Body = body };
        }
    }
}

namespace Backtory.Core.Public
{
    public class BacktoryResponse<T>
    {
        public int Code;
        public string Message;
        public T Body;

        public bool Successful
        {
            get { return Code >= 200 && Code < 300; }
        }
    }

    public class BacktoryUser
    {
        public string FirstName, Username, Password;

        public static BacktoryUser CurrentUser { get; private set; }

        /// <summary>
        /// Like every InBackground method in this stub, this runs its callback before it returns,
        /// on the caller's thread; the Backtory SDK answers only after its network request
        /// completes, so code that depends on callback order can behave differently.
        /// </summary>
        public static void LoginInBackground(string username, string password, Action<BacktoryResponse<BacktoryUser>> callback)
        {
            BacktoryUser user;
            if (!Core.BacktoryServer.Users.TryGetValue(username ?? string.Empty, out user) || user.Password != password)
            {
                callback(Core.BacktoryServer.Answer<BacktoryUser>(401, "Unauthorized"));
                return;
            }
            CurrentUser = user;
            callback(Core.BacktoryServer.Answer(200, "OK", user));
        }

        public void RegisterInBackground(Action<BacktoryResponse<BacktoryUser>> callback)
        {
            if (string.IsNullOrEmpty(FirstName) || string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password))
            {
                callback(Core.BacktoryServer.Answer<BacktoryUser>(400, "Bad Request"));
            }
            else if (Core.BacktoryServer.Users.ContainsKey(Username))
            {
                callback(Core.BacktoryServer.Answer<BacktoryUser>(409, "Conflict"));
            }
            else
            {
                var user = new BacktoryUser { FirstName = FirstName, Username = Username, Password = Password };
                Core.BacktoryServer.Users[Username] = user;
                // The new user is signed in, as its caller takes it to be connected at once.
                CurrentUser = user;
                callback(Core.BacktoryServer.Answer(201, "Created", user));
            }
        }
    }

    public class BacktoryGameEvent
    {
        public string Name;
        public List<FieldValue> FieldsAndValues;

        public class FieldValue
        {
            public string FieldName;
            public int Value;

            public FieldValue(string fieldName, int value)
            {
                FieldName = fieldName;
                Value = value;
            }
        }

        public void SendInBackground(Action<BacktoryResponse<object>> callback)
        {
            var user = BacktoryUser.CurrentUser;
            if (user == null)
            {
                callback(Core.BacktoryServer.Answer<object>(401, "Unauthorized"));
                return;
            }
            string board;
            var score = FieldsAndValues == null ? null : FieldsAndValues.FirstOrDefault(f => f.FieldName == "Score");
            if (score != null && Core.BacktoryServer.EventBoards.TryGetValue(Name ?? string.Empty, out board))
            {
                if (!Core.BacktoryServer.Boards.ContainsKey(board)) Core.BacktoryServer.Boards[board] = new Dictionary<string, int>();
                var best = Core.BacktoryServer.Boards[board];
                if (!best.ContainsKey(user.Username) || best[user.Username] < score.Value) best[user.Username] = score.Value;
            }
            callback(Core.BacktoryServer.Answer<object>(200, "OK"));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class LeaderboardIdAttribute : Attribute { }

    public class LeaderboardRank
    {
        public int Rank;
        public List<int> Scores;
    }

    public class UserBriefProfile
    {
        public string FirstName;
    }

    public class UserProfile
    {
        public List<int> Scores;
        public UserBriefProfile UserBriefProfile;
    }

    public class LeaderboardResponse
    {
        public List<UserProfile> UsersProfile;
    }

    /// <summary>A leaderboard is named by the static [LeaderboardId] field of the subclass.</summary>
    public class BacktoryLeaderBoard
    {
        List<KeyValuePair<string, int>> Ranked()
        {
            var field = GetType().GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .First(f => f.IsDefined(typeof(LeaderboardIdAttribute)));
            Dictionary<string, int> best;
            Core.BacktoryServer.Boards.TryGetValue((string)field.GetValue(null), out best);
            return (best ?? new Dictionary<string, int>()).OrderByDescending(p => p.Value).ToList();
        }

        public void GetPlayerRankInBackground(Action<BacktoryResponse<LeaderboardRank>> callback)
        {
            var user = BacktoryUser.CurrentUser;
            var ranked = Ranked();
            int index = user == null ? -1 : ranked.FindIndex(p => p.Key == user.Username);
            if (index < 0)
            {
                callback(Core.BacktoryServer.Answer<LeaderboardRank>(user == null ? 401 : 404, user == null ? "Unauthorized" : "Not Found"));
                return;
            }
            var rank = new LeaderboardRank { Rank = index + 1, Scores = new List<int> { ranked[index].Value } };
            callback(Core.BacktoryServer.Answer(200, "OK", rank));
        }

        public void GetTopPlayersInBackground(int count, Action<BacktoryResponse<LeaderboardResponse>> callback)
        {
            var top = Ranked().Take(count).Select(p => new UserProfile
            {
                Scores = new List<int> { p.Value },
                UserBriefProfile = new UserBriefProfile { FirstName = Core.BacktoryServer.Users[p.Key].FirstName }
            });
            callback(Core.BacktoryServer.Answer(200, "OK", new LeaderboardResponse { UsersProfile = top.ToList() }));
        }
    }
}
