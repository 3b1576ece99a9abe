/*
 * Scores a hit when an arrow enters this target's trigger. The arrow is reparented to the target,
 * OnTargeted pulses the blinder and adds curScore through GameManager, and a target worth 3 also
 * hands the arrow a key position at this target.
 */
using UnityEngine;

public class TargetData : MonoBehaviour
{
    public int curScore;
    public GameManager manager;
    public TargetBlinder blinder;

	void Start ()
    {
        if (manager == null)
            manager = FindObjectOfType<GameManager>();

        if (blinder == null)
            blinder = gameObject.GetComponentInParent<TargetBlinder>();
    }

    /// <summary>
    /// If no GameManager can be found, this returns before blinking or scoring.
    /// </summary>
    public void OnTargeted()
    {
        if (manager == null)
            manager = FindObjectOfType<GameManager>();

        if (manager == null)
            return;

        manager = FindObjectOfType<GameManager>();
        blinder.Blink();
        manager.AddScore(curScore);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "Arrow")
        {
            ArrowData _arrow = col.gameObject.GetComponent<ArrowData>();
            if (_arrow != null)
            {
                // Only arrows not yet marked as targeted score, and Targeted() is called last so
                // each arrow counts once.
                if (_arrow.GetIsTargeted() == false)
                {
                    col.transform.parent = transform;
                    OnTargeted();
                    print(curScore);
                    if (curScore == 3)
                    {
                        // The key position is this target's x and y with z fixed at -2.
                        _arrow.AddKey(new Vector3(transform.position.x, transform.position.y, -2.0f));
                    }
                    _arrow.Targeted();
                }
            }
        }
    }
}
