/*
 * Boots the game from the Init scene. It keeps itself, the instantiated asset and audio managers,
 * the offer popup and the canvas alive across scenes, then initializes the asset manager. It then
 * subscribes to Alraren's events and shows its intro. When the intro finishes, the MainMenu scene
 * loads; rewards add gold, subscription requests start a purchase and messages open popups.
 */
using Backtory.Core;
using VelmeRel;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameInit : MonoBehaviour
{

    public GameObject AssetManagerPrefab;
    public GameObject AudioManagerPrefab;
    public GameObject Canvas;
    public MyAssetManager AssetManager;

	// Use this for initialization
	void Start () {

        DontDestroyOnLoad(this.transform);
        GameObject AssmanagerGO = Instantiate(AssetManagerPrefab, transform);

        GameObject audioManager = Instantiate(AudioManagerPrefab, transform);
        DontDestroyOnLoad(audioManager);

        DontDestroyOnLoad(AssmanagerGO);
        // Requires a MysteryBallsOfferPopup in the scene, since its gameObject is read without a
        // check.
        MysteryBallsOfferPopup offer = GameObject.FindObjectOfType<MysteryBallsOfferPopup>();
        DontDestroyOnLoad(offer.gameObject);
        DontDestroyOnLoad(Canvas);
        
        AssetManager = AssmanagerGO.GetComponent<MyAssetManager>();
        AssetManager.Init();


        Alraren.OnIntroDone += Alraren_OnIntroDone;
        Alraren.OnMessage += Alraren_OnMessage;
        Alraren.OnSubscribtionRequest += Alraren_OnSubscribtionRequest;
        Alraren.OnReward += Alraren_OnReward;
        Alraren.ShowIntro();
	}

    private void Alraren_OnReward(int obj) {
        // Each reward unit is worth 200 gold, so a reward of 3 adds 600, and then the gold display
        // refreshes.
        PlayerProfile.Instance.AddGold(200*obj);
        AddGoldUI.Intsance.UpdateGold(PlayerProfile.Instance.Gold);
    }

    private void Alraren_OnSubscribtionRequest() {
        Alraren.Instance.iap.Buy(7, _Subscribed);
    }

    /// <summary>
    /// Only a successful purchase registers; a failure is ignored.
    /// </summary>
    private void _Subscribed(bool successful, string itemId, string desc, string phone) {
        if (successful) {
            Alraren.RegisteredViaStore(desc, string.Empty);
        }
    }

    [Multiline]
    public string congratsOnSubscribeMessage, cannotConnectToServerMessage;
    private void Alraren_OnMessage(Messages obj) {

        switch (obj) {
            case Messages.CongratsOnSubscribe:
                BasePopup.OpenPopup(string.Empty, congratsOnSubscribeMessage);
                break;
            case Messages.CannotConnectToServerToFetchTime:
                BasePopup.OpenPopup(string.Empty, cannotConnectToServerMessage);
                break;
        }
    }

    private void Alraren_OnIntroDone() {
        SceneManager.LoadScene("MainMenu");
    }
}
