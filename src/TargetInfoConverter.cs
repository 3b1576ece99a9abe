/*
 * Draws two two-digit numbers with four digit sprites, plus a minus sign and a border that can be
 * switched on or off. The first number drops its leading slot when below 10, while the second is
 * always padded to two digits. Example: SetNumber(7, 5) hides char1, shows 7 in char2, 0 in char3
 * and 5 in char4.
 */
using UnityEngine;

public class TargetInfoConverter : MonoBehaviour {

    public SpriteRenderer char1;
    public SpriteRenderer char2;
    public SpriteRenderer char3;
    public SpriteRenderer char4;
    public GameObject min;

    public Sprite[] chars;

    public GameObject border;

    public void ShowBorder(bool val)
    {
        border.SetActive(val);
    }

    public void SetNegative(bool neg)
    {
        // Turns the minus sign object on or off; it does not change the digits.
        if (neg)
            min.SetActive(true);
        else
            min.SetActive(false);
    }

    /// <summary>
    /// Both numbers are expected in 0 to 99, because each half of a number goes to SetCharacter as
    /// a single index.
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
        // Accepts 0 to 11, so chars is expected to hold at least 12 sprites. Any other value
        // leaves the slot's sprite and colour unchanged.
        if (_value > 11 || _value < 0)
            return;

        switch (_index)
        {
            case 1:
                char1.color = Color.white;
                char1.sprite = chars[_value];
                break;
            case 2:
                char2.color = Color.white;
                char2.sprite = chars[_value];
                break;
            case 3:
                char3.color = Color.white;
                char3.sprite = chars[_value];
                break;
            case 4:
                char4.color = Color.white;
                char4.sprite = chars[_value];
                break;
        }
    }
}
