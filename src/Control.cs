/*
 * Turns a mouse swipe into an arrow shot and keeps a fresh arrow ready. While the GameManager
 * reports the game running, Update moves through the States: a press records the start point and
 * enters started, and dragging draws the line and tilts curArrow. A fast enough upward swipe runs
 * LaunchArrow, which fires the arrow, waits in generationWaiting and spawns the next one.
 * Releasing without a launch runs ResetArrow, which turns the arrow back upright and returns to
 * idle; cancelLaunching blocks steering and launching while that runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Control : MonoBehaviour
{
    public GameManager manager;
    [Header("Arrow")]
    public LineRenderer liner;
    public Vector3 touchStart = Vector3.zero;
    public Vector3 touchEnd = Vector3.zero;
    public Vector3 touchCur = Vector3.zero;
    public Transform arrowSocket;

    [Header("Values")]
    public States curState;
    public float maxOffset = 3.5f;
    public float minOffset = 1f;
    public float minToRotate = 1f;
    public float angleXScale = 0.01f;
    public float maxAngle = 35f;
    public float yToLaunch = 0.5f;
    public float timeToLaunch = 0.3f;
    public float arrowResetSpeed = 0.1f;

    [Header("Arrow")]
    public ArrowData curArrow;
    public GameObject arrowPrefab;

    /// <summary>
    /// Game state seen last frame, so the liner is cleared only on the frame the game stops.
    /// </summary>
    private bool lastGameState;

    public SpriteManager spriteManager;

    /// <summary>
    /// Time of the press; CheckForEnd allows a launch only within timeToLaunch of it.
    /// </summary>
    private float touchStartTime;
    /// <summary>
    /// Set while a reset runs; Update clears it on the first frame the state is back outside
    /// started and generationWaiting.
    /// </summary>
    private bool cancelLaunching;
    // Use this for initialization
    void Start()
    {
        if (manager == null)
        {
            manager = FindObjectOfType<GameManager>();
        }
        if (curArrow != null)
        {
            ArrowData _arrow = curArrow.GetComponent<ArrowData>();
            if(_arrow != null)
            {
                // Gives an arrow already placed in the scene the sprite chosen in the curArrow
                // preference.
                _arrow.SetSprite(spriteManager.GetSprite(PlayerPrefs.GetString("curArrow", "A2")));
            }
        }
    }

    void UpdateLiner()
    {
        //Вектор направления
        if (touchStart != Vector3.zero && touchCur != Vector3.zero)
        {
            liner.SetPosition(0, touchStart);
            liner.SetPosition(1, touchCur);
        }
    }

    void UpdateArrow()
    {
        // A drag of 0.5 units right gives 17.5 with maxAngle 35, set as z -17.5, which Unity
        // stores as 342.5, a right tilt; drags beyond one unit are capped.
        float _delta = touchCur.x - touchStart.x;
        if (_delta < -1f) _delta = -1f;
        else if (_delta > 1f) _delta = 1f;
        // A full one-unit drag turns the arrow by maxAngle.
        _delta = _delta * maxAngle;
        curArrow.SetRotate(new Vector3(0f, 0f, -_delta));
    }

    void StartReseting()
    {
        cancelLaunching = true;
        StartCoroutine(ResetArrow());
    }

    IEnumerator ResetArrow()
    {
        if (cancelLaunching)
        {
            float _coef = 0f;
            // Turn rate is maxAngle / arrowResetSpeed degrees per second: 35 / 0.1 = 350.
            float _speed = 1f / arrowResetSpeed;
            bool _needRotateRight = true;
            bool stopRotation = false;
            // Angles above 180 mean a right tilt, so it turns positively back through 0, otherwise
            // negatively; at exactly 0 it takes one negative step to about 359 and snaps to 0.
            if (curArrow.transform.localEulerAngles.z > 180f)
            {
                _needRotateRight = true;
            }
            else
            {
                _needRotateRight = false;
            }
            while(!stopRotation)
            {
                //Поворачиваемся в сторону ближе к 0
                if(_needRotateRight)
                {
                    if (curArrow.transform.localEulerAngles.z > 0f && curArrow.transform.localEulerAngles.z < 180f)
                    {
                        stopRotation = true;
                    }
                    else
                    {
                        curArrow.transform.Rotate(Vector3.forward * _speed * maxAngle * Time.deltaTime);
                        // Crossing 0 shows up as an angle between 0 and 180, and the angle is then
                        // snapped to exactly 0 instead of being left past it.
                        if (curArrow.transform.localEulerAngles.z > 0f && curArrow.transform.localEulerAngles.z < 180f)
                        {
                            curArrow.transform.localEulerAngles = Vector3.zero;
                            stopRotation = true;
                        }
                    }
                }
                //Поворачиваемся в сторону ближе к 360
                else
                {
                    if(curArrow.transform.localEulerAngles.z < 360f && curArrow.transform.localEulerAngles.z > 180f)
                    {
                        stopRotation = true;
                    }
                    else
                    {
                        curArrow.transform.Rotate(-Vector3.forward * _speed * maxAngle * Time.deltaTime);
                        if (curArrow.transform.localEulerAngles.z < 360f && curArrow.transform.localEulerAngles.z > 180f)
                        {
                            curArrow.transform.localEulerAngles = Vector3.zero;
                            stopRotation = true;
                        }
                    }
                }
                
                yield return new WaitForEndOfFrame();
            }
            // This runs after the loop and may reset the angle again using the 35 and 325 degree
            // limits.
            ResetArrowRotation();
            curState = States.idle;
        }
    }

    bool CheckForEnd()
    {
        // With timeToLaunch 0.3 and yToLaunch 0.5, a drag 0.6 up within 0.2 seconds launches;
        // after 0.3 seconds it never does, and a release leads to a reset.
        if(Time.time - touchStartTime > timeToLaunch)
        {
            return false;
        }
        float _delta = touchCur.y - touchStart.y;
        if (_delta > yToLaunch)
        {
            return true;
        }
        return false;
    }

    public void ResetArrowRotation()
    {
        if (curArrow != null)
        {
            curArrow.transform.LookAt(curArrow.transform.position + Vector3.up);
            float _finalRotation = curArrow.transform.eulerAngles.z;
            // Angles are clamped to 35 on the right and 325 on the left.
            if(_finalRotation > 35f && _finalRotation < 180f)
            {
                _finalRotation = 35f;
            }
            else if(_finalRotation < 325f && _finalRotation > 180f)
            {
                _finalRotation = 325f;
            }
            curArrow.transform.eulerAngles = new Vector3(0f, 0f, _finalRotation);
        }
    }

    void Update()
    {
        if (manager.GetGameState())
        {
            // New presses are taken only outside started and generationWaiting, so presses during
            // a drag or while the next arrow is made are ignored.
            if (curState != States.started && curState != States.generationWaiting)
            {
                if(cancelLaunching)
                {
                    cancelLaunching = false;
                }

                if (Input.GetKeyDown(KeyCode.Mouse0))
                {
                    // Touch points are the hit point of a zero-length 2D raycast at the cursor's
                    // world position.
                    RaycastHit2D _hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                    touchStartTime = Time.time;
                    touchStart = _hit.point;
                    touchCur = _hit.point;
                    curState = States.started;
                }
            }
            if (curState == States.started)
            {
                if (Input.GetKey(KeyCode.Mouse0))
                {
                    GameObject.Find("tap").GetComponent<tapInfo>().HideInfo();
                    if(!cancelLaunching)
                    {
                        RaycastHit2D _hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                        touchCur = _hit.point;
                        UpdateLiner();
                        UpdateArrow();
                        // The launch happens while the button is still held; LaunchArrow sets
                        // generationWaiting before its first wait, so the later release doesn't
                        // start a reset.
                        if (CheckForEnd())
                        {
                            touchEnd = touchCur;
                            StartCoroutine(HideLiner());
                            StartCoroutine(LaunchArrow());
                        }
                    }
                }
                else if (Input.GetKeyUp(KeyCode.Mouse0))
                {
                    if(!cancelLaunching)
                    {
                        StartReseting();
                    }
                }
            }
            lastGameState = true;
        }
        else
        {
            if(lastGameState)
            {
                StartCoroutine(HideLiner());
            }
            lastGameState = false;
        }
    }

    IEnumerator HideLiner()
    {
        liner.SetPosition(0, Vector3.zero);
        liner.SetPosition(1, Vector3.zero);
        yield return new WaitForSeconds(0f);
    }

    void ShowLiner()
    {
        liner.startColor = Color.white;
        liner.endColor = Color.white;
    }
    bool CheckCanLaunch()
    {
        if (Vector3.SqrMagnitude(touchCur - touchStart) > minOffset)
        {
            return true;
        }
        return false;
    }

    IEnumerator LaunchArrow()
    {
        if (curArrow != null)
        {
            // Repeats UpdateArrow's tilt with the final touch point, so the launch direction
            // matches the last drag.
            float _delta = touchEnd.x - touchStart.x;
            if (_delta < -1f) _delta = -1f;
            else if (_delta > 1f) _delta = 1f;
            _delta = _delta * maxAngle;
            curArrow.SetRotate(new Vector3(0f, 0f, -_delta));
            // Drag length is mapped to 0..1 between minOffset and maxOffset: a length of 2.25 with
            // 1 and 3.5 gives 0.5; it isn't clamped, so shorter or longer drags fall outside that
            // range.
            float _powerScale = Vector3.Magnitude(touchEnd - touchStart);
            _powerScale = (_powerScale - minOffset) / (maxOffset - minOffset);
            curArrow.LaunchArrow(_powerScale);
            // Clearing curArrow hands the launched arrow off, and this component no longer steers
            // it.
            curArrow = null;
        }
        curState = States.generationWaiting;
        // The respawn delay is 0.2 seconds in GameMode.none and 0.4 in every other mode.
        if(manager.curMode == GameMode.none)
        {
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            yield return new WaitForSeconds(0.4f);
        }
        GameObject _newGO = Instantiate(arrowPrefab, transform.position, transform.rotation);
        _newGO.transform.position = arrowSocket.position;
        // The new arrow is shifted sideways by a random amount up to angleXScale either way.
        _newGO.transform.Translate(_newGO.transform.right * Random.Range(-angleXScale, angleXScale), Space.Self);
        curArrow = _newGO.GetComponent<ArrowData>();
        curArrow.SetSprite(spriteManager.GetSprite(PlayerPrefs.GetString("curArrow", "A2")));
        curArrow.Appear();
        // The state returns to idle only once the new arrow exists, so a press can then start the
        // next drag.
        curState = States.idle;
    }

}
