using UnityEngine;

/// <summary>
/// Shop entry of one arrow or target skin. An item is owned when its price is 0 or it has been
/// bought; the centred owned item is the current skin, and a centred locked item shows its price.
/// </summary>
public class ItemData : MonoBehaviour
{
    // SpriteManager key of the skin, such as "A5" or "T3"; a bought item is flagged under it too.
    public string key;
    // "curArrow" or "curTarget".
    public string prefKey = "curArrow";
    public int price;
    public GameObject priceInfo;

    private bool shown;

    bool IsOwned()
    {
        return price == 0 || PlayerPrefs.GetInt(key, 0) == 1;
    }

    public void OnShow()
    {
        shown = true;
        bool _owned = IsOwned();
        priceInfo.SetActive(!_owned);
        if (_owned)
        {
            PlayerPrefs.SetString(prefKey, key);
        }
    }

    public void OnHide()
    {
        shown = false;
        priceInfo.SetActive(false);
    }

    public void UpdateState()
    {
        if (shown)
            OnShow();
        else
            OnHide();
    }

    /// <summary>
    /// The buy button: spends the price in keys only when there are enough.
    /// </summary>
    public void BuyPressed()
    {
        int _keys = PlayerPrefs.GetInt("CurKeys", 0);
        if (IsOwned() || _keys < price)
            return;

        PlayerPrefs.SetInt("CurKeys", _keys - price);
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.SetString(prefKey, key);
        PlayerPrefs.Save();

        FindObjectOfType<ShopListSelector>().UpdateAll();
    }
}
