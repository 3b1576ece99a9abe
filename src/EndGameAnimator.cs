/*
 * Slides three pairs of end-game buttons, left and right, from start sockets to end sockets, each
 * pair starting 0.1 seconds after the last. The six arrays are matched by index, and HideButtons
 * puts every button back on its start socket.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndGameAnimator : MonoBehaviour
{
    public Transform[] leftStartSockets;
    public Transform[] leftButtons;
    public Transform[] leftEndSockets;

    public Transform[] rightStartSockets;
    public Transform[] rightButtons;
    public Transform[] rightEndSockets;

    public void StartAnimation()
    {
        StartCoroutine(AnimateButtons());
    }

    IEnumerator AnimateButtons()
    {
        // The right arrays are indexed with leftButtons' length too, so all six arrays need at
        // least that many entries.
        for(int k=0;k<leftButtons.Length;k++)
        {
            leftButtons[k].position = leftStartSockets[k].position;
            rightButtons[k].position = rightStartSockets[k].position;
        }
        StartCoroutine(AnimateButton(false, 0));
        StartCoroutine(AnimateButton(true, 0));
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(AnimateButton(false, 1));
        StartCoroutine(AnimateButton(true, 1));
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(AnimateButton(false, 2));
        StartCoroutine(AnimateButton(true, 2));
    }

    /// <summary>
    /// curClamp climbs at 3 per second, so each slide takes about a third of a second.
    /// </summary>
    IEnumerator AnimateButton(bool right, int _index)
    {
        float curClamp = 0;
        float speed = 3f;
        while(curClamp < 1f)
        {
            if (right)
            {
                rightButtons[_index].position = Vector3.Lerp(rightStartSockets[_index].position, rightEndSockets[_index].position, curClamp);
            }
            else
            {
                leftButtons[_index].position = Vector3.Lerp(leftStartSockets[_index].position, leftEndSockets[_index].position, curClamp);
            }
            curClamp +=Time.deltaTime * speed;
            yield return new WaitForEndOfFrame();
        }
        // The last Lerp step stops below 1, so the button is snapped onto its end socket.
        if (right)
        {
            rightButtons[_index].position = rightEndSockets[_index].position;
        }
        else
        {
            leftButtons[_index].position = leftEndSockets[_index].position;
        }
        
    }

    public void HideButtons()
    {
        for(int k=0;k<leftButtons.Length;k++)
        {
            leftButtons[k].position = leftStartSockets[k].position;
            rightButtons[k].position = rightStartSockets[k].position;
        }
    }
}
