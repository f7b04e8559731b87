using UnityEngine;
using UnityEngine.UI;

public class NoAdsSpriteSwap : MonoBehaviour {
    public Sprite ads;
    public Sprite noads;

    private Image im;
	// Use this for initialization
	void Start () {
        im = transform.GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () {
	    if(IAPNoAds.noAds)
        {
            im.sprite = noads;
        }
        else
        {
            im.sprite = ads;
        }
	}
}
