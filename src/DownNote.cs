/*
 * Scores 100. Start switches its rigidbody off, so the note stays put until Hitted. Hitted spawns
 * a 2-second explosion, moves the sprite to the NoteETC layer, turns physics on, and flings and
 * spins the note by throwPower and rotPower. The note is removed after 1.5 seconds.
 */
using UnityEngine;

public class DownNote : Note
{
    public float throwPower;
    public float rotPower;

    Rigidbody2D rigidbody2D;

    void Start()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();

        if (rigidbody2D != null)
        {
            rigidbody2D.simulated = false;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        score = 100;
    }

    /// <summary>
    /// Empty, replacing the base effect on destroy.
    /// </summary>
    protected override void OnDestroy()
    {

    }

    public override void Hitted()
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
