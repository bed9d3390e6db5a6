/*
 * Scores 100. Hitted spawns a 2-second explosion and detaches the snowman child so it flies free
 * of the note. It then enables the snowman's physics, flings and spins it by throwPower and
 * rotPower, and removes it after 1.5 seconds; the note object itself stays.
 */
using UnityEngine;

public class UpNote : Note
{
    public float throwPower;
    public float rotPower;

    [SerializeField] GameObject snowman;

    protected override void Awake()
    {
        base.Awake();
        score = 100;
    }

    protected override void OnDestroy()
    {

    }

    public override void Hitted()
    {
        GameObject effect = Instantiate(ExplosionEffect, transform.position, Quaternion.identity);
        Destroy(effect, 2f);

        snowman.transform.SetParent(null);

        snowman.GetComponent<SpriteRenderer>().sortingLayerName = "NoteETC";
        Rigidbody2D rig = snowman.GetComponent<Rigidbody2D>();

        rig.simulated = true;
        rig.AddForce(new Vector3(0.4f, 1, 0) * throwPower, ForceMode2D.Impulse);
        rig.AddTorque(rotPower, ForceMode2D.Impulse);
        Destroy(snowman, 1.5f);
    }

}
