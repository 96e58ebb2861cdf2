/*
 * Pages through Alraren's introText. Activate stores a completion callback, resets to the first
 * page and shows the window. Each page change updates the text, swaps the last-page and other-page
 * layouts and fires the "flip" animation trigger. Closing either asks to quit in free-for-48-hours
 * mode or hides the window and runs the callback.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VelmeRel;

namespace VelmeRel
{
public class IntroWindow : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Activate and cleared on destroy, so Instance is null until the window has
    /// been activated.
    /// </summary>
    private static IntroWindow _instance;

    public Text text;

	public Text inviteButtonText;
    
    public GameObject myGameObject;

    public GameObject lastPageLayout;

    public GameObject otherPagesLayout;

    public GameObject normalVersionButton;
    
    public GameObject limitedTimeVersionButton;
    
    public Animator windowAnimator;

    private int pageIndex;

    private Action OnDone;
	
	public GetPhoneSceneController controller;

    public static IntroWindow Instance
    {
        get
        {
            return _instance;
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// The setter redraws the page and plays the flip animation; a value outside introText makes
    /// ActuallyChangeThePage throw.
    /// </summary>
    public int PageIndex
    {
        get
        {
            return pageIndex;
        }

        private set
        {
            pageIndex = value;
            ActuallyChangeThePage();
            windowAnimator.SetTrigger("flip");
        }
    }

    void ActuallyChangeThePage()
    {
        text.text = Alraren.Instance.introText[pageIndex];
		
		var isLastPage = (pageIndex == Alraren.Instance.introText.Length - 1);
        	
		lastPageLayout.SetActive(isLastPage);
		otherPagesLayout.SetActive(isLastPage == false);
    }

    /// <summary>
    /// Shows the first page without the flip animation; Activate resets to page 0 as well.
    /// </summary>
    void Start()
    {
        text.text = Alraren.Instance.introText[0];
    }

    public void Activate(Action OnDone)
    {
        this.OnDone = OnDone;
        PageIndex = 0;
        normalVersionButton.SetActive(true);

		inviteButtonText.text = Alraren.Instance.inviteText;

        _instance = this;

        myGameObject.SetActive(true);
    }

    /// <summary>
    /// Moving past the last page makes the text lookup throw.
    /// </summary>
    public void NextPage_Click()
    {
        PageIndex++;
    }

    public void CloseButton_Click()
    {
        if (Alraren.Instance.IsFreeFor48Hours)
        {
            controller.GetQuitConfirm();
        }
        else
        {
            myGameObject.SetActive(false);
            if (OnDone != null)
                OnDone();
        }
    }

    public void Register_Click()
    {
        Alraren.IntroDone();
    }

    /// <summary>
    /// Runs the stored callback without hiding the window.
    /// </summary>
    public void UserRegistered()
    {
        if (OnDone != null)
            OnDone();
    }

    private void _Subscribed(int index, bool successful, string token)
    {
        if (successful)
        {
            Alraren.RegisteredViaStore(token);
            Alraren.Instance.ShowMessage(Messages.CongratsOnSubscribe);
            Alraren.GiveReward();
        }
    }

    public void Deactivate()
    {
        myGameObject.SetActive(false);
    }



}
}
