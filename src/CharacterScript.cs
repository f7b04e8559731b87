/*
 * While enabled, and unless gen.IsDied() or gen.IsFinal() is true, sorts each collision: a
 * Finish-tagged object calls gen.Final(); a piece whose parent is named BadPlatforms detaches and
 * shows the corpse, reports the position to gen.Died and deactivates the character; anything else
 * sets upward velocity jump_force and calls gen.HitThePlatform().
 */
using UnityEngine;

public class CharacterScript : MonoBehaviour
{
    public float jump_force;
    public LevelGenerator gen;
    public Transform corpse; // the dead body: an inactive child while the character lives

    public void Jump()
    {
        GetComponent<Rigidbody>().velocity = Vector3.up * jump_force;
    }

    public void PrepareCorpse()
    {
        corpse.gameObject.SetActive(false);
        corpse.parent = transform;
        corpse.position = transform.position;
    }

    void OnCollisionEnter(Collision col)
    {
        if (!enabled || gen.IsDied() || gen.IsFinal()) return;

        if (col.gameObject.CompareTag("Finish"))
        {
            gen.Final();
        }
        else if (col.transform.parent != null && col.transform.parent.name == "BadPlatforms")
        {
            corpse.parent = null;
            corpse.gameObject.SetActive(true);
            gen.Died(transform.position);
            gameObject.SetActive(false);
        }
        else
        {
            Jump();
            gen.HitThePlatform();
        }
    }
}
