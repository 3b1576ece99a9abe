/*
 * Shows a two-part number, such as hours and minutes, as digit sprites in four Image slots, and
 * toggles separate minus-sign and border objects on request. SetNumber splits each part into tens
 * and units, and SetCharacter picks each digit's sprite by its value.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeToGift : MonoBehaviour
{
    public Image char1;
    public Image char2;
    public Image char3;
    public Image char4;
    public GameObject min;
    public Sprite[] chars;
    public GameObject border;

    public void ShowBorder(bool val)
    {
        border.SetActive(val);
    }

    public void SetNegative(bool neg)
    {
        if(neg)
        {
            min.SetActive(true);
        }
        else
        {
            min.SetActive(false);
        }
    }

    /// <summary>
    /// For 9 and 5, slot one is hidden, slot two shows 9, and slots three and four show 0 and 5, so
    /// the second part always fills both of its slots.
    /// </summary>
    public void SetNumber(int _num1, int _num2)
    {
        if (_num1 < 10)
        {
            char1.gameObject.SetActive(false);
            char2.gameObject.SetActive(true);
            SetCharacter(_num1, 2);
        }
        else
        {
            char1.gameObject.SetActive(true);
            char2.gameObject.SetActive(true);
            SetCharacter(_num1 / 10, 1);
            SetCharacter(_num1 % 10, 2);
        }

        if (_num2 < 10)
        {
            SetCharacter(0, 3);
            SetCharacter(_num2, 4);
        }
        else
        {
            SetCharacter(_num2 / 10, 3);
            SetCharacter(_num2 % 10, 4);
        }
    }

    void SetCharacter(int _value, int _index)
    {
        // Values 0 to 11 index chars directly, so the array needs at least twelve sprites; any
        // other value leaves the slot unchanged.
        if (_value > 11 || _value<0) return;
        switch(_index)
        {
            case 1: char1.color = Color.white; char1.sprite = chars[_value];
                break;
            case 2: char2.color = Color.white; char2.sprite = chars[_value];
                break;
            case 3: char3.color = Color.white; char3.sprite = chars[_value];
                break;
            case 4: char4.color = Color.white; char4.sprite = chars[_value];
                break;
        }
    }
}
