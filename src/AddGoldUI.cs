/*
 * Keeps the gold counter. Show switches its object on or off and refreshes the text from
 * PlayerProfile's gold either way, while UpdateGold writes whatever number it is given. The
 * instance is found by type once and cleared on destroy.
 */
using UnityEngine;

/// <summary>
/// The gold counter on the kept canvas.
/// </summary>
public class AddGoldUI : MonoBehaviour
{
    private static AddGoldUI _instance;
    public GameObject GoldGO;
    public FarsiText GoldText;

    public static AddGoldUI Intsance
    {
        get
        {
            return _instance ?? (_instance = FindObjectOfType<AddGoldUI>());
        }
    }

    public void Show(bool show)
    {
        GoldGO.SetActive(show);
        UpdateGold(PlayerProfile.Instance.Gold);
    }

    public void UpdateGold(int gold)
    {
        GoldText.text = gold.ToString();
    }

    private void OnDestroy()
    {
        _instance = null;
    }
}
