using UnityEngine;

/// <summary>
/// Shows the gold just paid by a gift or a video, and the new total.
/// </summary>
public class RewardScreen : MonoBehaviour
{
    private static RewardScreen _instance;
    public GameObject PanelGO;
    public FarsiText RewardText;
    public FarsiText TotalText;

    public static RewardScreen Instance
    {
        get
        {
            return _instance ?? (_instance = FindObjectOfType<RewardScreen>());
        }
    }

    public void Show(bool show)
    {
        if (show)
        {
            RewardText.text = PlayerProfile.Instance.LastGift.ToString();
            TotalText.text = PlayerProfile.Instance.Gold.ToString();
            AddGoldUI.Intsance.UpdateGold(PlayerProfile.Instance.Gold);
        }
        PanelGO.SetActive(show);
    }

    private void OnDestroy()
    {
        _instance = null;
    }
}
