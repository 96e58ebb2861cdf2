/*
 * Registers a Backtory account named by the player, with the device's unique ID as username and
 * the shared profile password, the same pair MainMenu logs in with. After one success the button
 * text changes and the next press just closes the popup. Replies show one of three messages:
 * success, conflict or connection error.
 */
using Backtory.Core.Public;
using UnityEngine;
using UnityEngine.UI;

public class RegisterPopup : MonoBehaviour
{
    public InputField inputName;
    public FarsiText Message;
    public GameObject NotValidGO;
    public Button RegisterButton;
    public FarsiText ButtonText;
    public GameObject ConnectingGO;
    /// <summary>
    /// Set only by a successful registration; from then on Register closes the popup instead of
    /// sending again.
    /// </summary>
    bool registered;
    public RegisterPopup()
    {
    }

    void Awake()
    {
        ButtonText.text = "ثبت نام كاربري";
        registered = false;
    }

    public void Register()
    {
        if (registered)
        {
            gameObject.SetActive(false);
            return;
        }

        Message.gameObject.SetActive(false);
        ConnectingGO.SetActive(true);
        // Only the typed name comes from the player, so one device maps to one account.
        BacktoryUser user = new BacktoryUser()
        {
            FirstName = inputName.text,
            Username = SystemInfo.deviceUniqueIdentifier,
            Password = PlayerProfile.password
        };

        user.RegisterInBackground(response =>
        {
            // The connecting overlay is hidden on every reply before the outcome is checked.
            ConnectingGO.SetActive(false);
            if (response.Successful)
            {
                Message.gameObject.SetActive(true);
                Message.text = "نام کاربری شما با موفقيت ثبت شد!";
                ButtonText.text = "ادامه";
                registered = true;
                // The name stored is the one the server returns, and Connected is set as a login
                // would set it.
                PlayerProfile.Instance.SetName(response.Body.FirstName);
                PlayerProfile.Instance.Connected = true;
            }
            else if (response.Code == 409)
            {
                Message.gameObject.SetActive(true);
                Message.text = "نام کاربری شما قبلا استفاده شده است!!";
            }
            else
            {
                Debug.Log(response.Code + " " + response.Message);
                Message.gameObject.SetActive(true);
                Message.text = "مشکل در اتصال!";
            }
        });
    }
}
