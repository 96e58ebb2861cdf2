/*
 * Runs the phone-entry step of the intro. The OK button validates the typed number and either
 * shows an error through the message box or hands the number to Alraren, which raises OnIntroDone.
 * The back button hides the phone section and reopens the intro pages. The Escape key quits at
 * once, and a confirmed exit prompt quits too.
 */
using VelmeRel;
using UnityEngine;
using UnityEngine.UI;

namespace VelmeRel
{
public class GetPhoneSceneController : MonoBehaviour
{
	public GameObject rootGameObject;
	public GameObject phoneSectionGameObject;
	
	public IntroWindow introWindow;

    public InputField inputfield;

	public MessageBox messageBox;

	[Multiline]
	public string tooLong;
	
	[Multiline]
	public string tooShort;

	[Multiline]
	public string wrongFormat;

	[Multiline]
	public string illegalCharacters;

	[Multiline]
	public string exitConfirmText;

	void Start()
	{
	
	}

    private void IntroReallyDone()
    {
        rootGameObject.SetActive(false);
        Alraren.IntroDone();
    }


	/// <summary>
	/// Callback given to the intro window: it hides that window first, then the whole root, and
	/// only then signals Alraren.
	/// </summary>
	private void IntroDone()
    {
		introWindow.Deactivate();
        IntroReallyDone();
    }



	/// <summary>
	/// Checks run in order and the first failure wins: non-digit characters, then length against
	/// 11, then the 09 prefix. tooLong and tooShort are format strings that receive the difference,
	/// e.g. a 9-digit entry fills {0} in tooShort with 2. An empty field passes the digit check and
	/// fails as 11 too short.
	/// </summary>
	public void OKButton_Click()
    {
        var str = inputfield.text;
        var isIlegal = false;
        for (int i = 0; i < str.Length; i++)
        {
            var ch = str[i];
            if (char.IsDigit(ch) == false)
            {
                isIlegal = true;
                break;
            }
        }

        var message =string.Empty;
        if (isIlegal)
        {
            message = illegalCharacters;
        }
        else if (str.Length > 11)
        {
            message = string.Format(tooLong, str.Length - 11);
        }
        else if (str.Length < 11)
        {
            message = string.Format(tooShort, 11 - str.Length);
        }
        else if (str.StartsWith("09") == false)
        {
            message = wrongFormat;
        }
         
        

        if (string.IsNullOrEmpty(message) == false)
        {
            messageBox.Show(message);
        }
        else
        {
            Debug.Log("done with " + str);
            Alraren.PhoneNumberRegistered(str);
        }

	}

    /// <summary>
    /// Escape quits at once, without the exitConfirmText prompt that GetQuitConfirm shows.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    public void ExitGame_Click()
    {
        Debug.Log("Quiting the game");
        Application.Quit();
    }

    public void Phone_BackButton_Click()
    {
        phoneSectionGameObject.SetActive(false);
        introWindow.Activate(IntroDone);
    }

    public void GetQuitConfirm()
    {
        messageBox.Ask(exitConfirmText, ExitGame_Click);
    }
}
}
