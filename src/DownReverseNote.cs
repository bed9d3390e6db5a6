/*
 * A reverse note built on UpNote, so the spawner places it low yet it counts as an Up match. It
 * scores 150, set after base.Awake so it replaces UpNote's 100.
 */
using UnityEngine;

public class DownReverseNote : UpNote
{
    Rigidbody2D rigidbody2D;

    void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();

        rigidbody2D.simulated = false;
    }

    protected override void Awake()
    {
        base.Awake();
        score = 150;
    }

    /// <summary>
    /// RemoveAndMove calls Missed, never Hitted, for reverse notes; this stays empty.
    /// </summary>
    public override void Hitted()
    {

    }

    public override void Missed()
    {
        GameObject effect = Instantiate(ExplosionEffect, transform.position, Quaternion.identity);
        Destroy(effect, 2f);

        GetComponent<SpriteRenderer>().sortingLayerName = "NoteETC";
        rigidbody2D.simulated = true;

        rigidbody2D.AddForce(new Vector3(0.4f, 1, 0) * throwPower, ForceMode2D.Impulse);
        rigidbody2D.AddTorque(rotPower, ForceMode2D.Impulse);
        Destroy(gameObject, 1.5f);
    }
}
