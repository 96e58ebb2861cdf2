/*
 * Keeps the game's subscription state and daily rewards in a singleton that survives scene loads.
 * Flags, token, phone number and the last reward day live in obscured prefs, and the setters of
 * the registration flags broadcast OnUserStateChanged through the live instance. Store
 * registration saves the token and phone, marks the user registered and asks WorldTime for the
 * date so that day rewards go out through OnReward. Cancellation and status checks build URLs from
 * the configured base url and read the text reply with string searches. The static wrappers
 * forward to _instance, so Awake must have run before they are called.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace VelmeRel
{
    public class Alraren : MonoBehaviour
    {

        /// <summary>
        /// Assigned in Awake; the static wrappers and the registration flag setters dereference it.
        /// </summary>
        private static Alraren _instance;
        public GameObject waitOverlay;
        public Markets Market;

        /// <summary>
        /// Switches the intro rules: when true, DoesNeedToSeeIntro follows the registration flag,
        /// and the intro close button asks to quit instead of closing.
        /// </summary>
        public bool IsFreeFor48Hours;

        /// <summary>
        /// One entry per intro page; IntroWindow indexes it directly and treats the last element as
        /// the final page.
        /// </summary>
        [Multiline]
        public string[] introText;

        public string inviteText;

        /// <summary>
        /// Base address for server calls; GetUrl adds a trailing slash when it is missing.
        /// </summary>
        public string url;

		public CharkhooneIAP iap;

        private System.Action<bool> OnUserStateFetched;

		/// <summary>
		/// Popup text shown after a successful cancellation.
		/// </summary>
		public string unsubMessage;

        public static Alraren Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// DontDestroyOnLoad keeps this object alive across scene loads such as the Intro scene; a
        /// later instance's Awake would replace _instance.
        /// </summary>
        private void Awake()
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }


        public static event Action<int> OnReward;

        public static event Action<bool> OnUserStateChanged;

        public static event Action<Messages> OnMessage;

        public static event Action OnSubscribtionRequest;
        
        public static event Action OnIntroDone;

        public static string PhoneNumber
        {
			get
			{
                return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("AlrarenPhoneNumber");
			}

			set
			{
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("AlrarenPhoneNumber", value);
			}
        }

        /// <summary>
        /// Key existence check, separate from whatever PhoneNumber returns for a missing key.
        /// </summary>
        public static bool HasPhoneNumber
        {
            get
            {
                return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("AlrarenPhoneNumber");
            }
        }

        public static bool IsRegisteredViaStore
        {
            get
            {
                return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("AlrarenRegisteredViaStore") == 1;
            }

            private set
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("AlrarenRegisteredViaStore", value ? 1 : 0);
                _instance.UserStateChanged();
            }
        }

        public static bool IsRegisteredInServer
        {
            get
            {
                return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("AlrarenRegisteredInServer") == 1;
            }

            // Every assignment raises OnUserStateChanged through _instance, even when the value is
            // unchanged.
            set
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("AlrarenRegisteredInServer", value ? 1 : 0);
                _instance.UserStateChanged();
            }
        }

        public static bool HasSeenIntro
        {
            get
            {
                return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HasWatchedIntro") == 1;
            }

            set
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("HasWatchedIntro", value ? 1 : 0);
            }
        }
        

        /// <summary>
        /// Day of the year of the last granted reward; -1 until the first reward is recorded.
        /// </summary>
        private static int LastRewardDay
        {
            get
            {
                return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("AlrarenLastReward", -1);
            }
            set
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("AlrarenLastReward", value);
            }
        }
        
        private static string SubscribtionToken
        {
            get
            {
                return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("AlrarenSubscriptionToken");
            }
            set
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("AlrarenSubscriptionToken", value);
            }
        }


        private static string SubscribtionPhoneNumber
        {
            get
            {
                return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("AlrarenSubscriptionPhoneNumber");
            }
            set
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("AlrarenSubscriptionPhoneNumber", value);
            }
        }

        /// <summary>
        /// Reads only the server flag.
        /// </summary>
        public static bool IsRegistered
        {
            get
            {
                return IsRegisteredInServer;
            }
        }

        public static void RegisteredViaStore(string token, string phoneNumber="")
        {
            _instance._RegisteredViaStore(token,phoneNumber);
        }

        /// <summary>
        /// The flag is set first, so OnUserStateChanged listeners and the refreshed subscription
        /// button see the registered state. The reward check then runs asynchronously through
        /// WorldTime.
        /// </summary>
        private void _RegisteredViaStore(string token, string phoneNumber="")
        {
            IsRegisteredInServer = true;
            SubscribtionToken = token;
            SubscribtionPhoneNumber = phoneNumber;
            GiveRewardConsideringTime();
            MainMenu.Instance.SetSubButton();
        }

        void UserStateChanged()
        {
            if (OnUserStateChanged != null)
                OnUserStateChanged(IsRegistered);
        }

        /// <summary>
        /// Only stores the callback, replacing any earlier one.
        /// </summary>
        public static void GetUserState(Action<bool> OnUserStateFetched)
        {
            _instance.OnUserStateFetched = OnUserStateFetched;
        }

        void _DoneUser(bool isRegistered)
        {
            if (OnUserStateFetched != null)
                OnUserStateFetched(isRegistered);

            Debug.Log("register: " + isRegistered);

            if (isRegistered)
            {
                WorldTime.GetTime(_FetchTime_Done,_FetchTime_OnError);
            }
            else
            {
                waitOverlay.SetActive(false);
                
            }
        }

        public static void GiveRewardConsideringTime()
        {
            _instance._CheckTimeAndGiveReward();
        }

        /// <summary>
        /// Caps the reward at one day through maxReward, and grants a single day when the time
        /// fetch fails.
        /// </summary>
        void _CheckTimeAndGiveReward()
        {
            maxReward = 1;
            WorldTime.GetTime(_FetchTime_Done, _GiveRewardAnyway);
        }

        private void _GiveRewardAnyway(string err)
        {
            GiveReward(1);
        }

        public static void GiveReward()
        {
            _instance.GiveReward(1);
        }

        public static bool DoesNeedToSeeIntro()
        {
            if (_instance.IsFreeFor48Hours)
            {
                return IsRegistered == false;
            }
            else
            {
                return HasSeenIntro == false;
            }
        }

        void GiveReward(int days)
        {
            if (OnReward != null)
                OnReward(1);
        }

        /// <summary>
        /// Cap read by the one-argument _FetchTime_Done: -1 means no cap, and
        /// _CheckTimeAndGiveReward sets it to 1. Nothing in this class resets it.
        /// </summary>
        int maxReward = -1;

        /// <summary>
        /// Matches WorldTime's Action&lt;DateTime&gt; callback and forwards the field cap.
        /// </summary>
        private void _FetchTime_Done(DateTime today)
        {
            _FetchTime_Done(today, maxReward);
        }

        /// <summary>
        /// Days owed are the day-of-year difference from LastRewardDay. Example: last 100 and today
        /// 103 gives 3, cut to 1 when maxReward is 1; the same day gives 0 and nothing is granted.
        /// The first ever reward grants 1. LastRewardDay is saved only when an OnReward listener
        /// exists, so a reward is not marked as given when nobody receives it.
        /// </summary>
        private void _FetchTime_Done(DateTime today,int maxReward=-1)
        {
            int giveDayReward = 0;

            if (LastRewardDay == -1)
            {
                giveDayReward = 1;
            }
            else
            {
                var aday = today.DayOfYear - LastRewardDay;

                if (aday > 0)
                {
                    giveDayReward = aday;
                }
            }

            if (giveDayReward > 0 && OnReward != null)
            {
                LastRewardDay = today.DayOfYear;

                if (maxReward>0)
                    giveDayReward = Mathf.Min(maxReward, giveDayReward);

                OnReward(giveDayReward);
            }

            // The overlay is hidden whether or not a reward was given.
            waitOverlay.SetActive (false);
        }

        private void _FetchTime_OnError(string obj)
        {
            ShowMessage(VelmeRel.Messages.CannotConnectToServerToFetchTime);
            waitOverlay.SetActive(false);
        }

        /// <summary>
        /// A successful subscription saves the store token and phone through subscribedSuccess; a
        /// failure changes nothing here.
        /// </summary>
        public void SubscribeRequest()
        {
            iap.Subscribe(subscribedSuccess);
        }

        private void subscribedSuccess(bool isSuccessful, string itemID, string token, string phoneNumber)
        {
            if (isSuccessful)
                _RegisteredViaStore(token, phoneNumber);
        }

        public static void CancelSubscribtion(Action done, Action<string> error)
        {
            _instance._CancelSubscribtion(done, error);
        }

        /// <summary>
        /// Builds a cancel request for the stored subscription token under the subscription item's
        /// id, then runs it as a coroutine.
        /// </summary>
        void _CancelSubscribtion(Action done, Action<string> error)
        {
			var urlToSend = GetUrl()+ "com.sytavel.basketball/purchases/subscriptions/" + iap.dailySubscriptionItem + "/tokens/" + SubscribtionToken + ":cancel?access_token=YOUR_ACCESS_TOKEN";
            Debug.Log("phone"+SubscribtionPhoneNumber);

			StartCoroutine(_CancelSubscribtion(urlToSend,done, error));
        }

		/// <summary>
		/// A transport error goes to error. Otherwise a reply containing "404" anywhere counts as a
		/// failure, and any other reply counts as success: the server flag is cleared, the menu
		/// refreshed and unsubMessage shown. The overlay is hidden on all of these paths.
		/// </summary>
		IEnumerator _CancelSubscribtion(string url, System.Action done, System.Action<string> error)
		{
			var www = new WWW(url);
			yield return www;

			if (string.IsNullOrEmpty(www.error) == false)
			{
				if (error != null)
					error(www.error);
			}
			else
			{
				var code = www.text.ToLower();
				if (code.IndexOf("404") == -1) // success
				{
					IsRegisteredInServer = false;
					MainMenu.Instance.SetSubButton();
                    BasePopup.OpenPopup(null, unsubMessage, null, null, false, true);
                    if (done != null)
						done();
				}
				else
				{
					if (error != null)
						error(www.text);
				}
			}

			waitOverlay.SetActive (false);
		}

        /// <summary>
        /// When IsRegistered is true but the stored token or PhoneNumber is null, the subscription
        /// purchase is launched again, and a success saves the new token and phone.
        /// </summary>
        public void Start()
        {
            if (IsRegistered)
            {
                if (SubscribtionToken == null || PhoneNumber == null)
                {
                    iap.Subscribe(subscribedSuccess);
                }
            }
        }


        /// <summary>
        /// Answers at once from the store flag when it is set; otherwise it asks the server.
        /// </summary>
        public void IsUserRegistered(Action<bool> OnDone)
        {
            if (IsRegisteredViaStore)
            {
                if (OnDone != null)
                    OnDone(true);
            }
            else
            {
				StartCoroutine(_IsUserRegistered(OnDone));
            }
        }

		/// <summary>
		/// Without a stored subscription phone, the first character of PhoneNumber is replaced by
		/// 98, so 09 followed by nine digits becomes 989 followed by the same nine digits. The
		/// reply is searched for "subscribed" and then for the next two quote characters, and the
		/// four characters after the second quote decide the result. For example
		/// {"subscribed":"true"} yields true, while {"subscribed":true} has no second quote and
		/// yields false.
		/// </summary>
		IEnumerator _IsUserRegistered(Action<bool> OnDone)
		{
            string phone = string.Empty;
            if (string.IsNullOrEmpty(SubscribtionPhoneNumber))
            {
                phone = "98" + PhoneNumber.Substring(1);
            }
            else
            {
                phone = SubscribtionPhoneNumber;
            }
			string url = (GetUrl() + "irancell.php?action=status"+
				"&token="+SubscribtionToken+
				"&phone="+phone);

			var www = new WWW(url);

			yield return www;

			var code = www.text.ToLower();

			var index = code.IndexOf("subscribed");
			if (index != -1)
			{
				index = code.IndexOf("\"", index); // first quotation
				if (index == -1) // false is obvious and is considered not registered
				{
					if (OnDone != null)
                		OnDone(false);

					yield break;
				}
				index = code.IndexOf("\"", index+1); // second quotation

				if (index == -1) // false is obvious and is considered not registered
				{
					if (OnDone != null)
                		OnDone(false);

					yield break;
				}

				var substr = code.Substring(index+1, 4);
                bool val = false;
                if (substr == "true")
                {
                    val = true;
                }
				Debug.Log("Result="+substr);
                if (OnDone != null)
                    OnDone(val);
			}
			else if (OnDone != null)
				OnDone(false);
		}



        /// <summary>
        /// Example: a base ending in "api" becomes "api/", and one already ending in "api/" is
        /// returned unchanged.
        /// </summary>
        string GetUrl()
        {
            if (url.EndsWith("/"))
            {
                return url;
            }

            return url + "/";
        }

        /// <summary>
        /// Saves the phone before OnIntroDone fires, so listeners can read PhoneNumber.
        /// </summary>
        public static void PhoneNumberRegistered(string _phoneNumber)
        {
            PhoneNumber = _phoneNumber;

            if (OnIntroDone != null)
                OnIntroDone();
        }

        public static void IntroDone()
        {
            if (OnIntroDone != null)
                OnIntroDone();
        }

        /// <summary>
        /// Unregistered users get the Intro scene loaded; registered users go straight to the
        /// OnIntroDone listeners.
        /// </summary>
        public static void ShowIntro()
        {
            if (!IsRegistered)
            {
                
                SceneManager.LoadScene("Intro");
            }
            else
            {
                Debug.Log("Checking intro");
                if (OnIntroDone != null)
                {
                    Debug.Log("intro done");
                    OnIntroDone();
                }
            }
        }

        public void ShowMessage(Messages messages)
        {
            if (OnMessage != null)
                OnMessage(messages);
        }
        
    }

}
