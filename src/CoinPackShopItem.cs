/*
 * Fills a shop tile from the coin-pack design and sprite at one index; its button then asks
 * ShopManager to buy that pack.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One coin pack in the shop, bought through the store.
/// </summary>
public class CoinPackShopItem : MonoBehaviour
{
    public int PackNumber;
    public FarsiText Name;
    public FarsiText GoldAmount;
    public FarsiText Price;
    public Image Image;

    public void Init(int index)
    {
        // Button sends this stored index, so Init must run before any press.
        PackNumber = index;
        CoinPackDesign design = GameDesign.Instance.CoinPacks[index];
        Name.text = design.Name;
        GoldAmount.text = design.GoldAmount.ToString();
        Price.text = design.PriceTooman + " تومان";
        Image.sprite = MyAssetManager.Instance.CoinPackSprites[index];
    }

    public void Button()
    {
        ShopManager.Instance.BuyGoldPack(PackNumber);
    }
}
