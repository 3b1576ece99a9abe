/*
 * Shows a non-negative integer with four world-space sprite renderers, one digit sprite from chars
 * per slot. Unused slots are hidden by setting them to transparent white. SetInteger picks a
 * layout from inEnd and inCenter and calls SetChar once per visible digit. With inEnd, digits are
 * right-aligned ending at char4; without it, they are left-aligned from char1. With both flags
 * set, one- and two-digit values shift this object so the digits sit over centerSocket.
 * SetNullingColor hides all four slots at once, and a later SetInteger call makes the needed slots
 * opaque again.
 */
using UnityEngine;

public class ScoreInfoConverterSprite : MonoBehaviour {

    /// <summary>
    /// SetChar uses a digit as a direct index here, so entries 0 to 9 must be the digit sprites in
    /// order.
    /// </summary>
    public Sprite[] chars;
    public SpriteRenderer char1;
    public SpriteRenderer char2;
    public SpriteRenderer char3;
    public SpriteRenderer char4;
    public int startNumber;

    /// <summary>
    /// True means right-aligned at char4; false means left-aligned at char1.
    /// </summary>
    public bool inEnd;
    /// <summary>
    /// Has effect only when inEnd is also true.
    /// </summary>
    public bool inCenter;
    /// <summary>
    /// Read only by the one- and two-digit branches of the centred layout.
    /// </summary>
    public Transform centerSocket;

    void Start()
    {

    }

    /// <summary>
    /// Valid range is 0 to 9999, since each computed digit is used unchecked as an index into
    /// chars. Every branch both shows the slots it fills and hides the others, so earlier digits
    /// never linger.
    /// </summary>
    public void SetInteger(int _value)
    {
        if (inEnd)
        {
            if (inCenter)
            {
                // Alpha 0 hides a renderer without clearing its sprite.
                Color cc = Color.white;
                cc.a = 0.0f;

                // Example: 3 shows chars[3] in char4 only.
                if (_value < 10)
                {
                    char4.color = Color.white;
                    SetChar(_value, 4);

                    char2.color = cc;
                    char3.color = cc;
                    char1.color = cc;

                    // For example, char4 at x 2.5 and centerSocket at x 1 give an offset of 1.5,
                    // so the object moves 1.5 left and the digit lands on the socket.
                    float offset = char4.transform.position.x - centerSocket.transform.position.x;
                    transform.position = new Vector3(transform.position.x - offset, transform.position.y, transform.position.z);
                }
                else if (_value < 100)
                {
                    char3.color = Color.white;
                    char4.color = Color.white;
                    // Example: 58 gives 58 % 10 = 8 in char4 and 58 / 10 = 5 in char3.
                    SetChar(_value % 10, 4);
                    SetChar(_value / 10, 3);

                    char1.color = cc;
                    char2.color = cc;

                    // The target is the midpoint between char3 and char4, so the pair is centred
                    // as a unit.
                    float offset = (char3.transform.position.x + char4.transform.position.x) / 2.0f - centerSocket.transform.position.x;
                    transform.position = new Vector3(transform.position.x - offset, transform.position.y, transform.position.z);
                }
                else if (_value < 1000)
                {
                    char2.color = Color.white;
                    char3.color = Color.white;
                    char4.color = Color.white;
                    SetChar(_value % 10, 4);
                    // Example: 907 gives 7 in char4, 0 in char3 (7 / 10) and 9 in char2.
                    SetChar((_value % 100) / 10, 3);
                    SetChar(_value / 100, 2);

                    char1.color = cc;
                }
                else
                {
                    char1.color = Color.white;
                    char2.color = Color.white;
                    char3.color = Color.white;
                    char4.color = Color.white;
                    // Example: 1205 gives 5, 0, 2 and 1 in char4 down to char1.
                    SetChar(_value % 10, 4);
                    SetChar((_value % 100) / 10, 3);
                    SetChar((_value % 1000) / 100, 2);
                    SetChar(_value / 1000, 1);
                }
            }
            else
            {
                // Right-aligned fill without moving the object.
                Color cc = Color.white;
                cc.a = 0.0f;

                if (_value < 10)
                {
                    char4.color = Color.white;
                    SetChar(_value, 4);

                    char2.color = cc;
                    char3.color = cc;
                    char1.color = cc;
                }
                else if (_value < 100)
                {
                    char3.color = Color.white;
                    char4.color = Color.white;
                    SetChar(_value % 10, 4);
                    SetChar(_value / 10, 3);

                    char1.color = cc;
                    char2.color = cc;
                }
                else if (_value < 1000)
                {
                    char2.color = Color.white;
                    char3.color = Color.white;
                    char4.color = Color.white;
                    SetChar(_value % 10, 4);
                    SetChar((_value % 100) / 10, 3);
                    SetChar(_value / 100, 2);

                    char1.color = cc;
                }
                else
                {
                    char1.color = Color.white;
                    char2.color = Color.white;
                    char3.color = Color.white;
                    char4.color = Color.white;
                    SetChar(_value % 10, 4);
                    SetChar((_value % 100) / 10, 3);
                    SetChar((_value % 1000) / 100, 2);
                    SetChar(_value / 1000, 1);
                }
            }
        }
        else
        {
            // Left-aligned fill: the leading digit always goes into char1.
            Color cc = Color.white;
            cc.a = 0.0f;

            if (_value < 10)
            {
                char1.color = Color.white;
                SetChar(_value, 1);

                char2.color = cc;
                char3.color = cc;
                char4.color = cc;
            }
            else if (_value < 100)
            {
                char1.color = Color.white;
                char2.color = Color.white;
                // Example: 58 puts 5 in char1 and 8 in char2.
                SetChar(_value % 10, 2);
                SetChar(_value / 10, 1);

                char3.color = cc;
                char4.color = cc;
            }
            else if (_value < 1000)
            {
                char1.color = Color.white;
                char2.color = Color.white;
                char3.color = Color.white;
                // Example: 907 puts 9 in char1, 0 in char2 and 7 in char3, leaving char4 hidden.
                SetChar(_value % 10, 3);
                SetChar((_value % 100) / 10, 2);
                SetChar(_value / 100, 1);

                char4.color = cc;
            }
            else
            {
                // All four slots are filled, as in the other layouts.
                char1.color = Color.white;
                char2.color = Color.white;
                char3.color = Color.white;
                char4.color = Color.white;
                SetChar(_value % 10, 4);
                SetChar((_value % 100) / 10, 3);
                SetChar((_value % 1000) / 100, 2);
                SetChar(_value / 1000, 1);
            }
        }
    }

    /// <summary>
    /// Makes all four renderers transparent while keeping their sprites.
    /// </summary>
    public void SetNullingColor()
    {
        Color cc = Color.white;
        cc.a = 0.0f;

        char1.color = cc;
        char2.color = cc;
        char3.color = cc;
        char4.color = cc;
    }

    /// <summary>
    /// Sets only the sprite; showing or hiding is done by the caller. An _index outside 1 to 4 does
    /// nothing.
    /// </summary>
    void SetChar(int _value, int _index)
    {
        switch (_index)
        {
            case 1:
                char1.sprite = chars[_value];
                break;
            case 2:
                char2.sprite = chars[_value];
                break;
            case 3:
                char3.sprite = chars[_value];
                break;
            case 4:
                char4.sprite = chars[_value];
                break;
        }
    }
}
