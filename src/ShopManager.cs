/*
 * Runs the shop scene. Awake builds one view per court, ball and coin pack in GameDesign, marks
 * the profile's active court and ball, opens the profile's entry tab and scrolls both lists after
 * the frame ends. SelectCourt and SelectBall ask PlayerProfile to switch the active item. If it
 * refuses, they buy the item when gold suffices and retry, or else open a popup. On success they
 * save the profile. Gold pack purchases go through an in-app purchase call, and its callback reads
 * the pack index stored beforehand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour {

    /// <summary>
    /// Shared signature of FocusBall and FocusCourt, so RunWithDelay can defer either one.
    /// </summary>
    public delegate void Func(int index);

    private static ShopManager _instance;
    public ShopBackGroundItemView[] AllShopBackGroundItemViews;
    public ShopBallItemView[] AllShopBallItemViews;
    public CoinPackShopItem[] AllCoinPackItemViews;

    public Transform CourtItemParrent;
    public GameObject CourtItemViewPrefab;
    public Scrollbar CourtScrollbar;

    public Transform BallItemParrent;
    public GameObject BallItemViewPrefab;
    public Scrollbar BallScrollbar;

    public Transform CoinPackParrent;
    public GameObject CoinPackViewPrefab;

    public GameObject SelectButton;
    public Image CourtTabImage;
    public Image BallTabImage;
    public Image CoinTabImage;

    public GameObject CourtShop;

    public GameObject BallSHop;
    public GameObject CoinShop;

    public Image BackImage;
    public int selectedCourt = 0;
    public int selectedBall = 0;

    /// <summary>
    /// Finds the scene's ShopManager on first access and caches it; OnDestroy clears the cache so a
    /// reloaded scene looks it up again.
    /// </summary>
    public static ShopManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ShopManager>();
            }
            return _instance;
        }
    }

    public void OnDestroy()
    {
        _instance = null;
    }

    public GridLayoutGroup BallLayoutGroup;
    public GridLayoutGroup CourtLayoutGroup;
    public GridLayoutGroup CoinLayoutGroup;
    /// <summary>
    /// Cell size at the reference resolution; FixResolution scales each axis by the
    /// screen-to-reference ratio.
    /// </summary>
    public Vector2 DefaultCellSize = new Vector2(400f, 700f);
    Vector2 RefrenceResolution = new Vector2(1080, 1920);

    /// <summary>
    /// Scrollbar mapping used by the Focus methods: index i above zero maps to (i-1)*Unit+Offset,
    /// index 0 to the start.
    /// </summary>
    public float BallScrollbarOffset = 0.04f;
    public float BallScrollbarUnit = 0.13f;
    public float CourtScrollbarOffset = 0.04f;
    public float CourtScrollbarUnit = 0.13f;

    /// <summary>
    /// Example: a 720x1280 screen gives cells of 400*(720/1080)=266.7 by 700*(1280/1920)=466.7; the
    /// division is in float because RefrenceResolution holds floats.
    /// </summary>
    public void FixResolution(GridLayoutGroup gridLayout)
    {
        int screenWidth = Screen.currentResolution.width;
        int screenHeight = Screen.currentResolution.height;

        gridLayout.cellSize = new Vector2(DefaultCellSize.x * (screenWidth / RefrenceResolution.x), DefaultCellSize.y * (screenHeight / RefrenceResolution.y));
    }
    private void Awake()
    {

        // When this flag is set, fixed courts and balls go to the profile through BuyCourt and
        // BuyBall with true, before any views read ownership.
        if (VelmeRel.Alraren.IsRegistered)
        {
            PlayerProfile.Instance.BuyCourt(9, true);
            PlayerProfile.Instance.BuyCourt(4, true);
            PlayerProfile.Instance.BuyBall(17, true);
            PlayerProfile.Instance.BuyBall(23, true);
            PlayerProfile.Instance.BuyBall(26, true);
        }

        // Each Load call instantiates views; the court and ball loads also mark and scroll to the
        // active item.
        LoadCourts();
        LoadBalls();
        LoadCoins();

        BackImage.sprite = MyAssetManager.Instance.BackGrounds[PlayerProfile.Instance.ActiveCourt];

        ChangeTab(PlayerProfile.Instance.shopEntryTab);

        // Scrolling is repeated after WaitForEndOfFrame, so it runs after this frame's layout of
        // the newly instantiated items.
        StartCoroutine(RunWithDelay(FocusBall, PlayerProfile.Instance.ActiveBall));
        StartCoroutine(RunWithDelay(FocusCourt, PlayerProfile.Instance.ActiveCourt));
    }

    public void Init()
    {
    }

    /// <summary>
    /// Example with defaults Unit 0.13 and Offset 0.04: index 3 gives (3-1)*0.13+0.04=0.30, index 1
    /// gives 0.04; this method does no clamping.
    /// </summary>
    public void FocusBall(int index)
    {
        if (index == 0)
        {
            BallScrollbar.value = 0f;
        }
        else
        {
            BallScrollbar.value = (index - 1) * BallScrollbarUnit + BallScrollbarOffset;
        }
    }
    public void FocusCourt(int index)
    {
        if (index == 0)
        {
            CourtScrollbar.value = 0f;
        }
        else
        {
            CourtScrollbar.value = (index - 1) * CourtScrollbarUnit + CourtScrollbarOffset;
        }
    }

    /// <summary>
    /// Waits until the end of the current frame, then invokes func with index.
    /// </summary>
    IEnumerator RunWithDelay(Func func, int index)
    {
        yield return new WaitForEndOfFrame();
        func(index);
    }

    /// <summary>
    /// Sizes the array to CourtDesigns and builds one prefab per design under CourtItemParrent, so
    /// view i always matches design i. It then reapplies the active court through SelectCourt, the
    /// same path as a tap, which also saves the profile.
    /// </summary>
    public void LoadCourts()
    {
        AllShopBackGroundItemViews = new ShopBackGroundItemView[GameDesign.Instance.CourtDesigns.Length];

        selectedCourt = PlayerProfile.Instance.ActiveCourt;

        for (int i = 0; i < GameDesign.Instance.CourtDesigns.Length; i++)
        {
            GameObject courtItemGameObject = Instantiate(CourtItemViewPrefab, CourtItemParrent, false);
            courtItemGameObject.transform.localPosition = Vector3.zero;
            courtItemGameObject.name = "courtsView " + i;
            ShopBackGroundItemView shopBackGroundItemView = courtItemGameObject.GetComponent<ShopBackGroundItemView>();
            shopBackGroundItemView.Init(i);
            AllShopBackGroundItemViews[i] = shopBackGroundItemView;
        }

        // Set Selection
        SelectCourt(selectedCourt);

        FocusCourt(selectedCourt);
    }


    /// <summary>
    /// Builds the balls like LoadCourts, but marks the active ball directly, because SelectBall
    /// returns at once for the already active ball.
    /// </summary>
    public void LoadBalls()
    {
        AllShopBallItemViews = new ShopBallItemView[GameDesign.Instance.BallDesigns.Length];

        selectedBall = PlayerProfile.Instance.ActiveBall;

        for (int i = 0; i < GameDesign.Instance.BallDesigns.Length; i++)
        {
            GameObject ballItemGameObject = Instantiate(BallItemViewPrefab, BallItemParrent, false);
            ballItemGameObject.transform.localPosition = Vector3.zero;
            ballItemGameObject.name = "ballsView " + i;
            ShopBallItemView shopBallItemView = ballItemGameObject.GetComponent<ShopBallItemView>();
            shopBallItemView.Init(i);
            AllShopBallItemViews[i] = shopBallItemView;
        }

        AllShopBallItemViews[selectedBall].Selected();

        FocusBall(selectedBall);
    }

    /// <summary>
    /// Coin pack views need no selection; each gets its index into GameDesign.CoinPacks.
    /// </summary>
    public void LoadCoins()
    {
        AllCoinPackItemViews = new CoinPackShopItem[GameDesign.Instance.CoinPacks.Length];

        for (int i = 0; i < GameDesign.Instance.CoinPacks.Length; i++)
        {
            GameObject coinItemGameObject = Instantiate(CoinPackViewPrefab, CoinPackParrent, false);
            coinItemGameObject.transform.localPosition = Vector3.zero;
            CoinPackShopItem coinPackShopItem = coinItemGameObject.GetComponent<CoinPackShopItem>();
            coinPackShopItem.Init(i);
            AllCoinPackItemViews[i] = coinPackShopItem;
        }
    }

    /// <summary>
    /// For gold courts, a refusal from UpdateSelectedCourt leads to a purchase if Gold reaches the
    /// design's BallCost, followed by a recursive call that switches to the now owned court.
    /// Otherwise a popup opens whose action is ChangeTab. For other courts, a refusal shows the
    /// ball requirement popup. Only a successful switch reaches the view update and save.
    /// </summary>
    public void SelectCourt(int courtNum)
    {
        if (GameDesign.Instance.CourtDesigns[courtNum].BuyWithGold)
        {
            if (!PlayerProfile.Instance.UpdateSelectedCourt(courtNum))
            {
                if (PlayerProfile.Instance.Gold >= GameDesign.Instance.CourtDesigns[courtNum].BallCost)
                {
                    PlayerProfile.Instance.BuyCourt(courtNum, false);

                    SelectCourt(courtNum);
                    return;
                }
                else
                {
                    BasePopup.OpenPopup(ChangeTab, true, false, "سکه کافی", "ﺪﯾﺭﺍﺪﻧ ﯽﻓﺎﻛ ﻪﻜﺳ ﻦﯿﻣﺯ ﻦﯾﺍ ﺪﯾﺮﺧ ىﺍﺮﺑ");
                    return;
                }
            }
        }
        else
        {
            if (!PlayerProfile.Instance.UpdateSelectedCourt(courtNum))
            {
                ShowNotEnoughBallsPopUp(courtNum);
                return;
            }
        }

        // The old view is unselected before selectedCourt changes, since that field is how the
        // previous view is found.
        AllShopBackGroundItemViews[selectedCourt].UnSelected();
        selectedCourt = courtNum;


        AllShopBackGroundItemViews[courtNum].Init(courtNum);
        AllShopBackGroundItemViews[courtNum].Selected();

        PlayerProfile.SaveProfile();
    }

    public void StartGame()
    {
        SceneManager.LoadScene("Play");
    }
    /// <summary>
    /// Returns at once for the active ball. A refusal from UpdateSelectedBall buys the ball when
    /// gold covers GoldCost, then shows a popup and calls itself to switch. Without enough gold, it
    /// offers the coin tab and returns.
    /// </summary>
    public void SelectBall(int ballNum)
    {
        if (ballNum == PlayerProfile.Instance.ActiveBall)
        {
            return;
        }

        if (!PlayerProfile.Instance.UpdateSelectedBall(ballNum))
        {
            if (PlayerProfile.Instance.Gold >= GameDesign.Instance.BallDesigns[ballNum].GoldCost)
            {
                PlayerProfile.Instance.BuyBall(ballNum, false);

                int counter = 0;

                for (int i = 0; i < PlayerProfile.Instance.Courts.Length; i++)
                {
                    counter = i;
                    if (PlayerProfile.Instance.Courts[i] == false)
                        break;
                }

                BasePopup.OpenPopup(BasePopup.Instance.Close, true, false, "مبارک!", "ىﺩﺮﻛ ﺯﺎﺑ ﺪﯾﺪﺟ ﭖﻮﺗ ﻪﯾ");


                SelectBall(ballNum);
            }
            else
            {
                ShowBuyCoinsForBallPopUp();
                return;
            }

        }

        AllShopBallItemViews[selectedBall].UnSelected();

        selectedBall = ballNum;
        AllShopBallItemViews[ballNum].Selected();
        // Init runs after Selected and starts with UnSelected, so the highlight survives only if
        // PlayerProfile.ActiveBall now equals ballNum, which Init checks before calling Selected
        // again.
        AllShopBallItemViews[ballNum].Init(ballNum);

        PlayerProfile.SaveProfile();


    }

    public void ShowNotEnoughBallsPopUp(int courtNum)
    {
        BasePopup.OpenPopup(BasePopup.Instance.Close, true, false, "!توپ کافی", "ﺪﯾﺭﺍﺩ ﺯﺎﯿﻧ ﭖﻮﺗ" + GameDesign.Instance.CourtDesigns[courtNum].BallCost + "ﻪﺑ ﻦﯿﻣﺯ ﻦﯾﺍ ﻥﺩﺮﻛ ﺯﺎﺑ ىﺍﺮﺑ");

    }

    public void ShowBuyCoinsForBallPopUp()
    {
        BasePopup.OpenPopup(ChangeTab, BasePopup.Instance.Close, true, false, "!سکه کافی", "ﺪﯾﺭﺍﺪﻧ ﯽﻓﺎﻛ ﻪﻜﺳ ﭖﻮﺗ ﻦﯾﺍ ﺪﯾﺮﺧ ىﺍﺮﺑ \n ؟ﺪﯿﻨﻛ ىﺭﺍﺪﯾﺮﺧ ﻪﻜﺳ ﻪﺘﺴﺑ ﺪﯿﺘﺴﻫ ﻞﯾﺎﻣ ﺎﯾﺁ ");

    }

    /// <summary>
    /// No-argument overload so popups that take a parameterless callback can open the coin tab,
    /// index 2.
    /// </summary>
    public void ChangeTab()
    {
        ChangeTab(2);
    }

    public void Back()
    {
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Each setup pairs a green or orange tab sprite with that panel's active state.
    /// </summary>
    private void CourtShopSetup(bool active)
    {
        if (active)
        {
            CourtTabImage.sprite = MyAssetManager.Instance.LeftTabGreen;
        }
        else
        {
            CourtTabImage.sprite = MyAssetManager.Instance.LeftTabOrange;
        }
        CourtShop.SetActive(active);
    }

    private void BallShopSetup(bool active)
    {
        if (active)
        {
            BallTabImage.sprite = MyAssetManager.Instance.MiddleTabGreen;

        }
        else
        {
            BallTabImage.sprite = MyAssetManager.Instance.MiddleTabOrange;
        }
        BallSHop.SetActive(active);
    }

    private void CoinShopSetup(bool active)
    {
        if (active)
        {
            CoinTabImage.sprite = MyAssetManager.Instance.RightTabGreen;
        }
        else
        {
            CoinTabImage.sprite = MyAssetManager.Instance.RightTabOrange;
        }
        CoinShop.SetActive(active);
    }

    /// <summary>
    /// Besides switching panels, re-runs Init on every court view so its lock and labels follow the
    /// current profile, then refocuses both lists after the frame.
    /// </summary>
    public void CourtShopTab(bool active)
    {
        CourtShopSetup(active);
        BallShopSetup(!active);
        CoinShopSetup(!active);

        StartCoroutine(RunWithDelay(FocusBall, PlayerProfile.Instance.ActiveBall));
        StartCoroutine(RunWithDelay(FocusCourt, PlayerProfile.Instance.ActiveCourt));

        for (int i = 0; i < AllShopBackGroundItemViews.Length; i++)
        {
            AllShopBackGroundItemViews[i].Init(i);
        }
    }

    public void BallShopTab(bool active)
    {
        CourtShopSetup(!active);
        BallShopSetup(active);
        CoinShopSetup(!active);

        StartCoroutine(RunWithDelay(FocusBall, PlayerProfile.Instance.ActiveBall));
        StartCoroutine(RunWithDelay(FocusCourt, PlayerProfile.Instance.ActiveCourt));
    }

    public void CoinShopTab(bool active)
    {
        CourtShopSetup(!active);
        BallShopSetup(!active);
        CoinShopSetup(active);
    }


    /// <summary>
    /// Index 0 shows courts, 1 balls, 2 coins. Any other index leaves the panels unchanged but
    /// still refocuses. Focus runs immediately here, while the tab methods defer it a frame.
    /// </summary>
    public void ChangeTab(int index = 2)
    {
        switch (index)
        {
            case 0:
                CourtShopSetup(true);
                BallShopSetup(false);
                CoinShopSetup(false);

                break;

            case 1:
                CourtShopSetup(false);
                BallShopSetup(true);
                CoinShopSetup(false);
                break;

            case 2:
                CourtShopSetup(false);
                BallShopSetup(false);
                CoinShopSetup(true);
                break;
        }


        FocusBall(PlayerProfile.Instance.ActiveBall);
        FocusCourt(PlayerProfile.Instance.ActiveCourt);

    }

    /// <summary>
    /// Pack index last passed to BuyGoldPack; GoldBuyResult credits whichever index was stored most
    /// recently.
    /// </summary>
    int currentItemIndex;
    public void BuyGoldPack(int index)
    {
        currentItemIndex = index;
        VelmeRel.Alraren.Instance.iap.Buy(index, GoldBuyResult);
    }

    /// <summary>
    /// On success, adds the pack's GoldAmount and saves before showing the popup; itemId, desc and
    /// phone are not read.
    /// </summary>
    public void GoldBuyResult(bool result, string itemId, string desc, string phone)
    {
        if (result)
        {
            PlayerProfile.Instance.AddGold(GameDesign.Instance.CoinPacks[currentItemIndex].GoldAmount);
            PlayerProfile.SaveProfile();

            BasePopup.OpenPopup(BasePopup.Instance.Close, true, false, "!موفق", "ﺪﺷ ﻡﺎﺠﻧﺍ ﺖﯿﻘﻓﻮﻣ ﺎﺑ ﺎﻤﺷ ﺪﯾﺮﺧ");
        }
        else
        {
            BasePopup.OpenPopup(BasePopup.Instance.Close, true, false, "!نا موفق", "ﺩﻮﺑ ﻖﻓﻮﻣﺎﻧ ﺎﻤﺷ ﺪﯾﺮﺧ");
        }
    }
}
