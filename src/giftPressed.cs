using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System;

public class giftPressed : MonoBehaviour
{
    private bool startFade;
    private bool showTime;
    public GameObject timeToGift;

    void Start()
    {
        startFade = false;
    }

    void Update()
    {
        if (startFade)
        {
            gameObject.transform.Translate(0, 1 * Time.deltaTime * 40, 0);
            Image rend = GetComponent<Image>();
            // Alpha drops by 0.48 per second, as the movement is per second, so it reaches zero
            // after about 2 seconds at any frame rate.
            rend.color = rend.color - new Color(0, 0, 0, 0.48f * Time.deltaTime);
        }
        if (showTime)
        {
            DateTime now = DateTime.Now;
            // At 13:45 this shows 10 and 14, the whole hours and minutes left until midnight.
            timeToGift.GetComponent<TimeToGift>().SetNumber(23 - now.Hour, 59 - now.Minute);
        }
    }

    public void ShowTime(bool show)
    {
        showTime = show;
        timeToGift.SetActive(show);
    }

    public void Press()
    {
        startFade = true;
        showTime = true;
        gameObject.GetComponent<Image>().enabled = true;
    }
}
