/*
 * Drives a target's two sprite renderers: it sets their sprites and shows, hides or pulses them
 * together. Blink starts a pulse only in memory mode and only if no pulse is already running.
 * StartBlink then fades alpha from 1 down to 0.5 and back, count times, and clears the blinking
 * flag at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TargetBlinder : MonoBehaviour
{
    public SpriteRenderer rend1;
    public SpriteRenderer rend2;

    bool blinking = false;
    public float speedMax = 0.3f;
    public int count = 3;

    public void SetSprites(Sprite up, Sprite down)
    {
        // up goes to rend2 and down goes to rend1.
        rend2.sprite = up;
        rend1.sprite = down;
    }

    public void ShowAll()
    {
        rend1.color = Color.white;
        rend2.color = Color.white;
    }

    public void HideAll()
    {
        Color cc = Color.white;
        cc.a = 0.0f;

        rend1.color = cc;
        rend2.color = cc;
    }

    public void Blink()
    {
        // GameManager is looked up on the object named "Canvas" on every call. The blinking flag
        // keeps overlapping pulses from starting.
        if (GameObject.Find("Canvas").GetComponent<GameManager>().curMode == GameMode.memoryMode && !blinking)
        {
            rend1.color = new Color(rend1.color.r, rend1.color.g, rend1.color.b, 1.0f);
            rend2.color = new Color(rend2.color.r, rend2.color.g, rend2.color.b, 1.0f);
            StartCoroutine(StartBlink());
        }
    }

    IEnumerator StartBlink()
    {
        int curBlinked = 0;

        blinking = true;
        bool down = true;

        float min = 0.5f;
        bool done = false;
        // The pulse always uses opaque white, so any earlier tint on the renderers is replaced.
        Color col = Color.white;

        // Alpha changes by 1 / speedMax per second. With 0.3 that is about 3.33 per second, so
        // each 0.5 swing takes about 0.15 s.
        float speed = 1.0f / speedMax;

        while (!done)
        {
            if (down)
            {
                while (col.a > min)
                {
                    col.a -= speed * Time.deltaTime;

                    rend1.color = col;
                    rend2.color = col;

                    yield return new WaitForEndOfFrame();
                }

                down = false;
            }
            else
            {
                while (col.a < 1.0f)
                {
                    col.a += speed * Time.deltaTime;

                    rend1.color = col;
                    rend2.color = col;

                    yield return new WaitForEndOfFrame();
                }

                down = true;
                curBlinked++;

                // One blink is counted after each fade back to full alpha.
                if (curBlinked == count)
                    done = true;
            }
        }

        blinking = false;
    }
}
