/*
 * Drives one shared popup. The three static OpenPopup overloads differ only in parameter order and
 * all forward to Open. Open stores both callbacks, fills the title and message, shows exactly one
 * of the yes/no and close layouts, then switches the popup on. Yes and No close the popup before
 * running their callback, so a callback may open a new popup without it being shut at once.
 */
using System;
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shared popup. A message passed in display form is shown as given; an informing popup has
/// one close button, a question has yes and no.
/// </summary>
public class BasePopup : MonoBehaviour
{
    private static BasePopup _instance;
    public GameObject PopupGO;
    public FarsiText Title;
    public Text Message;
    public GameObject YesNoLayout;
    public GameObject CloseLayout;
    /// <summary>
    /// Both callbacks stay stored until the next Open. Either may be null, and then Yes or No only
    /// closes.
    /// </summary>
    private Action yes, no;

    public static BasePopup Instance
    {
        get
        {
            return _instance ?? (_instance = FindObjectOfType<BasePopup>());
        }
    }

    public static void OpenPopup(Action yes, Action no, bool displayForm, bool info, string title, string message)
    {
        Instance.Open(yes, no, displayForm, info, title, message);
    }

    public static void OpenPopup(Action ok, bool displayForm, bool info, string title, string message, Action cancel = null)
    {
        Instance.Open(ok, cancel, displayForm, info, title, message);
    }

    public static void OpenPopup(string title, string message, Action ok = null, Action cancel = null, bool displayForm = false, bool info = false)
    {
        Instance.Open(ok, cancel, displayForm, info, title, message);
    }

    private void Open(Action yes, Action no, bool displayForm, bool info, string title, string message)
    {
        this.yes = yes;
        this.no = no;
        Title.text = title;
        // Without displayForm the message goes through ArabicFixer.Fix. The title is set unchanged
        // either way.
        Message.text = displayForm ? message : ArabicFixer.Fix(message);
        YesNoLayout.SetActive(!info);
        CloseLayout.SetActive(info);
        PopupGO.SetActive(true);
    }

    public void Yes()
    {
        Close();
        if (yes != null)
        {
            yes();
        }
    }

    public void No()
    {
        Close();
        if (no != null)
        {
            no();
        }
    }

    public void Close()
    {
        PopupGO.SetActive(false);
    }

    private void OnDestroy()
    {
        _instance = null;
    }
}
