using UnityEngine;

/// <summary>
/// Slides the mode menu's buttons in when the menu opens and puts them back when a mode is chosen,
/// the way EndGameAnimator does it for the end-round buttons.
/// </summary>
public class MenuAnimator : EndGameAnimator
{
    public void StartAnimate()
    {
        StartAnimation();
    }

    public void HideAll()
    {
        HideButtons();
    }
}
