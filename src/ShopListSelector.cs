/*
 * Runs a horizontally scrolling shop list with one selected item. Each frame Update either picks a
 * new selection or moves panel until the selected item's x is back at centralSocket. While the
 * mouse button is held in the active half of the screen, CheckForNewSelected takes the first other
 * item near the centre. ChangeToNewItem then starts coroutines that grow that item to sizeValue
 * and shrink the others back to scale 1. When the button is released, or held in the other half,
 * BackToSelected moves panel at autoSpeed and then snaps the remaining distance. The key count
 * comes from the PlayerPrefs entry "CurKeys", and UpdateAll refreshes every selector and ItemData
 * in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShopListSelector : MonoBehaviour
{
    public int curSelected = 0;
    public GameObject[] items;

    bool comingBack = false;
    public GameObject panel;
    public GameObject centralSocket;

    public TextContainer curKeys;

    /// <summary>
    /// Overwritten in Start with centralSocket's world x.
    /// </summary>
    public float centralPosition = 100.0f;
    /// <summary>
    /// Set in the inspector as a fraction; Start turns it into world units as centralPosition * 2 *
    /// value. This is the window in which an item can become selected.
    /// </summary>
    public float centralPositionOffset = 20.0f;
    /// <summary>
    /// Converted in Start the same way; this narrower window counts as centred and stops
    /// BackToSelected.
    /// </summary>
    public float centralPositionOffsetMin = 0.5f;
    /// <summary>
    /// Direction of the current return trip, fixed when the trip starts so it does not flip from
    /// frame to frame.
    /// </summary>
    bool comingBackRight = true;

    public float autoSpeed = 30.0f;

    public float sizeValue = 1.4f;
    public float desizeSpeed = 0.2f;
    public float sizeSpeed = 0.2f;

    /// <summary>
    /// True makes the part of the screen above yToUp the active area for dragging; false makes the
    /// part below it active.
    /// </summary>
    public bool upMenu = true;
    /// <summary>
    /// A fraction of screen height in the inspector, turned into pixels in Start.
    /// </summary>
    public float yToUp = 0.5f;

    void Start()
    {
        // Start must run only once, because the offset and yToUp fields are rescaled in place.
        // Example: socket x 400 and centralPositionOffsetMin 0.5 give 400 * 2 * 0.5 = 400.
        centralPosition = centralSocket.transform.position.x;
        centralPositionOffsetMin = centralPosition * 2.0f * centralPositionOffsetMin;
        centralPositionOffset = centralPosition * 2.0f * centralPositionOffset;

        // Example: 0.5 on a 1080-pixel screen gives 540, compared against Input.mousePosition.y.
        yToUp = Screen.height * yToUp;

        UpdateIt();
    }

    /// <summary>
    /// Shows the stored key count, then calls OnShow on the selected item and OnHide on all others.
    /// Items without ItemData are skipped.
    /// </summary>
    public void UpdateIt()
    {
        curKeys.SetInt(PlayerPrefs.GetInt("CurKeys", 0));

        for (int i = 0; i < items.Length; i++)
        {
            ItemData data = items[i].GetComponent<ItemData>();
            if (data != null)
            {
                if (i == curSelected)
                    data.OnShow();
                else
                    data.OnHide();
            }
        }
    }

    void BackToSelected()
    {
        // Already within the narrow window, so there is nothing to move.
        if (items[curSelected].transform.position.x > centralPosition - centralPositionOffsetMin &&
            items[curSelected].transform.position.x < centralPosition + centralPositionOffsetMin)
        return;

        if (!comingBack)
        {
            comingBack = true;

            if (items[curSelected].transform.position.x > centralPosition)
                comingBackRight = false;
            else
                comingBackRight = true;
        }

        if (comingBackRight)
        {
            panel.transform.Translate(Vector3.right * autoSpeed * Time.deltaTime, Space.Self);

            // Once the item has moved past the left edge of the window, the leftover distance is
            // applied in one step, so it lands exactly on centralPosition instead of overshooting.
            if (items[curSelected].transform.position.x > centralPosition - centralPositionOffsetMin)
            {
                comingBack = false;
                float offset = centralPosition - items[curSelected].transform.position.x;
                panel.transform.Translate(Vector3.right*offset);
            }
        }
        else
        {
            panel.transform.Translate(-Vector3.right * autoSpeed * Time.deltaTime, Space.Self);

            // Mirror of the rightward case: snap once the item is inside the right edge of the
            // window.
            if (items[curSelected].transform.position.x < centralPosition + centralPositionOffsetMin)
            {
                comingBack = false;
                float offset = centralPosition - items[curSelected].transform.position.x;
                panel.transform.Translate(Vector3.right * offset);
            }
        }
    }

    /// <summary>
    /// Acts on every ShopListSelector and ItemData in the scene, not only this one, so all lists
    /// see the new key count.
    /// </summary>
    public void UpdateAll()
    {
        ShopListSelector[] sels = FindObjectsOfType<ShopListSelector>();

        for(int i = 0; i < sels.Length; i++)
            sels[i].UpdateIt();

        ItemData[] datas = FindObjectsOfType<ItemData>();

        for (int i = 0; i < datas.Length; i++)
            datas[i].UpdateState();
    }

    public void AddCoins()
    {
        // Adds 500 to the stored key count and saves immediately.
        PlayerPrefs.SetInt("CurKeys", PlayerPrefs.GetInt("CurKeys", 0) + 500);
        PlayerPrefs.Save();

        UpdateAll();
    }

    public void ClearCoins()
    {
        // DeleteAll removes every PlayerPrefs key, not only "CurKeys".
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        UpdateAll();
    }

    /// <summary>
    /// Grows the item each frame at sizeValue / sizeSpeed units per second until it reaches
    /// sizeValue. Example: 1.4 / 0.2 = 7 per second, so 1.0 to 1.4 takes about 0.057 s. The loop
    /// stops early if the selection changes, and only a still-selected item is snapped to sizeValue
    /// and shown.
    /// </summary>
    IEnumerator SizeItem(int _index)
    {
        if (_index == curSelected)
        {
            Vector3 curScale = items[_index].transform.localScale;
            float _speed = 1.0f / sizeSpeed;

            while (curScale.x < sizeValue && _index == curSelected)
            {
                curScale += Vector3.one * _speed * sizeValue * Time.deltaTime;

                items[_index].transform.localScale = curScale;

                yield return new WaitForEndOfFrame();
            }

            if (_index == curSelected)
            {
                items[_index].transform.localScale = Vector3.one * sizeValue;
                ItemData _data = items[_index].GetComponent<ItemData>();
                if (_data != null)
                    _data.OnShow();
            }
        }
        else
            yield return new WaitForSeconds(0.0f);
    }

    public void BackPressed()
    {
        SceneManager.LoadScene("Level");
    }

    /// <summary>
    /// Calls OnHide first, then shrinks at 1 / desizeSpeed units per second until the scale reaches
    /// 1. It stops if this item becomes selected again and snaps to exactly 1 only if it is still
    /// unselected.
    /// </summary>
    IEnumerator DesizeItem(int _index)
    {
        if (_index == curSelected)
            yield return new WaitForSeconds(0.0f);
        else
        {
            ItemData _data = items[_index].GetComponent<ItemData>();
            if (_data != null)
                _data.OnHide();

            Vector3 curScale = items[_index].transform.localScale;
            float _speed = 1.0f / desizeSpeed;

            while (curScale.x > 1.0f && _index != curSelected)
            {
                curScale -= Vector3.one * _speed * Time.deltaTime;

                items[_index].transform.localScale = curScale;

                yield return new WaitForEndOfFrame();
            }

            if (_index != curSelected)
            {
                items[_index].transform.localScale = Vector3.one;
            }
        }
    }

    void Update()
    {
        // Mouse0 not held: always drift back toward the selected item.
        if (!Input.GetKey(KeyCode.Mouse0))
            BackToSelected();
        else
        {
            if (Input.mousePosition.y > yToUp)
            {
                if (upMenu == true)
                {
                    // Clearing comingBack means the next release chooses a fresh return direction.
                    comingBack = false;

                    CheckForNewSelected();
                }
                else
                    BackToSelected();
            }
            else
            {
                if (upMenu == true)
                    BackToSelected();
                else
                {
                    comingBack = false;

                    CheckForNewSelected();
                }
            }
        }
    }

    void ChangeToNewItem(int _index)
    {
        curSelected = _index;

        for (int i = 0; i < items.Length; i++)
        {
            // Only items whose x scale is not exactly 1 are shrunk; an item already at rest needs
            // no coroutine.
            if (items[i].transform.localScale.x != 1.0f && i != _index)
                StartCoroutine(DesizeItem(i));
        }

        StartCoroutine(SizeItem(curSelected));
    }

    /// <summary>
    /// Selects the first item in array order that is inside the wide window and is not already
    /// selected. It then stops, so at most one change happens per frame.
    /// </summary>
    void CheckForNewSelected()
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].transform.position.x > centralPosition - centralPositionOffset &&
                items[i].transform.position.x < centralPosition + centralPositionOffset)
            {
                if (curSelected != i)
                {
                    ChangeToNewItem(i);
                    break;
                }
            }
        }
    }
}
