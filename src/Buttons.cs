/*
 * Lets the gift be claimed once per day. Start enables the gift button's collider only when the
 * saved lastDay differs from today. A click on the object named gift adds five keys, saves the
 * current time and disables the collider again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public enum ArrowType {None = -1, A1, A2, A3, A4, A5, A6, A7, A8, A9, 
    A11, A12, A13, A14, A15, A16, A17, A18, A19, A20, A21, A22, A23, A24, A25, A26, A27, A28, A29};

public class Buttons : MonoBehaviour
{
    public GameObject giftButton;

    private static Dictionary<string, int> ft;

    // Use this for initialization
    void Start()
    {
        System.DateTime _oldDate = System.DateTime.Parse(PlayerPrefs.GetString("lastDay", "01.01.1990"));

        // Only day and month are compared, not year.
        if(System.DateTime.Now.Day == _oldDate.Day && System.DateTime.Now.Month == _oldDate.Month)
        {
            giftButton.GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            giftButton.GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnMouseUpAsButton()
    {
        Debug.Log("button");
        switch (gameObject.name)
        {
            case "gift":
                PlayerPrefs.SetInt("CurKeys", PlayerPrefs.GetInt("CurKeys", 0) + 5);
                PlayerPrefs.SetString("lastDay", System.DateTime.Now.ToString());
                giftButton.GetComponent<BoxCollider2D>().enabled = false;
                break;
        }
    }
}
