/*
 * Runs the in-game pause panel: Show fades it in through its CanvasGroup and Close turns the whole
 * object off, so the two use different switches. Awake copies the saved sound and music settings
 * into the toggles, and the toggle handlers write them back to PlayerProfile. OnEnable picks
 * between the remove-ads button and its text, and the purchase callback records the purchase and
 * calls OnEnable again so the panel updates at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Toggle = UnityEngine.UI.Toggle;

public class PauseMenu : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Toggle musicToggle;
    public Image musicOffImage;
    public Toggle soundToggle;
    public Image soundOffImage;
    public GameObject removeAdButton;
    public GameObject adsRemovedText;

    public void Show()
    {
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
        canvasGroup.interactable = true;
    }

    /// <summary>
    /// The remove-ads button while the profile has ads, the text once they are removed.
    /// </summary>
    void OnEnable()
    {
        var adsRemoved = !PlayerProfile.Instance.HasAdds();
        Debug.Log("ads removed=" + adsRemoved);
        removeAdButton.SetActive(!adsRemoved);
        adsRemovedText.SetActive(adsRemoved);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void Resume()
    {
        Close();
        // Closes the panel first, then tells GameManager to carry on the game.
        GameManager.Instance.Resume();
    }

    public void ToggleSound()
    {
        PlayerProfile.Instance.Sound(soundToggle.isOn);
        // The "off" icon follows the value PlayerProfile holds after the change, not the toggle
        // itself.
        soundOffImage.gameObject.SetActive(!PlayerProfile.Instance.SoundOn);
    }

    public void ExitToMainMenu()
    {
        GameManager.Instance.ToMainMenu();
    }

    public void ToggleMusic()
    {
        PlayerProfile.Instance.Music(musicToggle.isOn);
        musicOffImage.gameObject.SetActive(!PlayerProfile.Instance.MusicOn);
    }

    void Awake()
    {
        // Sets the toggles before they are used so they open showing the saved state; the matching
        // off icons are set alongside.
        soundToggle.isOn = PlayerProfile.Instance.SoundOn;
        soundOffImage.gameObject.SetActive(!PlayerProfile.Instance.SoundOn);
        musicToggle.isOn = PlayerProfile.Instance.MusicOn;
        musicOffImage.gameObject.SetActive(!PlayerProfile.Instance.MusicOn);
    }

    public void Telegram()
    {
    }
    public void Instagram()
    {
    }

    public void RemovedAdds()
    {

        // Starts the purchase of item 6 through the in-app purchase object; the result arrives in
        // RemoveAddsResult.
        VelmeRel.Alraren.Instance.iap.Buy(6, RemoveAddsResult);
    }
    public void BuyGoldPack(int index)
    {
    }
    public void RemoveAddsResult(bool result, string itemId, string desc, string phone)
    {
        if (result)
        {
            PlayerProfile.Instance.RemoveAdds();
            // Re-run so the remove-ads button is swapped for its text without reopening the panel.
            OnEnable();
            BasePopup.OpenPopup(BasePopup.Instance.Close, true, false, "موفق", "ﺪﺷ ﻡﺎﺠﻧﺍ ﺖﯿﻘﻓﻮﻣ ﺎﺑ ﺎﻤﺷ ﺪﯾﺮﺧ", null);
        }
        else
        {
            BasePopup.OpenPopup(BasePopup.Instance.Close, true, false, "نا موفق!", "ﺪﺷ ﻭﺮﺑ ﻭﺭ ﻞﻜﺸﻣ ﺎﺑ ﺎﻤﺷ ﺪﯾﺮﺧ", null);
        }
    }
}
