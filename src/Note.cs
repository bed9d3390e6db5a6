/*
 * Base note. Subclasses set score in Awake after calling base.Awake, and Score exposes it
 * read-only; Hitted and Missed do nothing unless overridden.
 */
using UnityEngine;

public class Note : MonoBehaviour
{
    public Sprite[] Sprites;
    public GameObject ExplosionEffect;
    protected int score;
    public int Score => score;
    public Vector3 EffectSpawnPos;
    SpriteRenderer SR;
    protected virtual void Awake()
    {
        SR = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// BigNote, DownNote and UpNote override this with empty bodies, and the reverse notes inherit
    /// those.
    /// </summary>
    protected virtual void OnDestroy()
    {
        Vector3 effectPos = transform.position + EffectSpawnPos;

        GameObject effect = Instantiate(ExplosionEffect, effectPos, Quaternion.identity);

        Destroy(effect, 2f);
    }

    public virtual void Hitted()
    {

    }

    public virtual void Missed()
    {

    }
}
