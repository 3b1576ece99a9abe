/*
 * Counts a miss for each arrow-tagged collider that enters this trigger and destroys that arrow;
 * other colliders are only logged.
 */
using UnityEngine;

public class BorderDestroyer : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D col)
    {
        Debug.Log("You missed by " + col.name + " out of screen!");
        if (col.tag == "Arrow")
        {
            Debug.Log("You missed by " + col.name + " out of screen!");
            GameManager man = FindObjectOfType<GameManager>();
            if (man != null)
            {
                man.OnMissed();
            }
            Destroy(col.gameObject);
        }
    }
}
