/*
 * Draws one court (background) choice in the shop: its name, a locked or unlocked sprite, and
 * either a price or a choose label, plus a check mark and frame when it is the active court. Init
 * builds the item from GameDesign, PlayerProfile and MyAssetManager by court index, and Button
 * hands the choice to ShopManager. Selected and UnSelected switch the highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBackGroundItemView : MonoBehaviour
{
    public int BackNumber;
    public FarsiText Name;
    public FarsiText BallNumberToOpen;
    public Image Image;
    public Image CheckMarkImage;
    public Image ActiveBackImage;

    public ShopBackGroundItemView()
    {
    }

    public void Init(int backNum)
    {
        // backNum indexes CourtDesigns, Courts and both sprite arrays alike, so it must be in
        // range for all four.
        Name.text = GameDesign.Instance.CourtDesigns[backNum].Name;
        BackNumber = backNum;
        // Resets to the plain look first, so only the active owned court ends up highlighted.
        UnSelected();
        if (PlayerProfile.Instance.Courts[backNum])
        {
            if (PlayerProfile.Instance.ActiveCourt == backNum)
            {
                Selected();
            }
            Image.sprite = MyAssetManager.Instance.ShopBackUnLocked[backNum];
        }
        else
        {
            SetBallNumberText();
            Image.sprite = MyAssetManager.Instance.ShopBackLocked[BackNumber];
        }
    }

    public void Button()
    {
        ShopManager.Instance.SelectCourt(BackNumber);
    }

    public void UnSelected()
    {
        ActiveBackImage.gameObject.SetActive(false);
        BallNumberToOpen.gameObject.SetActive(true);
        SetBallNumberText();
        CheckMarkImage.gameObject.SetActive(false);
    }

    void SetBallNumberText()
    {
        // Owned courts show a fixed choose label; locked ones show their BallCost with a gold or
        // ball unit depending on BuyWithGold, for example a cost of 5 bought with gold reads "5"
        // followed by the gold word.
        if (PlayerProfile.Instance.Courts[BackNumber])
        {
            BallNumberToOpen.text = "انتخاب";
        }
        else
        {
            if (GameDesign.Instance.CourtDesigns[BackNumber].BuyWithGold)
            {
                BallNumberToOpen.text = GameDesign.Instance.CourtDesigns[BackNumber].BallCost + " سکه";
            }
            else
            {
                BallNumberToOpen.text = GameDesign.Instance.CourtDesigns[BackNumber].BallCost + " توپ";
            }
        }
    }

    public void Selected()
    {
        // The unlocked sprite is set again here so a court highlighted right after being bought
        // shows as unlocked.
        Image.sprite = MyAssetManager.Instance.ShopBackUnLocked[BackNumber];
        ActiveBackImage.gameObject.SetActive(true);
        SetBallNumberText();
        // The price or choose label is hidden while the court is active, leaving the check mark in
        // its place.
        BallNumberToOpen.gameObject.SetActive(false);
        CheckMarkImage.gameObject.SetActive(true);
    }
}
