/*
 * Moves one launched arrow through its flight and ends it either as a miss or as a hit. Control
 * tilts the arrow and then calls LaunchArrow, which registers it with the GameManager and fixes
 * its flight direction. From then on, Update steps position, facing, apparent size and a separate
 * shadow each frame. An AnimationCurve over elapsed life both scales speed and decides when the
 * flight runs out. A call to Targeted stops the per-frame flight and hands the arrow to a socket
 * that wobbles, fades and then destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowData : MonoBehaviour
{
    [Header("System")]
    private GameManager man;
    [SerializeField]
    public Transform additionalSocket;
    [SerializeField]
    public SpriteRenderer rend;
    private bool forced;
    [SerializeField]
    public Sprite targetedSprite;
    [SerializeField]
    public Transform spriteParent;
    [SerializeField]
    public AnimationCurve curve;
    /// <summary>
    /// Seconds of flight so far; it is the input to curve in both CountVelocity and AddResistance.
    /// </summary>
    public float lifePassed;
    public float passThough = 0.4f;
    /// <summary>
    /// Height where the arrow sat at Start; scaling and the shadow both measure height from here.
    /// </summary>
    private float yStart;
    [Header("Shadow")]
    public Transform shadow;
    public float shadowMin;

    [SerializeField]
    public GameObject keyPrefab;
    [SerializeField]
    public GameObject sprite;
    [SerializeField]
    public Sprite[] sprites;
    [Header("Behaviour")]
    public float launchPower = 100f;
    private bool started;
    public float resistance = 0.965f;
    public float speedToScale = 1f;
    public float gravityScale = 1f;
    public float maxSpeed = 22f;
    public float minScale = 0.2f;
    public Vector3 velo = Vector3.up;
    /// <summary>
    /// Sum of pushes from AddWindPower and ApplyForce; it is added to velo both for movement and
    /// for facing.
    /// </summary>
    private Vector3 wind = Vector3.zero;
    public float lifeTimeMax = 2f;
    public float yMaxToZero = 5.5f;
    private float startScale;
    public float shadowMax = 3.5f;

    [Space(15)]
    private Rigidbody2D rig;
    public GameObject target;


    public float appearTime = 0.1f;
    public float fadeSpeed = 0.4f;

    /// <summary>
    /// Set in Start and cleared after the launch sound plays, so the sound plays at most once per
    /// arrow.
    /// </summary>
    private bool startSound;

    /// <summary>
    /// Once true, Update still sets the time scale but skips every flight step.
    /// </summary>
    private bool targeted;

    private float curVelocity;

    private int keysToContinue;

    /// <summary>
    /// Adds a one-off push, unlike ApplyForce, which scales by frame time so it acts as a steady
    /// force while called each frame.
    /// </summary>
    public void AddWindPower(Vector3 _value)
    {
        wind += _value;
    }
    public void LaunchArrow(float _powerScale)
    {
        forced = true;
        started = true;
        // The sound needs the SoundOn preference (default on) and an AudioSource on this object.
        if (startSound
            && PlayerPrefs.GetInt("SoundOn", 1) != 0
            && !GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().Play();
            startSound = false;
        }
        GameManager man = FindObjectOfType<GameManager>();
        if (man != null)
        {
            man.AddActiveArrow(this);
        }
        // velo is set only here, so the tilt Control applied just before with SetRotate becomes
        // the flight direction.
        velo = transform.up;
    }

    IEnumerator StartFade()
    {
        Color col = rend.color;
        // fadeSpeed holds the fade time, so its reciprocal is the alpha rate: 0.4 gives 2.5 alpha
        // per second and a fade of 0.4 seconds.
        fadeSpeed = 1f / fadeSpeed;
        while (col.a > 0)
        {
            col.a -= fadeSpeed * Time.deltaTime;
            rend.color = col;
            yield return new WaitForEndOfFrame();
        }
    }
    public void SetRotate(Vector3 _eulers)
    {
        transform.localEulerAngles = _eulers;
    }

    public void Appear()
    {
        StartCoroutine(AnimateAppear());
    }

    IEnumerator AnimateAppear()
    {
        Color col = rend.color;
        col.a = 0f;
        rend.color = col;
        // Alpha rises at 1/appearTime per second: with 0.1 the arrow fades in over about a tenth
        // of a second.
        float _speed = 1f / appearTime;
        while (col.a < 1f)
        {
            col.a += _speed * Time.deltaTime;
            rend.color = col;
            yield return new WaitForEndOfFrame();
        }
    }

    public void ApplyForce(Vector3 applyingForce)
    {
        wind += applyingForce * Time.deltaTime;
    }

    void Start()
    {
        startScale = transform.localScale.x;
        rig = gameObject.GetComponent<Rigidbody2D>();
        man = FindObjectOfType<GameManager>();
        yStart = transform.position.y;
        // With shadowMin equal to the start height, the shadow is at full size at launch height.
        shadowMin = yStart;
        // Under the arrow's parent the shadow stays in place and doesn't take the arrow's rotation
        // or scale; in flight only CountShadow's scaling changes it.
        shadow.parent = transform.parent;
        shadowScale = shadow.localScale;
        shadow.position = new Vector3(shadow.position.x, shadow.position.y, -0.5f);
        startSound = true;
        keysToContinue = 2;
    }

    // The shadow has its own parent, so it goes with the arrow however the arrow is destroyed.
    void OnDestroy()
    {
        if (shadow != null)
        {
            Destroy(shadow.gameObject);
        }
    }

    private Vector3 shadowScale = Vector3.one;

    void Update()
    {
        // && binds tighter than ||, so this reads: arrowBack and (time mode with no time left, or
        // any other mode).
        if(GameObject.Find("Canvas").GetComponent<GameManager>().arrowBack && (GameObject.Find("Canvas").GetComponent<GameManager>().curMode == GameMode.timeMode && GameObject.Find("Canvas").GetComponent<GameManager>().leftTime <= 0 || GameObject.Find("Canvas").GetComponent<GameManager>().curMode != GameMode.timeMode))
        {
            if(gameObject.transform.position.y <= -3.8f)
            {
                if(gameObject.transform.position.x != 0)
                {
                    shadow.parent = this.transform;
                    // Moving by -x times frame time covers a fixed share of the remaining distance
                    // each frame, so x eases toward 0; the shadow rides along as a child and is
                    // returned only when x is exactly 0.
                    gameObject.transform.Translate(new Vector3(-gameObject.transform.position.x * Time.deltaTime, 0, 0));
                }
                else
                {
                    shadow.parent = transform.parent;
                }
            }
        }

        // Slow motion while the arrow is just below the target: with the target at y 3, time runs
        // at 0.2 from y 1.5 to y 2.6.
        if (transform.position.y > target.transform.position.y - 1.5f && transform.position.y < target.transform.position.y - 0.4f)
        {


            Time.timeScale = 0.2f;
        }
        else
        {
            Time.timeScale = 1f;
        }
        if (targeted) return;
        if (started)
        {
            // AddResistance may destroy the arrow, but Unity destroys at frame end, so
            // RotateTowards and UpdateScale still run this frame.
            CountShadow();
            CountVelocity();
            AddResistance();
            RotateTowards();
            UpdateScale();
        }
    }

    private void CountShadow()
    {
        float _yPos = transform.position.y;
        // Shadow size falls linearly with height: with shadowMin -3.5 and shadowMax 3.5, y 0 gives
        // 1 - 3.5/7 = 0.5 of the original scale, and above shadowMax it vanishes.
        if (_yPos > shadowMax)
        {
            shadow.localScale = Vector3.zero;
        }
        else
        {
            float _shadowScale = _yPos - shadowMin;
            _shadowScale = 1f - _shadowScale / (shadowMax - shadowMin);
            shadow.localScale = shadowScale * _shadowScale;
        }
    }

    void UpdateScale()
    {
        float _distance;
        // Under vertical, cross or circle target movement and above y -2.2, the range is 2
        // shorter, so the arrow shrinks faster.
        if(GameObject.Find("Canvas").GetComponent<GameManager>().curMoving == TargetMoving.vertical && transform.position.y > -2.2f || GameObject.Find("Canvas").GetComponent<GameManager>().curMoving == TargetMoving.cross && transform.position.y > -2.2f || GameObject.Find("Canvas").GetComponent<GameManager>().curMoving == TargetMoving.circle && transform.position.y > -2.2f)
        {
            _distance = yMaxToZero - 2f - yStart;
        }
        else
        {
            _distance = yMaxToZero - yStart;
        }
        float _diff = transform.position.y - yStart;
        // With yStart -3.5 and yMaxToZero 5.5 the range is 9, so at y 1 the factor is 1 - 4.5/9 =
        // 0.5 and the scale is (0.65, 0.5, 0.5).
        float _delta = 1f - _diff / _distance;
        // The factor never drops below 0.2, so a high arrow stays visible.
        if (_delta < 0.2f) _delta = 0.2f;
        transform.localScale = new Vector3(1.3f, 1, 1) * _delta;
    }

    void UpdateParentedScale()
    {
        float _screenScale = 1f / transform.parent.parent.parent.localScale.x;
        float _distance = yMaxToZero - yStart;
        float _diff = transform.position.y - yStart;
        float _delta = 1f - _diff / _distance;
        transform.localScale = Vector3.one * _delta * _screenScale;

    }

    void RotateTowards()
    {
        // Aiming at position plus velo plus wind makes SetRotation face along velo + wind: velo
        // (0,1) with wind (1,0) gives direction (1,1).
        SetRotation(new Vector3(velo.x + wind.x + transform.position.x, velo.y + wind.y + transform.position.y, 0f + transform.position.z));

    }

    public void SetRotation(Vector3 pos)
    {
        Vector3 _targetDir = pos - transform.position;
        _targetDir.Normalize();
        // The -90 lines the sprite's up axis with the direction: direction (1,1) gives atan2 45
        // and z -45, a right tilt.
        float _angle = Mathf.Atan2(_targetDir.y, _targetDir.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(1, 0, _angle - 90);
    }

    void AddResistance()
    {
        lifePassed += Time.deltaTime;
        // The same curve scales speed in CountVelocity; once it drops to 0.05 or less, the flight
        // counts as a miss and the arrow and its shadow are destroyed.
        float _ampl = curve.Evaluate(lifePassed);
        if (_ampl <= 0.05f)
        {
            if (man == null)
            {
                man = FindObjectOfType<GameManager>();
            }
            if (man != null)
            {
                man.OnMissed();
            }
            if (shadow != null)
            {
                Destroy(shadow.gameObject);
            }
            Destroy(gameObject);
        }
    }

    void CountVelocity()
    {
        // Moves in the arrow's own axes, which RotateTowards turns each frame; the curve value
        // makes speed follow elapsed life.
        transform.Translate((velo + wind) * curve.Evaluate(lifePassed) * launchPower * Time.deltaTime, Space.Self);

    }

    IEnumerator MoveArrow()
    {
        float _dist = Random.Range(passThough / 2f, passThough);
        float _speed = curve.Evaluate(lifePassed) + 1f;
        float _speedReducing = 1f;
        float _distLeft = _dist;
        Vector3 _vect = transform.forward;
        _vect.z = 0f;
        while (_distLeft > 0f && _speed > 0f)
        {
            transform.localPosition += _vect * _speed * Time.deltaTime;
            _distLeft -= _speed * Time.deltaTime;
            _speed -= _speedReducing * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    public void Targeted()
    {
        if (targeted) return;
        // The socket is lifted out to the arrow's parent and the arrow is placed inside it, so
        // WaitForDestroy can wobble the socket and carry the arrow with it.
        additionalSocket.parent = transform.parent;
        transform.parent = additionalSocket;
        rig.isKinematic = true;
        StartCoroutine(WaitForDestroy());
        // Stops the flight steps in Update and makes later calls return early.
        targeted = true;
    }

    public void SetSprite(Sprite img)
    {
        rend.sprite = img;

        // Arrow choices A21 to A28 from the curArrow preference (default A2) get a thinner x and y
        // scale than the rest.
        if(PlayerPrefs.GetString("curArrow", "A2") == "A21" || PlayerPrefs.GetString("curArrow", "A2") == "A22" || PlayerPrefs.GetString("curArrow", "A2") == "A23" || PlayerPrefs.GetString("curArrow", "A2") == "A24"
            || PlayerPrefs.GetString("curArrow", "A2") == "A25" || PlayerPrefs.GetString("curArrow", "A2") == "A26" || PlayerPrefs.GetString("curArrow", "A2") == "A27" || PlayerPrefs.GetString("curArrow", "A2") == "A28")
        {
            sprite.transform.localScale = new Vector3(0.09f, 0.09f, 0.472f);
        }
        else
        {
            sprite.transform.localScale = new Vector3(0.472f, 0.472f, 0.472f);
        }
    }

    public bool GetIsTargeted()
    {
        return targeted;
    }

    IEnumerator WaitForDestroy()
    {
        if(PlayerPrefs.GetInt("SoundOn", 1) != 0)
        {
            GameObject.Find("TargetedSound").GetComponent<AudioSource>().Play();
        }
        // Kept so the socket can be put back exactly after the wobble.
        Vector3 _arrowRotation = additionalSocket.transform.localEulerAngles;

        float angleToReach = 3.5f;
        float curAngle = angleToReach;
        float rotationSpeed = 65f;

        bool right = true;

        // Each cycle turns 3.5 degrees one way and 3.5 back at 65 degrees per second, about 0.11
        // seconds, and only the return half counts down, so six cycles take about 0.65 seconds.
        int leftTimes = 6;

        while(leftTimes > 0)
        {
            if(right)
            {
                additionalSocket.transform.Rotate(additionalSocket.transform.forward, rotationSpeed * Time.deltaTime);
                curAngle -= rotationSpeed * Time.deltaTime;
                if(curAngle <= 0)
                {
                    curAngle = angleToReach;
                    right = false;
                }
            }
            else
            {
                additionalSocket.transform.Rotate(additionalSocket.transform.forward, -rotationSpeed * Time.deltaTime);
                curAngle -= rotationSpeed * Time.deltaTime;
                if (curAngle <= 0)
                {
                    leftTimes--;
                    curAngle = angleToReach;
                    right = true;
                }
            }
            yield return new WaitForEndOfFrame();
        }

        // One more forward turn, then the stored rotation is restored to cancel any overshoot from
        // frame-sized steps.
        curAngle = angleToReach;
        while(curAngle > 0)
        {
            additionalSocket.transform.Rotate(additionalSocket.transform.forward, rotationSpeed * Time.deltaTime);
            curAngle -= rotationSpeed * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        additionalSocket.transform.localEulerAngles = _arrowRotation;

        // The fade runs alongside the three-second wait, after which the arrow and its shadow are
        // destroyed.
        StartCoroutine(StartFade());
        
        yield return new WaitForSeconds(3f);
        
        if (shadow != null)
        {
            Destroy(shadow.gameObject);
        }
        Destroy(gameObject);
    }

    public void AddKey(Vector3 _pos)
    {
        // Spawns a key prefab at the given point with no rotation.
        Instantiate(keyPrefab, _pos, Quaternion.identity);
    }
}
