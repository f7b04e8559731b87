/*
 * Shows a loading indicator, then loads the scene by build index. Each frame, enap is hidden while
 * IAPNoAds.noAds is set and shown otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour {
    public Transform loading;
    public Transform enap;
    public int scene = 1;
	// Use this for initialization
	void Start () {
        loading.gameObject.SetActive(false);	
	}
	
    public void LoadScene()
    {
        loading.gameObject.SetActive(true);
        SceneManager.LoadScene(scene);
    }

	// Update is called once per frame
	void Update () {
        if(enap!=null)
        {
            if(IAPNoAds.noAds)
            { enap.gameObject.SetActive(false); }
            else
            { enap.gameObject.SetActive(true); }
        }
	}
}
