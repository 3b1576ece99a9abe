/*
 * Shows a non-negative integer as up to four digit images, choosing one sprite from chars for each
 * digit and hiding unused slots by setting their alpha to zero. SetInteger picks one of three
 * layouts from inEnd and inCenter. It then calls SetChar once for each visible digit, and SetChar
 * indexes chars directly by that digit. With inEnd, digits fill from char4 leftward, so they are
 * right-aligned. Without inEnd, they fill from char1 rightward. With both flags set, one- and
 * two-digit values also shift this object horizontally so the visible digits sit over
 * centerSocket.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreInfoConverter : MonoBehaviour {

    /// <summary>
    /// Indexed by digit value in SetChar, so entries 0 to 9 must hold the digit sprites in order.
    /// </summary>
    public Sprite[] chars;
    public Image char1;
    public Image char2;
    public Image char3;
    public Image char4;
    public int startNumber;

    /// <summary>
    /// When true, digits are right-aligned ending at char4; when false, left-aligned starting at
    /// char1.
    /// </summary>
    public bool inEnd;
    /// <summary>
    /// Only read when inEnd is true.
    /// </summary>
    public bool inCenter;
    /// <summary>
    /// Used only in the one- and two-digit branches when both inEnd and inCenter are set.
    /// </summary>
    public Transform centerSocket;

	void Start () {
		
	}

    /// <summary>
    /// Expects _value in 0 to 9999, because every digit computed here is used directly as an index
    /// into chars. Each branch sets visible slots to opaque white and the rest to transparent, so a
    /// shorter number hides the digits left over from a longer one.
    /// </summary>
    public void SetInteger(int _value)
    {
        if (inEnd)
        {
            if (inCenter)
            {
                // Transparent white: assigning it hides a slot while leaving its sprite in place.
                Color cc = Color.white;
                cc.a = 0.0f;

                // Example: 7 puts chars[7] into char4 and hides the other three slots.
                if(_value < 10)
                {
                    char4.color = Color.white;
                    SetChar(_value, 4);

                    char2.color = cc;
                    char3.color = cc;
                    char1.color = cc;

                    // The offset is how far char4 sits right of the socket; subtracting it from
                    // this object's x moves the single digit onto the socket. For example, char4
                    // at x 5 and socket at 3 give an offset of 2, so the object moves 2 left.
                    float offset = char4.transform.position.x - centerSocket.transform.position.x;
                    transform.position = new Vector3(transform.position.x - offset, transform.position.y, transform.position.z);
                }
                else if(_value < 100)
                {
                    char3.color = Color.white;
                    char4.color = Color.white;
                    // Example: 42 gives 42 % 10 = 2 in char4 and 42 / 10 = 4 in char3.
                    SetChar(_value % 10, 4);
                    SetChar(_value / 10, 3);

                    char1.color = cc;
                    char2.color = cc;

                    // Centres on the midpoint of the two visible digits rather than on either one.
                    float offset = (char3.transform.position.x + char4.transform.position.x) / 2.0f - centerSocket.transform.position.x;
                    transform.position = new Vector3(transform.position.x - offset, transform.position.y, transform.position.z);
                }
                else if(_value < 1000)
                {
                    char2.color = Color.white;
                    char3.color = Color.white;
                    char4.color = Color.white;
                    SetChar(_value % 10, 4);
                    // Example: 356 gives 6 in char4, (56) / 10 = 5 in char3 and 3 in char2.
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
                    // Example: 4821 gives 1, 2, 8 and 4 in char4 down to char1.
                    SetChar(_value % 10, 4);
                    SetChar((_value % 100) / 10, 3);
                    SetChar((_value % 1000) / 100, 2);
                    SetChar(_value / 1000, 1);
                }
            }
            else
            {
                // Same right-aligned fill as above, but the object is never moved.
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
            // Left-aligned layout: the leading digit always goes into char1 and trailing slots are
            // hidden.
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
                SetChar(_value % 10, 2);
                // Example: 42 puts 4 in char1 and 2 in char2.
                SetChar(_value / 10, 1);

                char3.color = cc;
                char4.color = cc;
            }
            else if (_value < 1000)
            {
                char1.color = Color.white;
                char2.color = Color.white;
                char3.color = Color.white;
                SetChar(_value % 10, 3);
                SetChar((_value % 100) / 10, 2);
                SetChar(_value / 100, 1);

                char4.color = cc;
            }
            else
            {
                // Four digits fill every slot, so this branch matches the four-digit branches of
                // the other layouts.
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
    /// Changes only the sprite; visibility is set by the caller. An _index outside 1 to 4 matches
    /// no case and changes nothing.
    /// </summary>
    void SetChar(int _value, int _index)
    {
        switch(_index)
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
