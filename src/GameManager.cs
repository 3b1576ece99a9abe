/*
 * Runs one game scene. It keeps the current mode and score, moves the target each frame, handles
 * hits and misses, and drives the lose, continue and menu panels. Hits arrive through AddScore,
 * which also advances the movement pattern and speed. Misses arrive through OnMissed, which offers
 * a paid continue, ends the round or, in time mode, only counts the miss. Update does nothing
 * unless gameMode is true, and only SwitchGameState changes that flag. Best scores, keys, sound
 * and gift state persist in PlayerPrefs, and records go to leaderboards when the social user is
 * signed in. Coroutines time the continue countdown, wind changes and memory-mode respawns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// Main control script. Update UI, save data and so on. You won't believe it, but it's Manager :D
/// </summary>
public class GameManager : MonoBehaviour
{

    /// <summary>
    /// The mode Update dispatches on. ChangeAllTo also reads this field, not its own parameter, so
    /// it must be set before that call.
    /// </summary>
    public GameMode curMode = GameMode.classic;

    /// <summary>
    /// The pattern MoveTickTarget applies. AddScore advances it, and ClearAll resets it to wait.
    /// </summary>
    public TargetMoving curMoving = TargetMoving.wait;

    /// <summary>
    /// Starting speed. ClearAll copies it into curTargetSpeed at the start of each round.
    /// </summary>
    public float targetSpeed = 2.0f;

    /// <summary>
    /// Live speed, in units per second for the bounce patterns and legs per second for the circle.
    /// It grows by 1.2x after each full circle.
    /// </summary>
    float curTargetSpeed = 2.0f;

    /// <summary>
    /// Upper bound on curTargetSpeed. From 2.0 the speed climbs 2.4, 2.88, 3.456, 4.147, 4.977,
    /// then stops at 5.0.
    /// </summary>
    public float targetMaxSpeed = 5.0f;

    /// <summary>
    /// Start point of the first circle leg. After the last socket it becomes the target's current
    /// position, so the loop closes back to socket 0.
    /// </summary>
    Vector3 targetStartToCircle = Vector3.zero;

    /// <summary>
    /// Progress from 0 to 1 along the current circle leg. It grows by deltaTime times
    /// curTargetSpeed, so at speed 2 a leg takes half a second.
    /// </summary>
    float lerpCoef = 0.0f;

    /// <summary>
    /// Hits since the last pattern change, compared against pointToChange.
    /// </summary>
    int curPoint = 0;

    /// <summary>
    /// Hits needed before the pattern changes.
    /// </summary>
    public int pointToChange = 5;

    /// <summary>
    /// True while a round is being played. Update returns at once when it is false.
    /// </summary>
    public bool gameMode = false;

    /// <summary>
    /// Horizontal direction of travel, shared by the horizontal and cross patterns, so a switch
    /// between them keeps the direction.
    /// </summary>
    bool right = true;

    /// <summary>
    /// Bounds for bouncing and random placement: x stays within plus or minus maxOffset, and y
    /// stays between minY and maxY.
    /// </summary>
    public float maxOffset = 2.0f;
    public float minY = -1.0f;
    public float maxY = 4.0f;

    /// <summary>
    /// Vertical direction of travel, shared by the vertical and cross patterns.
    /// </summary>
    bool up = true;

    /// <summary>
    /// Index of the socket the current circle leg heads to.
    /// </summary>
    int curPointCircle = 0;

    /// <summary>
    /// Points of the circle path, visited in array order and then looped.
    /// </summary>
    public Transform[] circleSockets;

    public int curScore = 0;

    public Text curScoreText;

    /// <summary>
    /// In-game score display. It is also switched to its nulling colour when a continue is offered
    /// and when the round ends.
    /// </summary>
    public ScoreInfoConverterSprite curScoreContainer;

    public GameObject inGamePanel;

    public Text windText;

    /// <summary>
    /// The target being moved. In memory mode each hit replaces it with a freshly spawned copy.
    /// </summary>
    public Transform currentTarget;

    /// <summary>
    /// Display on the target. It shows the time left in time mode and the wind strength in wind
    /// mode.
    /// </summary>
    public TargetInfoConverter currentTargetData;
    /// <summary>
    /// Template for memory-mode respawns. In time mode its y position is also the reference for
    /// slow motion.
    /// </summary>
    public GameObject targetPrefab;

    public Text scoreEnd;

    public Text windValue;

    public GameObject losePanel;

    public GameObject menuPanel;

    public MenuAnimator menuAnimator;

    /// <summary>
    /// Time that ChangeAllTo and ClearAll load into leftTime.
    /// </summary>
    public float maxTime = 20.0f;

    /// <summary>
    /// Seconds left in time mode. Update counts it down, and the round ends at zero.
    /// </summary>
    public float leftTime = 20.0f;

    public Text timerText;

    /// <summary>
    /// Arrows currently in flight. Wind mode pushes each one every frame, and ClearAll destroys
    /// them.
    /// </summary>
    public List<ArrowData> activeArrows = new List<ArrowData>();

    /// <summary>
    /// Only x is ever set, by UpdateWind. Each active arrow receives it through ApplyForce on every
    /// wind-mode frame.
    /// </summary>
    public Vector3 windDirection = Vector3.right * 15.0f;

    /// <summary>
    /// Counts the starts of wind mode. A wind change that an earlier start scheduled is dropped.
    /// </summary>
    int windRound = 0;

    public ParticleSystem leftWind;

    public ParticleSystem rightWind;

    public EndGameAnimator endGameAnimator;

    public ScoreInfoConverter bestScoreModel;

    public ScoreInfoConverter curScoreModel;

    /// <summary>
    /// When true, EndGame returns before changing anything.
    /// </summary>
    public bool cantLose = false;

    /// <summary>
    /// Seconds a memory-mode target stays visible before HideTarget hides it.
    /// </summary>
    public float targetShowingTime = 1.5f;

    public ScoreInfoConverter scorePractice,scoreChallenge,scoreWind,scoreMemory;

    public SpriteManager spriteManager;

    public Transform arrowSocket;

    public GameObject giftButton;
    public Sprite giftSprite;
    public Sprite muteSpriteOn;
    public Sprite muteSpriteOff;

    public GameObject giftPressed;

    /// <summary>
    /// Delay before a hit memory target is destroyed, and the same wait before GenerateTarget
    /// spawns its replacement.
    /// </summary>
    public float waitDeadTime = 0.4f;

    /// <summary>
    /// Misses in this scene. OnMissed reads it before incrementing, so the video plays on misses 1,
    /// 6, 11 and so on.
    /// </summary>
    public int deathCount = 0;

    /// <summary>
    /// Height the target returns to in ClearAll.
    /// </summary>
    public float standartY = 4.2f;
    /// <summary>
    /// Key cost of the next continue. It runs 5, 10, 20, 40, 80, then 99, and Reload and Start
    /// reset it to 5.
    /// </summary>
    int keysToContinue=5;
    public GameObject continuePanel;
    /// <summary>
    /// Tens and units digit images of the continue cost.
    /// </summary>
    public GameObject number1;
    public GameObject number2;
    public Sprite[] numbersSprite;
    /// <summary>
    /// True while the continue panel waits for an answer. PressContinue, Skip and EndGame clear it,
    /// which stops the countdown from ending the round.
    /// </summary>
    bool endGame = false;

    /// <summary>
    /// Set true when the round ends, and false on continue, reload and mode switch.
    /// </summary>
    public bool arrowBack = false;

    public GameObject practice, wind, memory, time;
    public Text keysText;
    public GameObject timer;
    /// <summary>
    /// Digit sprites indexed by digit value, used for the continue cost.
    /// </summary>
    public Sprite[] numbersSpriteWhite;
    public GameObject lastScore;
    public GameObject lastScoreText;
    public GameObject bestScore;
    public GameObject bestScoreText;
    public TimerConverter tim;
    /// <summary>
    /// Home position of the units digit, restored whenever the cost is 5.
    /// </summary>
    public Transform number2Socket;
    // Update UI
    public void ShowEndGame()
    {
        // EndGame and ClearAll overwrite this text too. ClearAll sets it back to "0".
        scoreEnd.text = curScore.ToString();
    }
    // When was miss not last time
    public void Continue()
    {
        
        // Pauses play and shows the continue offer with its price in keys, then starts a
        // three-second countdown.
        curScoreContainer.SetNullingColor();
        SwitchGameState(false);
        // Resetting to the socket first makes the shift left for 5 and the shift back for 10
        // cancel out, so repeated offers do not drift.
        if (keysToContinue == 5)
        {
            number2.transform.position = number2Socket.position;
        }
        switch (keysToContinue)
        {
            // A single-digit price: the units digit moves left 5 units into the centre and the
            // tens digit turns fully transparent.
            case 5:
                number2.transform.position = new Vector3(number2.transform.position.x - 5, number2.transform.position.y, number2.transform.position.z);
                number1.GetComponent<Image>().color = new Color(1, 1, 1, 0);
                number2.GetComponent<Image>().sprite = numbersSpriteWhite[5];
                break;
            // Moves the units digit back and makes the tens digit visible again for the two-digit
            // prices that follow.
            case 10:
                number2.transform.position = new Vector3(number2.transform.position.x + 5, number2.transform.position.y, number2.transform.position.z);
                number1.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                number1.GetComponent<Image>().sprite = numbersSpriteWhite[1];
                number2.GetComponent<Image>().sprite = numbersSpriteWhite[0];
                break;
            case 20:
                number1.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                number1.GetComponent<Image>().sprite = numbersSpriteWhite[2];
                number2.GetComponent<Image>().sprite = numbersSpriteWhite[0];
                break;
            case 40:
                number1.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                number1.GetComponent<Image>().sprite = numbersSpriteWhite[4];
                number2.GetComponent<Image>().sprite = numbersSpriteWhite[0];
                break;
            case 80:
                number1.GetComponent<Image>().sprite = numbersSpriteWhite[8];
                number2.GetComponent<Image>().sprite = numbersSpriteWhite[0];
                break;
            // PressContinue caps the price at 99, so this case also covers every later offer.
            case 99:
                number1.GetComponent<Image>().sprite = numbersSpriteWhite[9];
                number2.GetComponent<Image>().sprite = numbersSpriteWhite[9];
                break;
        }
        continuePanel.SetActive(true);
        endGame = true;

        timer.SetActive(true);
        StartCoroutine(WaitToContinue());
    }
    public void PressContinue()
    {
        // Without enough keys nothing happens. The panel stays up and the countdown runs on to
        // EndGame.
        if (PlayerPrefs.GetInt("CurKeys", 0) >= keysToContinue)
        {
            PlayerPrefs.SetInt("CurKeys", PlayerPrefs.GetInt("CurKeys", 0) - keysToContinue);
            keysText.text = PlayerPrefs.GetInt("CurKeys", 0).ToString();
            endGame = false;
            arrowBack = false;
            continuePanel.SetActive(false);
            timer.SetActive(false);
            SwitchGameState(true);
            // Doubling after 80 gives 160, which is then cut to 99. Doubling 99 gives 198, which
            // is cut back to 99, so the price stays there.
            keysToContinue *= 2;
            if (keysToContinue > 100)
            {
                keysToContinue = 99;
            }
        }
    }
    /// <summary>
    /// Ends the round at once. Clearing endGame first keeps the countdown coroutine, which is still
    /// waiting, from calling EndGame a second time.
    /// </summary>
    public void Skip()
    {
        endGame = false;
        timer.SetActive(false);
        continuePanel.SetActive(false);
        SwitchGameState(true);
        EndGame();
    }
    /// <summary>
    /// Countdown of 3, 2, 1. Each later step is shown only while no answer has come. Only if the
    /// player never answered does it close the panel and end the round.
    /// </summary>
    IEnumerator WaitToContinue()
    {
        // Each step waits one real second of WaitForSeconds, which is scaled by Time.timeScale.
        timer.GetComponent<TimeToGift>().SetNumber(3, 0);
        yield return new WaitForSeconds(1);
        if (endGame)
        {
            timer.GetComponent<TimeToGift>().SetNumber(2, 0);
            yield return new WaitForSeconds(1);
        }
        if (endGame)
        {
            timer.GetComponent<TimeToGift>().SetNumber(1, 0);
            yield return new WaitForSeconds(1);
        }
        if (endGame)
        {
            timer.SetActive(false);
            continuePanel.SetActive(false);
            SwitchGameState(true);
            EndGame();
        }
    }
    /// <summary>
    /// Opens a fixed store page through the platform's URL handler.
    /// </summary>
    public void Like()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.garvadex.TrickyTarget");
    }
    /// <summary>
    /// Fills the four menu labels with the stored bests. Each key defaults to 0.
    /// </summary>
    public void UpdateScore()
    {
        scorePractice.SetInteger(PlayerPrefs.GetInt("practiceBest", 0));
        scoreChallenge.SetInteger(PlayerPrefs.GetInt("challengeBest", 0));
        scoreWind.SetInteger(PlayerPrefs.GetInt("windBest", 0));
        scoreMemory.SetInteger(PlayerPrefs.GetInt("memoryBest", 0));
    }
    /// <summary>
    /// Shows this round's score beside the stored best for the current mode. EndGame calls it
    /// before UpdateTopScore, so a new record is shown against the previous best.
    /// </summary>
    private void UpdateEndRoundScore()
    {
        curScoreModel.SetInteger(curScore);
        switch (curMode)
        {
            case GameMode.classic:
                bestScoreModel.SetInteger(PlayerPrefs.GetInt("practiceBest", 0));
                break;
            case GameMode.timeMode:
                bestScoreModel.SetInteger(PlayerPrefs.GetInt("challengeBest", 0));
                break;
            case GameMode.memoryMode:
                bestScoreModel.SetInteger(PlayerPrefs.GetInt("memoryBest", 0));
                break;
            case GameMode.windMode:
                bestScoreModel.SetInteger(PlayerPrefs.GetInt("windBest", 0));
                break;
        }
    }

    /// <summary>
    /// Sends nothing unless the social user is signed in. The callback only logs the result.
    /// </summary>
    void ReportScore(int score, string leaderboardID)
    {
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(score, leaderboardID, success =>
            {
                Debug.Log(success ? "Reported score successfully" : "Failed to report score");
            });
        }
    }
    // Check for record
    private void UpdateTopScore()
    {
        // Stores and reports the score only if it is strictly greater than the saved best, so a
        // tie changes nothing.
        switch (curMode) {
            case GameMode.classic:
                int cur = PlayerPrefs.GetInt("practiceBest", 0);
                if (cur < curScore)
                {
                    PlayerPrefs.SetInt("practiceBest", curScore);
                    PlayerPrefs.Save();
                    ReportScore(curScore,GPGSIds.leaderboard_the_best_practice_mode);
                }
                break;
            case GameMode.timeMode:
                int curTime = PlayerPrefs.GetInt("challengeBest", 0);
                if (curTime < curScore)
                {
                    PlayerPrefs.SetInt("challengeBest", curScore);
                    PlayerPrefs.Save();
                    ReportScore(curScore, GPGSIds.leaderboard_the_best_time_challenge_mode);
                }
                break;
            case GameMode.memoryMode:
                int curMemory = PlayerPrefs.GetInt("memoryBest", 0);
                if (curMemory < curScore)
                {
                    PlayerPrefs.SetInt("memoryBest", curScore);
                    PlayerPrefs.Save();
                    ReportScore(curScore, GPGSIds.leaderboard_the_best_memory_mode);
                }
                break;
            case GameMode.windMode:
                int curWind = PlayerPrefs.GetInt("windBest", 0);
                if (curWind < curScore)
                {
                    PlayerPrefs.SetInt("windBest", curScore);
                    PlayerPrefs.Save();
                    ReportScore(curScore, GPGSIds.leaderboard_the_best_wind_mode);
                }
                break;
        }
    }

    /// <summary>
    /// Sets up the scene. It resets the per-mode flags and the continue price, and shows the key
    /// count. CheckForNeedPanel then shows the lose panel and enters the stored mode.
    /// </summary>
    void Start()
    {
        PlayerPrefs.SetInt("ClassicFirst", 0);
        PlayerPrefs.SetInt("TimeFirst", 0);
        PlayerPrefs.SetInt("MemoryFirst", 0);
        PlayerPrefs.SetInt("WindFirst", 0);
        keysToContinue = 5;
        deathCount = 0;
        keysText.text = PlayerPrefs.GetInt("CurKeys", 0).ToString();
        CheckForNeedPanel();
        // The stored target skin, default "T1", selects both sprites. The skin "T11" is drawn at
        // 0.61 scale, and every other skin at 1.
        currentTarget.GetComponent<TargetBlinder>().SetSprites(spriteManager.GetSprite(PlayerPrefs.GetString("curTarget", "T1")), spriteManager.GetSubSprite(PlayerPrefs.GetString("curTarget", "T1")));
        if (PlayerPrefs.GetString("curTarget", "T1") == "T11")
        {
            currentTarget.GetComponent<TargetBlinder>().rend1.transform.localScale = new Vector3(0.61f, 0.61f, 0.5f);
            currentTarget.GetComponent<TargetBlinder>().rend2.transform.localScale = new Vector3(0.61f, 0.61f, 0.5f);
        }
        else
        {
            currentTarget.GetComponent<TargetBlinder>().rend1.transform.localScale = new Vector3(1f, 1f, 0.5f);
            currentTarget.GetComponent<TargetBlinder>().rend2.transform.localScale = new Vector3(1f, 1f, 0.5f);
        }


        // The last gift time is stored with DateTime.Now.ToString() in Gift and read back with
        // DateTime.Parse.
        DateTime _time = DateTime.Parse(PlayerPrefs.GetString("lastDay", "01.01.1990"));
        // A gift is offered when today's day of month or month differs from the stored one.
        // Otherwise the same button shows the sound toggle.
        if (DateTime.Now.Day != _time.Day)
        {
            giftButton.GetComponent<Image>().sprite = giftSprite;
            giftPressed.GetComponent<giftPressed>().ShowTime(false);
        }
        else if (DateTime.Now.Month != _time.Month)
        {
            giftButton.GetComponent<Image>().sprite = giftSprite;
            giftPressed.GetComponent<giftPressed>().ShowTime(false);
        }
        else
        {
            giftPressed.GetComponent<giftPressed>().ShowTime(true);
            if (PlayerPrefs.GetInt("SoundOn", 1) == 1)
        {
            giftButton.GetComponent<Image>().sprite = muteSpriteOn;
        }
        else {
            giftButton.GetComponent<Image>().sprite = muteSpriteOff;
        };
        }

        // Authentication is asynchronous. Until it succeeds, ReportScore and Top do nothing.
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(ProcessAuthentication);
        }
    }

    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Authenticated, checking achievements");
        }
        else
        {
            Debug.Log("Failed to authenticate");
        }
    }
    /// <summary>
    /// The one button works as both the daily gift and the sound toggle. Which role it plays is
    /// told by the sprite it currently shows.
    /// </summary>
    public void Gift()
    {
        if (giftButton.GetComponent<Image>().sprite == giftSprite)
        {
            // A gift adds 5 keys, records the time, and pops the giftPressed object 0.5 units
            // above the button. The button then turns into the sound toggle.
            PlayerPrefs.SetInt("CurKeys", PlayerPrefs.GetInt("CurKeys", 0) + 5);
            PlayerPrefs.SetString("lastDay", DateTime.Now.ToString());
            giftPressed.transform.position = new Vector3(giftButton.transform.position.x, giftButton.transform.position.y + 0.5f, giftButton.transform.position.z);
            giftPressed.GetComponent<giftPressed>().Press();
            giftPressed.GetComponent<giftPressed>().ShowTime(true);
            keysText.text = PlayerPrefs.GetInt("CurKeys", 0).ToString();
            if(PlayerPrefs.GetInt("SoundOn", 1) == 1)
            {
                giftButton.GetComponent<Image>().sprite = muteSpriteOn;
            }
        else {
            giftButton.GetComponent<Image>().sprite = muteSpriteOff;
            }
        }
        else
        {
            // The sound toggle flips SoundOn between 1 and 0 (default 1), saves the change, and
            // swaps the button sprite to match.
            if (PlayerPrefs.GetInt("SoundOn", 1) == 1)
            {
                PlayerPrefs.SetInt("SoundOn", 0);
                giftButton.GetComponent<Image>().sprite = muteSpriteOff;
            }
            else
            {
                PlayerPrefs.SetInt("SoundOn", 1);
                giftButton.GetComponent<Image>().sprite = muteSpriteOn;
            } PlayerPrefs.Save();
        }
        
    }
    public void Top()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
    }
    // Check selected game mode
    void CheckForNeedMode()
    {
        // Stored value 0 selects classic, 1 time, 2 wind and 3 memory. Any other value leaves the
        // mode unchanged.
        int _mode = PlayerPrefs.GetInt("GameMode", 0);
        switch (_mode)
        {
            case 0:
                SwitchGameMode(GameMode.classic);
                break;
            case 1:
                SwitchGameMode(GameMode.timeMode);
                break;
            case 2:
                SwitchGameMode(GameMode.windMode);
                break;
            case 3:
                SwitchGameMode(GameMode.memoryMode);
                break;
        }
    }

    //load main menu
    public void OpenMainMenu()
    {
        // Both scene loads go by scene name through Application.LoadLevel.
        Application.LoadLevel("Menu");
    }

    /// <summary>
    /// Hides the menu and restarts the round in the current mode.
    /// </summary>
    public void OpenMenu()
    {

        menuPanel.SetActive(false);
        Reload();
    }

    public void OpenShop()
    {
        Application.LoadLevel("Shop");
    }

    /// <summary>
    /// Hides the best and last score labels, shows the end-game menu, and then enters the stored
    /// mode. Reload turns the labels back on.
    /// </summary>
    void CheckForNeedPanel()
    {
        bestScore.SetActive(false);
        bestScoreText.SetActive(false);
        lastScore.SetActive(false);
        lastScoreText.SetActive(false);
        ShowEndGameMenu();
        CheckForNeedMode();
    }

    void ShowModes()
    {
        ShowMenu();
    }

    /// <summary>
    /// Runs the same steps as EndGame, minus the reset of keys, arrows and score, and without the
    /// cantLose check.
    /// </summary>
    void ShowEndGameMenu()
    {
        SwitchGameState(false);
        losePanel.SetActive(true);
        UpdateEndRoundScore();
        UpdateTopScore();
        endGameAnimator.StartAnimation();
    }

    /// <summary>
    /// Adds value to the score and refreshes the display. In memory mode it also swaps in a new
    /// target. Every pointToChange hits, outside wind mode, the movement pattern advances.
    /// </summary>
    public void AddScore(int value)
    {
        curScore += value;
        curScoreContainer.SetInteger(curScore);
        if(curMode == GameMode.memoryMode)
        {
            // Makes the hit target visible again for its last waitDeadTime seconds, then destroys
            // it. GenerateTarget waits the same time before spawning the next one.
            currentTarget.GetComponent<SpriteRenderer>().enabled=true;
            Destroy(currentTarget.gameObject, waitDeadTime);
            StartCoroutine( GenerateTarget());
        }
        curPoint++;
        if (curPoint >= pointToChange && curMode != GameMode.windMode)
        {
            curPoint = 0;
            // The cycle is wait, horizontal, vertical, cross, circle, and then back to horizontal.
            // Wait is only ever the starting state.
            switch (curMoving)
            {
                case TargetMoving.wait:
                    curMoving = TargetMoving.horizontal;
                    break;
                case TargetMoving.horizontal:
                    curMoving = TargetMoving.vertical;
                    break;
                case TargetMoving.vertical:
                    curMoving = TargetMoving.cross;
                    break;
                case TargetMoving.cross:
                    curMoving = TargetMoving.circle;
                    lerpCoef = 0.0f;
                    // The circle starts at socket index 0.
                    curPointCircle = 0;
                    // The first circle leg starts wherever the target is now, so the switch to the
                    // circle makes no jump.
                    targetStartToCircle = currentTarget.position;
                    break;
                case TargetMoving.circle:
                    curMoving = TargetMoving.horizontal;
                    // Speed rises only after a full circle. With pointToChange at 5, that is every
                    // 20 hits after the first 5.
                    curTargetSpeed = curTargetSpeed * 1.2f;
                    if (curTargetSpeed > targetMaxSpeed)
                    {
                        curTargetSpeed = targetMaxSpeed;
                    }
                    break;

            }
        }
    }

    public bool GetGameState()
    {
        return gameMode;
    }

    /// <summary>
    /// Counts the miss and reacts by mode: classic and wind offer a continue, memory ends the
    /// round, and time mode only counts while the clock keeps running.
    /// </summary>
    public void OnMissed()
    {
        // The check runs before the increment, so the very first miss already qualifies.
        if (deathCount % 5 == 0) {
            GameObject.Find("Controller").GetComponent<RequestBanner>().ShowVideo();
        }
        switch (curMode)
        {
            case GameMode.classic:
                deathCount++;
                Continue();
                break;
            case GameMode.timeMode:
                deathCount++;
                break;
            case GameMode.memoryMode:
                deathCount++;
                EndGame();
                break;
            case GameMode.windMode:
                deathCount++;
                Continue();
                break;
        }
    }
    //switch UI panels
    public void SwitchGameState(bool value)
    {
        // The in-game panel is visible exactly when gameMode is true.
        gameMode = value;
        if (gameMode)
        {
            inGamePanel.SetActive(true);
        }
        else
        {
            inGamePanel.SetActive(false);
        }
    }

    // swicth GameMode objects
    public void SwitchGameMode(GameMode _mode)
    {
        // Sets curMode before ChangeAllTo, which reads the field. ChangeAllTo also runs ClearAll
        // again.
        arrowBack = false;
        curMode = _mode;
        menuAnimator.HideAll();
        menuPanel.SetActive(false);
        ClearAll();
        ChangeAllTo(_mode);
    }

    /// <summary>
    /// Starts a new round in the current mode: it resets the continue price, restores the score
    /// labels, hides the lose panel and clears the board.
    /// </summary>
    public void Reload()
    {
        keysToContinue = 5;
        bestScore.SetActive(true);
        bestScoreText.SetActive(true);
        lastScore.SetActive(true);
        lastScoreText.SetActive(true);
        arrowBack = false;
        GameObject.Find("tap").GetComponent<tapInfo>().Info();
        // Puts the prefab back at height 3.2. Time mode's slow-motion check in Update measures
        // against this position.
        targetPrefab.transform.position = new Vector3(0, 3.2f, 0);
        endGameAnimator.HideButtons();
        losePanel.SetActive(false);
        SwitchGameState(true);
        ClearAll();

        if (curMode == GameMode.timeMode)
        {
            leftTime = 20.0f;
            // At 20.0 this shows 20 and 0 on the target: (int)(2000) % 100 is 0.
            currentTargetData.SetNumber((int)leftTime, (int)(leftTime * 100.0f) % 100);
            timerText.text = leftTime.ToString("N1");
        }
    }

    /// <summary>
    /// Ends the round unless cantLose is set. The score must be shown and saved before ClearAll,
    /// because ClearAll sets curScore to 0.
    /// </summary>
    void EndGame()
    {
        if (cantLose)
        {
            return;
        }
        keysText.text = PlayerPrefs.GetInt("CurKeys", 0).ToString();
        arrowBack = true;
        endGame = false;
        SwitchGameState(false);
        losePanel.SetActive(true);
        UpdateEndRoundScore();
        UpdateTopScore();
        endGameAnimator.StartAnimation();
        ClearAll();
        curScoreContainer.SetNullingColor();
    }
    public void ShowMenu()
    {
        // Each call sets this object to 0.9 on every axis, so repeated calls do not shrink it
        // further. The scale is never restored here.
        gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        menuPanel.SetActive(true);
        menuAnimator.StartAnimate();
        losePanel.SetActive(false);
        UpdateScore();
    }
    // set all values to starting
    void ClearAll()
    {
        // Returns all round state to its starting values: score, target position, arrows, timer
        // text, wind effects, movement pattern and speed.
        curScore = 0;
        
        currentTarget.transform.position = new Vector3(0, standartY, 0.0f);
        currentTarget.GetComponent<TargetBlinder>().ShowAll();
        // Entries may be null because their objects are destroyed elsewhere. Those are skipped,
        // and the list is then emptied.
        for (int i = 0; i < activeArrows.Count; i++)
        {
            if(activeArrows[i] != null)
            Destroy(activeArrows[i].gameObject);
        }
        activeArrows.Clear();
        // Time mode keeps its timer text. Reload and Update manage it.
        if (curMode != GameMode.timeMode)
            timerText.text = string.Empty;
        if (curMode == GameMode.windMode)
        {
            leftTime = maxTime;
        }
        scoreEnd.text = "0";

        curScoreContainer.SetInteger(0);
        if (curMode != GameMode.windMode)
        {
            windText.text = string.Empty;
            // Outside wind mode both wind emitters get a zero emission rate and are switched off.
            ParticleSystem.MinMaxCurve _newRate = new ParticleSystem.MinMaxCurve();
            _newRate.constantMin = 0;
            _newRate.constantMax = 0;
            ParticleSystem.EmissionModule _em = leftWind.emission;
            _em.rate = _newRate;
            _em = rightWind.emission;
            _em.rate = _newRate;
            leftWind.gameObject.SetActive(false);
            rightWind.gameObject.SetActive(false);
        }
        else
        {
            leftWind.gameObject.SetActive(true);
            rightWind.gameObject.SetActive(true);
        }
        // Resets the arrow aim only if an object with Control exists in the scene.
        Control _con = FindObjectOfType<Control>();
        if (_con != null)
        {
            _con.ResetArrowRotation();
        }
        curPoint = 0;
        lerpCoef = 0.0f;
        curPointCircle = 0;
        curMoving = TargetMoving.wait;
        curTargetSpeed = targetSpeed;
    }

    /// <summary>
    /// Adds the arrow only if it is not already listed, so an arrow is never pushed twice per
    /// frame.
    /// </summary>
    public void AddActiveArrow(ArrowData rig)
    {
        if (!activeArrows.Contains(rig))
        {
            activeArrows.Add(rig);
        }
    }

    public void RemoveActiveArrow(ArrowData rig)
    {
        if (activeArrows.Contains(rig))
        {
            activeArrows.Remove(rig);
        }
    }

    /// <summary>
    /// Sets up the mode held in curMode; the parameter itself is not read. Time mode refills the
    /// clock, memory mode places the target and hides it after a delay, and wind mode starts a new
    /// wind round.
    /// </summary>
    public void ChangeAllTo(GameMode mode)
    {
        ClearAll();
        switch (curMode)
        {
            case GameMode.classic:
                currentTargetData.ShowBorder(false);
                break;
            case GameMode.timeMode:
                currentTargetData.ShowBorder(true);
                leftTime = maxTime;
                break;
            case GameMode.memoryMode:
                currentTargetData.ShowBorder(false);
                RandomTargetPosition();
                StartCoroutine(HideTarget());
                break;
            case GameMode.windMode:
                currentTargetData.ShowBorder(true);
                leftWind.gameObject.SetActive(true);
                rightWind.gameObject.SetActive(true);
                // Bumping the round makes every wind change scheduled by an earlier start of wind
                // mode skip its RandomWind call.
                windRound++;
                RandomWind();
                break;
        }
    }

    /// <summary>
    /// Picks a new wind after the delay, but only if the game is still in the same start of wind
    /// mode. This is how the wind keeps changing.
    /// </summary>
    IEnumerator WaitForWindRandom(float _time)
    {
        // The round is captured before the wait and compared after it.
        int _round = windRound;
        yield return new WaitForSeconds(_time);
        if (curMode == GameMode.windMode && _round == windRound)
        {
            RandomWind();
        }
    }

    /// <summary>
    /// Moves the wind from its current x toward _newValue over several frames. Each frame covers
    /// the whole difference times deltaTime times 2, so any change takes about half a second.
    /// </summary>
    IEnumerator ChangeWind(float _newValue)
    {
        float _curValue = windDirection.x;
        float _toChange=0;
        float _toChangeLeft=0;
        float _windChangeSpeed=2;
        // Example: from 0.4 to -0.5 the difference is -0.9. At 60 frames per second each frame
        // moves -0.03, and the loop ends after about 30 frames, when the remainder reaches or
        // crosses zero.
        _toChange = _newValue - _curValue;
        _toChangeLeft = _toChange;
        // If the new value equals the current one, the difference is 0 and the loop never runs.
        while (_toChangeLeft != 0)
        {
            if (_toChangeLeft > 0)
            {
                float _newVal = _curValue + _toChange * Time.deltaTime * _windChangeSpeed;
                _toChangeLeft -= _toChange * Time.deltaTime * _windChangeSpeed;
                if (_toChangeLeft <= 0)
                {
                    _toChangeLeft = 0;
                }
                _curValue = _newVal;
                UpdateWind(_newVal);
            }
            else
            {
                float _newVal = _curValue + _toChange * Time.deltaTime * _windChangeSpeed;
                _toChangeLeft -= _toChange * Time.deltaTime * _windChangeSpeed;
                if (_toChangeLeft >= 0)
                {
                    _toChangeLeft = 0;
                }
                _curValue = _newVal;
                UpdateWind(_newVal);
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Sets the wind to _x. Only the emitter on the upwind side emits, at rate 10. Both emitters
    /// get an x force of _x times 10, with y and z forces at zero. The target then shows the
    /// strength and sign.
    /// </summary>
    void UpdateWind(float _x)
    {
        // Positive x uses the left emitter. Zero or negative x uses the right one.
        if (_x > 0)
        {
            ParticleSystem.MinMaxCurve _newRate = new ParticleSystem.MinMaxCurve();
            _newRate.constantMin = 10;
            _newRate.constantMax = 10;
            ParticleSystem.EmissionModule _em = leftWind.emission;
            _em.rate = _newRate;
            _em = rightWind.emission;
            _newRate.constantMin = 0;
            _newRate.constantMax = 0;
            _em.rate = _newRate;
            ParticleSystem.ForceOverLifetimeModule _for = leftWind.forceOverLifetime;
            ParticleSystem.ForceOverLifetimeModule _for2 = rightWind.forceOverLifetime;
            ParticleSystem.MinMaxCurve _newValue = new ParticleSystem.MinMaxCurve();
            _newValue.constantMin = 0;
            _newValue.constantMax = 0;
            _for.y = _newValue;
            _for.z = _newValue;
            ParticleSystem.MinMaxCurve _newValueX = new ParticleSystem.MinMaxCurve();
            _newValueX.constantMin = _x*10;
            _newValueX.constantMax = _x*10;
            _for.x = _newValueX;
            _for2.x = _newValueX;
            _for2.y = _newValue;
            _for2.z = _newValue;
        }
        else
        {
            ParticleSystem.MinMaxCurve _newRate = new ParticleSystem.MinMaxCurve();
            _newRate.constantMin = 0;
            _newRate.constantMax = 0;
            ParticleSystem.EmissionModule _em = leftWind.emission;
            _em.rate = _newRate;
            _em = rightWind.emission;
            _newRate.constantMin = 10;
            _newRate.constantMax = 10;
            _em.rate = _newRate;
            ParticleSystem.ForceOverLifetimeModule _for2 = rightWind.forceOverLifetime;
            ParticleSystem.ForceOverLifetimeModule _for = leftWind.forceOverLifetime;
            ParticleSystem.MinMaxCurve _newValue = new ParticleSystem.MinMaxCurve();
            _newValue.constantMin = 0;
            _newValue.constantMax = 0;
            _for2.y = _newValue;
            _for2.z = _newValue;
            ParticleSystem.MinMaxCurve _newValueX = new ParticleSystem.MinMaxCurve();

            _newValueX.constantMin = _x*10;
            _newValueX.constantMax = _x*10;
            _for2.x = _newValueX;
            _for.x = _newValueX;
            _for.y = _newValue;
            _for.z = _newValue;
        }
        // Only here does the wind the arrows feel change. Each UpdateWind call from ChangeWind
        // moves it one step.
        windDirection = new Vector3(_x,0,0);
        // _x times 90, then divided by 9 below, gives ten times the wind. For 0.45: 40.5, so
        // (int)40.5 / 9 is 4, and (int)(4.5 * 100) % 100 is 50, showing 4 and 50.
        _x =_x * 10 * 9;
        windText.text = string.Empty;
        if (currentTargetData != null)
        {
            if (_x > 0)
            {
                currentTargetData.SetNegative(false);
            }
            else
            {
                currentTargetData.SetNegative(true);
            }
            _x = Mathf.Abs(_x);
            currentTargetData.SetNumber((int)_x / 9, (int)(_x/9.0f * 100) % 100);
        }
    }

    /// <summary>
    /// Draws a wind between -0.5 and 0.5, pushed away from zero so its size ends between 0.3 and
    /// 0.6. It eases to that value, then schedules the next draw 9 to 14 seconds later, which keeps
    /// the wind changing.
    /// </summary>
    void RandomWind()
    {
        float _x = UnityEngine.Random.Range(-0.5f, 0.5f);

        // Example: -0.1 becomes -0.4 and 0.25 becomes 0.55. An exact 0.0 takes this branch and
        // becomes -0.3.
        if (_x > -0.3f && _x <= 0.0f)
        {
            _x += -0.3f;
        }
        else if(_x >= 0 && _x <= 0.3f)
        {
            _x += 0.3f;
        }
        StartCoroutine(ChangeWind(_x));
        StartCoroutine(WaitForWindRandom(UnityEngine.Random.Range(9.0f,14.0f)));
    }

    /// <summary>
    /// Memory mode respawn. The wait matches the old target's Destroy delay, so the old target may
    /// already be gone; the size is set on the new one.
    /// </summary>
    public IEnumerator GenerateTarget()
    {
        // Without this wait the new target would appear while the hit target is still shown.
        yield return new WaitForSeconds(waitDeadTime);
        GameObject _target =Instantiate(targetPrefab, Vector3.zero, Quaternion.identity);
        _target.GetComponent<TargetBlinder>().SetSprites(spriteManager.GetSprite(PlayerPrefs.GetString("curTarget", "T1")), spriteManager.GetSubSprite(PlayerPrefs.GetString("curTarget", "T1")));
        if (PlayerPrefs.GetString("curTarget", "T1") == "T11")
        {
            // Skin "T11" is drawn at 0.3047 scale and every other skin at 0.5047.
            _target.transform.localScale = new Vector3(0.3047f, 0.3047f, 0.5f);
        }
        else
        {
            _target.transform.localScale = new Vector3(0.5047f, 0.5047f, 0.5f);
        }
        // HideTarget reads currentTarget only after its wait, so it hides the new target assigned
        // on the next line.
        StartCoroutine(HideTarget());
        currentTarget = _target.transform;
        currentTargetData = currentTarget.GetComponent<TargetInfoConverter>();
        if (curMode != GameMode.timeMode && curMode != GameMode.windMode)
        {
            currentTargetData.ShowBorder(false);
        }
        RandomTargetPosition();
    }

    /// <summary>
    /// Hides whichever target is current once targetShowingTime has passed.
    /// </summary>
    IEnumerator HideTarget()
    {
        yield return new WaitForSeconds(targetShowingTime);
        currentTarget.GetComponent<TargetBlinder>().HideAll();
    }

    /// <summary>
    /// x is drawn between -maxOffset and maxOffset and y between minY and maxY, both ends
    /// inclusive, with z at 0.
    /// </summary>
    public void RandomTargetPosition()
    {
        float _y = UnityEngine.Random.Range(minY, maxY);

        float _x = UnityEngine.Random.Range(-maxOffset, maxOffset);

        currentTarget.position = new Vector3(_x, _y, 0);
    }

    /// <summary>
    /// Moves the target one frame's step along curMoving. The bounce patterns reverse when a bound
    /// is passed, and the circle walks socket legs by interpolation.
    /// </summary>
    void MoveTickTarget()
    {
        switch (curMoving)
        {
            case TargetMoving.wait:
                break;
            case TargetMoving.horizontal:
                if (right)
                {
                    // Reversal happens on the first frame at or past the bound, and that frame
                    // already steps back, so the target overshoots by at most one step.
                    if (currentTarget.position.x < maxOffset)
                    {
                        currentTarget.transform.Translate(currentTarget.right * curTargetSpeed * Time.deltaTime);
                    }
                    else
                    {
                        right = false;
                        currentTarget.transform.Translate(-currentTarget.right * curTargetSpeed * Time.deltaTime);
                    }
                }
                else
                {
                    if (currentTarget.position.x > -maxOffset)
                    {
                        currentTarget.transform.Translate(-currentTarget.right * curTargetSpeed * Time.deltaTime);
                    }
                    else
                    {
                        right = true;
                        currentTarget.transform.Translate(currentTarget.right * curTargetSpeed * Time.deltaTime);
                    }
                }
                break;
            case TargetMoving.vertical:
                if (up)
                {
                    if (currentTarget.position.y < maxY)
                    {
                        currentTarget.transform.Translate(currentTarget.up * curTargetSpeed * Time.deltaTime);
                    }
                    else
                    {
                        up = false;
                        currentTarget.transform.Translate(-currentTarget.up * curTargetSpeed * Time.deltaTime);
                    }
                }
                else
                {
                    if (currentTarget.position.y > minY)
                    {
                        currentTarget.transform.Translate(-currentTarget.up * curTargetSpeed * Time.deltaTime);
                    }
                    else
                    {
                        up = true;
                        currentTarget.transform.Translate(currentTarget.up * curTargetSpeed * Time.deltaTime);
                    }
                }
                break;
            // Cross runs the horizontal and vertical bounces in the same frame, which gives
            // diagonal motion.
            case TargetMoving.cross:
                if (right)
                {
                    if (currentTarget.position.x < maxOffset)
                    {
                        currentTarget.transform.Translate(currentTarget.right * curTargetSpeed * Time.deltaTime);
                    }
                    else
                    {
                        right = false;
                        currentTarget.transform.Translate(-currentTarget.right * curTargetSpeed * Time.deltaTime);
                    }
                }
                else
                {
                    if (currentTarget.position.x > -maxOffset)
                    {
                        currentTarget.transform.Translate(-currentTarget.right * curTargetSpeed * Time.deltaTime);
                    }
                    else
                    {
                        right = true;
                        currentTarget.transform.Translate(currentTarget.right * curTargetSpeed * Time.deltaTime);
                    }
                }

                if (up)
                {
                    if (currentTarget.position.y < maxY)
                    {
                        currentTarget.transform.Translate(currentTarget.up * curTargetSpeed * Time.deltaTime);
                    }
                    else
                    {
                        up = false;
                        currentTarget.transform.Translate(-currentTarget.up * curTargetSpeed * Time.deltaTime);
                    }
                }
                else
                {
                    if (currentTarget.position.y > minY)
                    {
                        currentTarget.transform.Translate(-currentTarget.up * curTargetSpeed * Time.deltaTime);
                    }
                    else
                    {
                        up = true;
                        currentTarget.transform.Translate(currentTarget.up * curTargetSpeed * Time.deltaTime);
                    }
                }
                break;

            case TargetMoving.circle:
                // Leg 0 runs from targetStartToCircle to socket 0. Each later leg runs from the
                // previous socket to the current one.
                if (lerpCoef < 1)
                {
                    if(curPointCircle == 0)
                    {
                        currentTarget.position = Vector3.Lerp(targetStartToCircle, circleSockets[0].position, lerpCoef);
                    }else
                    {
                        currentTarget.position = Vector3.Lerp(circleSockets[curPointCircle - 1].position, circleSockets[curPointCircle].position, lerpCoef);
                    }
                    lerpCoef += Time.deltaTime * curTargetSpeed;
                }
                else
                {
                    if (curPointCircle == 0)
                    {
                        // Only the first leg snaps exactly onto its end point. Later legs start
                        // from the exact socket position anyway.
                        currentTarget.position = Vector3.Lerp(targetStartToCircle, circleSockets[0].position, 1);
                    }
                    curPointCircle++;
                    // After the last socket the index wraps to 0, and the next first leg starts
                    // from where the target now is.
                    if (curPointCircle >= circleSockets.Length)
                    {
                        curPointCircle = 0;
                        targetStartToCircle = currentTarget.position;
                    }
                    lerpCoef = 0.0f;
                }
                break;
        }
    }

    /// <summary>
    /// Runs each frame only while playing. Classic, time and wind move the target. Time mode also
    /// runs the clock and slow motion, and wind pushes the arrows. Memory mode has no per-frame
    /// work.
    /// </summary>
    void Update()
    {
        if (!gameMode)
            return;
        switch (curMode)
        {
            case GameMode.classic:
                MoveTickTarget();
                break;
            case GameMode.timeMode:
                MoveTickTarget();
                // While this object's y lies between 1.5 and 0.4 below the prefab's y, the game
                // runs at 0.2 speed. Time.deltaTime is scaled, so the clock slows with it.
                if((transform.position.y > targetPrefab.transform.position.y-1.5f) && (transform.position.y < targetPrefab.transform.position.y - 0.4f))
                {
                    Time.timeScale = 0.2f;
                }
                else
                {
                    Time.timeScale = 1.0f;
                }
                leftTime -= Time.deltaTime;
                // Example: 12.345 seconds left shows 12 and 34 on the target and "12.3" in the
                // timer text.
                currentTargetData.SetNumber((int)leftTime, (int)(leftTime * 100.0f) % 100);
                timerText.text = leftTime.ToString("N1");
                if (leftTime <= 0.0f)
                {
                    EndGame();
                    timerText.text = string.Empty;
                    currentTargetData.SetNumber(0,0);
                }
                break;
            case GameMode.memoryMode:
                break;
            case GameMode.windMode:
                MoveTickTarget();
                // Every active arrow gets the current windDirection every frame.
                for (int i = 0; i < activeArrows.Count; i++)
                {
                    activeArrows[i].ApplyForce(windDirection);
                }
                break;
        }
    }
}
