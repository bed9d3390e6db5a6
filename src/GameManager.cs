/*
 * Runs a round's clock, score, lives and ending. Start plays a ready and go cue, enables
 * Clickable, and starts a coroutine that lowers LeftTime by one every CountSpeed seconds. Line
 * clears add time and quicken the clock, while misses cost a life and time. Reaching zero of
 * either sets GameOver, and the end sequence runs once, slowing time before it loads ResultScene.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public int TotalScore = 0;
    public int LineClear = 0;
    public int Life = 5;
    public int NoteCount = 10;
    public int LeftTime = 20;
    public int ClearAddTime = 10;
    public float CountSpeed = 1;

    [Header("Result Values")]
    public int savedSnowman = 0;
    public int mistakeSnowman = 0;
    public int crashedSnowman = 0;

    [SerializeField] AudioClip readySFX;
    [SerializeField] AudioClip goSFX;
    [SerializeField] AudioClip failedClip;

    /// <summary>
    /// The first instance persists across scene loads; any later one destroys its own GameObject.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    IEnumerator TimerStart()
    {
        // Each tick waits in scaled time and clamps LeftTime at 0; once it hits 0, the loop exits
        // into the end sequence.
        while (!GameOver)
        {
            yield return new WaitForSeconds(CountSpeed);
            LeftTime -= 1;
            LeftTime = Mathf.Max(LeftTime, 0);
            UIManager.OnUIUpdate?.Invoke();

            if (LeftTime <= 0)
            {
                GameOver = true;
            }
        }

        StartGameOverSequence();
    }

    void Start()
    {
        GetReady();
    }

    void Update()
    {
        if (GameOver && !isEnding)
        {
            StartGameOverSequence();
        }
    }

    public void GetReady()
    {
        StartCoroutine(getReady());
    }

    /// <summary>
    /// Waits 0.5 s, shows image 1 with the ready sound, waits 1.75 s, then shows image 0 with the
    /// go sound before allowing input and starting the clock.
    /// </summary>
    IEnumerator getReady()
    {
        yield return new WaitForSeconds(0.5f);
        UIManager.ImageChage(1);
        SoundManager.instance.SFXPlay("ready", readySFX);
        yield return new WaitForSeconds(1.75f);
        UIManager.ImageChage(0);
        SoundManager.instance.SFXPlay("go", goSFX);
        Clickable = true;
        StartCoroutine(TimerStart());
    }

    public void AddLineClear()
    {
        if (GameOver) return;

        // The 300 bonus is paid only if no miss happened since the last clear; after a miss, this
        // just resets the flag for the next line.
        if (isMissed == false)
        {
            AddScoreS(300);
        }
        else
        {
            isMissed = false;
        }
        LineClear += 1;
        // Each clear shortens the tick by 10%, e.g. 1 s, 0.9 s, 0.81 s.
        CountSpeed *= 0.9f;

        LeftTime += ClearAddTime;

        UpdateNoteCount();
        UIManager.OnUIUpdate?.Invoke();
    }

    public void AddScore(int score)
    {
        if (GameOver) return;

        TotalScore += score;
        UIManager.Appear(score);
        UIManager.OnUIUpdate?.Invoke();
    }

    public void AddScoreS(int score)
    {
        if (GameOver) return;

        TotalScore += score;
        UIManager.AppearScore(score);
        UIManager.OnUIUpdate?.Invoke();
    }

    void StartGameOverSequence()
    {
        if (isEnding) return;
        isEnding = true;
        SoundManager.instance.BGMFadeOut();
        SoundManager.instance.SFXPlay("Failed", failedClip);

        // Tweens timeScale to 0.1 over 1.2 s; SetUpdate(true) runs the tween on unscaled time, so
        // the slowdown does not slow itself.
        DOTween.To(() => Time.timeScale, x => Time.timeScale = x, 0.1f, 1.2f)
            .SetEase(Ease.Linear)
            .SetUpdate(true)
            .OnComplete(() =>
            {
                // Waits 0.8 real seconds, restores normal time for the next scene, then loads
                // ResultScene.
                DOVirtual.DelayedCall(0.8f, () =>
                {
                    Time.timeScale = 1f;
                    FindFirstObjectByType<Transition>().SceneChange("ResultScene");
                })
                .SetUpdate(true);
            });
    }

    void UpdateNoteCount()
    {
        if (GameOver) return;
        // LineClear 4 to 5 gives 15 notes, 6 to 10 gives 20, 11 to 19 gives 25 and above 20 gives
        // 30; any other value keeps the current count.
        if (LineClear > 3 && LineClear <= 5) NoteCount = 15;
        else if (LineClear > 5 && LineClear <= 10) NoteCount = 20;
        else if (LineClear >= 10 && LineClear < 20) NoteCount = 25;
        else if (LineClear > 20) NoteCount = 30;

        // The time bonus per clear equals the note count, e.g. 20 seconds for a 20-note line.
        ClearAddTime = NoteCount;
    }

    public void LifeDecrease()
    {
        Camera.main.DOShakePosition(0.3f, 0.7f, 60, 100);
        UIManager.Heart.rectTransform.DOShakeAnchorPos(0.3f, 0.7f, 60, 100);
        Life -= 1;
        // A miss also costs 3 seconds, floored at 0.
        LeftTime -= 3;
        LeftTime = Mathf.Max(LeftTime, 0);

        if (Life <= 0 || LeftTime <= 0)
        {
            if (!GameOver)
            {
                GameOver = true;
                StartGameOverSequence();
            }
        }

        isMissed = true;
        UIManager.OnUIUpdate?.Invoke();
    }

    public bool Clickable = false;
    public bool GameOver = false;
    public bool isMissed = false;

    bool isEnding = false;
    public UIManager UIManager;
}
