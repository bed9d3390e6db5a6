/*
 * Keeps the first instance in a static field and destroys later ones. Music on this object's
 * AudioSource fades in at Start and fades by volume over Duration. SFXPlay plays each clip on a
 * new temporary object that is removed after the clip's length.
 */
using DG.Tweening;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    public float Duration;

    AudioSource AS;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        AS = GetComponent<AudioSource>();
        BGMFadeIn();
    }

    public void BGMFadeIn()
    {
        AS.DOFade(1, Duration);
    }

    public void BGMFadeOut()
    {
        AS.DOFade(0, Duration);
    }

    public void SFXPlay(string sfxName, AudioClip clip)
    {
        Debug.Log("사운드 불러오기 시작");
        GameObject sfxObject = new GameObject(sfxName + "Sound");

        AudioSource AS = sfxObject.AddComponent<AudioSource>();

        AS.clip = clip;
        AS.Play();
        Destroy(sfxObject, clip.length);
    }
}
