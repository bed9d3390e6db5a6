/*
 * A reverse note built on DownNote, so the spawner places it high yet it counts as a Down match.
 * It scores 150, replacing DownNote's 100.
 */
using UnityEngine;

public class UpReverseNote : DownNote // 이래도 작동은 함
{
    protected override void Awake()
    {
        base.Awake();
        score = 150;
    }

    [SerializeField] GameObject snowman;

    public override void Hitted()
    {

    }

    /// <summary>
    /// A wrong input detaches and flings the snowman the same way UpNote.Hitted does.
    /// </summary>
    public override void Missed()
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
