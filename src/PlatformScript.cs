/*
 * Breaks a block apart when a collider on layer 11 stays in its trigger below the block's centre.
 * The pass is reported to gen, pieces on layer 8 are hidden, and the rest are launched upward.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformScript : MonoBehaviour {

    public LevelGenerator gen;
    private Rigidbody[] rigids;
    private Collider collider;

    private List<Collider> colliders=new List<Collider>();

	// Use this for initialization
	void Start () {
        rigids = transform.GetComponentsInChildren<Rigidbody>();
        for(int i=0;i<rigids.Length;i++)
        {
            colliders.Add(rigids[i].GetComponent<Collider>());
        }
        collider = GetComponent<Collider>();
	}
	
    public void Explosion(Transform col)
    {
        if(col!=null && col.gameObject.layer == 11 && !gen.IsDied())
        {
            // Turning off its own collider stops OnTriggerStay from calling again, so each block
            // scores once.
            collider.enabled = false;
            gen.PassPlatform(transform);
            for(int i=0;i< rigids.Length;i++)
            {
                // Pieces on layer 8 are only hidden. The others move to layer 12, become dynamic
                // and get an upward impulse.
                if (rigids[i] != null && rigids[i].gameObject.layer==8)
                {
                    rigids[i].gameObject.SetActive(false);
                    continue;
                }

                if (rigids[i] != null)
                {

                    rigids[i].gameObject.layer = 12;
                    rigids[i].isKinematic = false;
                    rigids[i].AddForce(Vector3.up * 10, ForceMode.Impulse);
                }
            }
        }
    }

    void OnTriggerStay(Collider col)
    {
        if(col.transform.position.y< transform.position.y && collider.enabled)
        Explosion(col.transform);
    }
}
