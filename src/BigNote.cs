/*
 * Scores 200. Hitted spawns a 2-second explosion, turns on physics for the head and body, moves
 * both sprites to the NoteETC sorting layer, kicks the body up and right by (0.4, 1) times
 * pushSpeed, and removes the whole note after 2 seconds.
 */
using UnityEngine;

public class BigNote : Note
{
    protected override void Awake()
    {
        base.Awake();
        score = 200;
    }

    /// <summary>
    /// Empty, so destroying the note spawns no base-class effect.
    /// </summary>
    protected override void OnDestroy()
    {

    }

    [SerializeField] private float pushSpeed;
    [SerializeField] private GameObject head;
    [SerializeField] private Rigidbody2D headRig;
    [SerializeField] private Rigidbody2D bodyRig;
    public override void Hitted()
    {
        GameObject effect = Instantiate(ExplosionEffect, transform.position, Quaternion.identity);

        Destroy(effect, 2f);

        headRig.simulated = true;
        bodyRig.simulated = true;

        headRig.GetComponent<SpriteRenderer>().sortingLayerName = "NoteETC";
        bodyRig.GetComponent<SpriteRenderer>().sortingLayerName = "NoteETC";
        bodyRig.AddForce(new Vector3(0.4f, 1, 0) * pushSpeed, ForceMode2D.Impulse);
        Destroy(gameObject, 2f);
    }
}
