/*
 * Turns F, J and Space presses into note judgements: each accepted press plays a sound at once
 * and, inputDelay seconds later, asks the spawner to remove a note of the matching type.
 */
using UnityEngine;

public class NoteClicker : MonoBehaviour
{
    [SerializeField] private NoteSpawner spawner;
    [SerializeField] private float inputDelay = 0.03f;

    private Animator animator;
    private bool inputLocked;

    [SerializeField] private AudioClip boopSFX;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        if (GameManager.Instance.GameOver) return;
        if (!GameManager.Instance.Clickable) return;
        if (spawner.NoteCount <= 0) return;
        // Set until the delayed judgement finishes, so presses during the delay are dropped.
        if (inputLocked) return;

        bool upPressed = Input.GetKeyDown(KeyCode.F);
        bool downPressed = Input.GetKeyDown(KeyCode.J);
        bool bigPressed = Input.GetKeyDown(KeyCode.Space);

        if (!upPressed && !downPressed && !bigPressed) return;

        inputLocked = true;

        SoundManager.instance.SFXPlay("boop", boopSFX);

        // If several keys go down in one frame, Space wins, then F.
        if (bigPressed)
            StartCoroutine(JudgeAfterDelay(NoteType.Big));
        else if (upPressed)
            StartCoroutine(JudgeAfterDelay(NoteType.Up));
        else
            StartCoroutine(JudgeAfterDelay(NoteType.Down));
    }

    System.Collections.IEnumerator JudgeAfterDelay(NoteType type)
    {
        yield return new WaitForSeconds(inputDelay);
        spawner.RemoveNote(type, animator);
        inputLocked = false;
    }
}
