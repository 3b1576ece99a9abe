using UnityEngine;

/// <summary>
/// The "tap to shoot" hint of the object "tap". Only the hint object is shown and hidden: this object
/// stays active, because Control finds it by name every frame.
/// </summary>
public class tapInfo : MonoBehaviour
{
    public GameObject hint;

    public void Info()
    {
        hint.SetActive(true);
    }

    public void HideInfo()
    {
        hint.SetActive(false);
    }
}
