using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class NoteSpawner : MonoBehaviour
{
    [Header("노트 타입")]
    [SerializeField] private GameObject upNotePrefab;
    [SerializeField] private GameObject downNotePrefab;
    [SerializeField] private GameObject bigNotePrefab;
    [SerializeField] GameObject[] reverseNotes;

    [Header("스폰 관련")]
    [SerializeField] private GameObject garodungObject;
    [SerializeField] private Transform mainTarget;
    [SerializeField] private Transform player;
    [SerializeField] private WorldPositionManager positionManager;

    [SerializeField] AudioClip newMapClip;

    [SerializeField] AudioClip hittedClip;
    [SerializeField] AudioClip shockedClip;
    [SerializeField] AudioClip placeClip;
    [SerializeField] AudioClip hitClip;
    [SerializeField] private float spawnerOffsetY;

    List<Note> notes = new List<Note>();

    NoteRandomizer randomizer;
    Vector3 pos;

    public int NoteCount => notes.Count;
    /// <summary>
    /// Set while a new line is set up and cleared when the player's dash ends, so Update does not
    /// start another line mid-move.
    /// </summary>
    bool isSpawning = false;

    void Start()
    {
        randomizer = new NoteRandomizer();

        positionManager.OnWorldReset += OnReset;

        FirstSpawnNotes(randomizer.RandomNote(GameManager.Instance.NoteCount));
    }

    void Update()
    {
        // A line ends once every note has been judged and removed; only then does the next line
        // start.
        if (isSpawning || notes.Count > 0) return;

        isSpawning = true;

        GameManager.Instance.AddLineClear();

        Vector3 finalEndPos = player.position;
        positionManager.ResetWorld();

        // If ResetWorld moves the player from x 120 to 0, resetJump is 120 and the player keeps x
        // 0 with its earlier y and z.
        float resetJump = finalEndPos.x - player.position.x;
        player.position = finalEndPos - new Vector3(resetJump, 0, 0);

        // The new line starts 50 units ahead, and garodungObject is placed 4.1 units short of that
        // point.
        float ePos = player.position.x + 50f;
        float garodungPosX = ePos - 4.1f;

        Vector3 garodungPos = garodungObject.transform.position;
        garodungPos.x = garodungPosX;
        garodungObject.transform.position = garodungPos;

        int[] rndArr = randomizer.RandomNote(GameManager.Instance.NoteCount);
        OnlySpawnNote(rndArr, new Vector3(ePos, spawnerOffsetY, 0));
        player.GetComponentInChildren<Animator>().Play("nextMove", 0, 0);
        player.DOKill();
        SoundManager.instance.SFXPlay("newmap", newMapClip);
        player.DOMoveX(ePos, 0.3f).SetEase(Ease.OutCirc)
            .OnComplete(() =>
            {

                isSpawning = false;
            });
    }

    private void OnReset()
    {
        // Notes are re-laid from the player's new position, keeping their y and z: the first at
        // player x + 10, then every 8 units, e.g. 10, 18, 26.
        mainTarget.position = player.position;

        int i = 0;
        foreach (Note n in notes)
        {
            Vector3 p = n.transform.position;

            p = new Vector3(mainTarget.position.x + 10, p.y, p.z);
            p.x += (i * 8);

            n.transform.position = p;
            i++;
        }
    }

    public void FirstSpawnNotes(int[] arr)
    {

        // The world is reset first, so every placement below uses the player's post-reset x.
        positionManager.ResetWorld();
        float garodungPosX = player.position.x - 4.1f;

        Vector3 garodungPos = garodungObject.transform.position;
        garodungPos.x = garodungPosX;
        garodungObject.transform.position = garodungPos;

        foreach (Note n in notes)
        {
            if (n != null)
            {
                Destroy(n.gameObject);
            }
        }

        notes.Clear();
        mainTarget.position = new Vector3(player.position.x, spawnerOffsetY, 0);

        pos = new Vector3(mainTarget.position.x + 10f, 0, 0);
        for (int i = 0; i < arr.Length; i++)
        {
            // Reset for each note because SpawnNote overwrites y for up and down notes; big notes
            // rely on it staying 0.
            pos.y = 0;

            SpawnNote(arr[i]);
            pos.x += 8f;
        }
    }

    public void OnlySpawnNote(int[] arr, Vector3 end)
    {
        foreach (Note n in notes)
        {
            if (n != null)
            {
                Destroy(n.gameObject);
            }
        }

        notes.Clear();
        mainTarget.position = end;
        pos = new Vector3(mainTarget.position.x + 10f, 0, 0);
        for (int i = 0; i < arr.Length; i++)
        {
            pos.y = 0;

            SpawnNote(arr[i]);
            pos.x += 8f;
        }
    }

    void SpawnNote(int i)
    {
        GameObject note = this.gameObject;

        // Code 0 gives a down note at y -4, 1 an up note at y 4, 2 a big note at y 0, and any
        // other value a random reverse prefab.
        if (i == 0)
        {
            pos.y = -4;
            note = Instantiate(downNotePrefab, transform);
        }
        else if (i == 1)
        {
            pos.y = 4;
            note = Instantiate(upNotePrefab, transform);

        }
        else if (i == 2)
        {
            note = Instantiate(bigNotePrefab, transform);
        }
        else
        {
            note = Instantiate(reverseNotes[Random.Range(0, reverseNotes.Length)], transform);

            // A DownReverseNote sits low like a down note; any other reverse note sits high.
            if (note.GetComponent<Note>() as DownReverseNote != null)
            {
                pos.y = -4;
            }
            else
            {
                pos.y = 4;
            }
        }

        note.transform.position = pos;

        notes.Add(note.GetComponent<Note>());
    }

    public void RemoveNote(NoteType type, Animator animator)
    {
        // Only Down, Up and Big inputs are judged; other NoteType values do nothing.
        if (type == NoteType.Down)
            NoteJudger<DownNote>(animator, type);
        else if (type == NoteType.Up)
            NoteJudger<UpNote>(animator, type);
        else if (type == NoteType.Big)
            NoteJudger<BigNote>(animator, type);
    }

    void RemoveAndMove(Note n, bool isRight = false)
    {


        // Assumes n is notes[0], which is what NoteJudger passes.
        notes.RemoveAt(0);
        // Reverse notes are flung only when the input was wrong, while every normal note is thrown
        // by Hitted whether the input was right or not.
        if (n as UpReverseNote != null || n as DownReverseNote != null)
        {
            if (!isRight)
            {
                n.Missed();
            }
        }
        else
        {
            n.Hitted();
        }

        // Steps 8 units, the note spacing, so the player faces the next note; a running step or
        // dash is completed first, so the step starts from where it ends.
        player.DOKill(true);
        Vector3 targetPos = player.position + (Vector3.right * 8f);
        player.DOMove(targetPos, 0.2f)
          .SetEase(Ease.OutQuad)
          .OnComplete(() => player.position = targetPos);

    }

    private void NoteJudger<T>(Animator animator, NoteType type) where T : Note
    {
        Note firstNote = notes[0];

        // Reverse notes invert placement. DownReverseNote derives from UpNote and UpReverseNote
        // from DownNote, so a note placed low matches the Up input and one placed high matches
        // Down. A match saves the note; a mismatch costs a life and the note is flung.
        if ((firstNote as DownReverseNote != null) || (firstNote as UpReverseNote != null))
        {
            T matchNote = notes[0] as T;

            if (matchNote != null)
            {
                Debug.Log("점수 증가!");
                SoundManager.instance.SFXPlay("Placed", placeClip);
                PlayAnimation(NoteType.Ignore, animator);
                GameManager.Instance.AddScore(matchNote.Score);
                GameManager.Instance.savedSnowman += 1;
                // Passes isRight so the saved note is not flung; the early return skips the second
                // RemoveAndMove.
                RemoveAndMove(firstNote, true);
                return;
            }
            else
            {
                Debug.Log("체력 감소!");
                SoundManager.instance.SFXPlay("Punch", hitClip);
                SoundManager.instance.SFXPlay("shocked", shockedClip);
                PlayAnimation(NoteType.IgnoreBreak, animator);
                GameManager.Instance.mistakeSnowman += 1;
                GameManager.Instance.LifeDecrease();
            }
        }
        else
        {
            // A normal note is cleared by any input; only a matching type scores, and a mismatch
            // costs a life.
            T matchNote = firstNote as T;

            if (matchNote != null)
            {
                Debug.Log("점수 증가!");
                SoundManager.instance.SFXPlay("Punch", hitClip);
                PlayAnimation(type, animator);
                GameManager.Instance.crashedSnowman += 1;
                GameManager.Instance.AddScore(matchNote.Score);
            }
            else
            {
                Debug.Log("체력 감소!");
                SoundManager.instance.SFXPlay("hitted", hittedClip);
                PlayAnimation(NoteType.None, animator);
                GameManager.Instance.LifeDecrease();
            }

        }

        RemoveAndMove(firstNote);
    }

    private void PlayAnimation(NoteType type, Animator animator)
    {
        // Each state restarts from time 0 on layer 0; NoteType.None and any other unlisted value
        // play miss.
        switch (type)
        {
            case NoteType.Up:
                animator.Play("topAttack", 0, 0);
                break;

            case NoteType.Down:
                animator.Play("downAttack", 0, 0);
                break;

            case NoteType.Big:
                animator.Play("bigAttack", 0, 0);
                break;
            case NoteType.Ignore:
                animator.Play("ignore", 0, 0);
                break;
            case NoteType.IgnoreBreak:
                animator.Play("mistake", 0, 0);
                break;
            default:
                animator.Play("miss", 0, 0);
                break;
        }
    }
}
