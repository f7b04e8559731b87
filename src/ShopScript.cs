/*
 * Runs a skin shop over a character's SkinnedMeshRenderers. Activate opens the panel and pauses
 * LevelGenerator, NextSkin and PrevSkin show one renderer at a time, GetSkin() commits the browsed
 * skin, and Disactivate shows the committed one again and resumes play. Two shared indices drive
 * it: current_skin is committed, current_selected_skin is being browsed. A skin stays locked until
 * PlayerPrefs counts enough rewarded ad views under "ADS" plus its renderer name, and Update
 * redraws the lock or select buttons from that count every frame.
 */
using UnityEngine;

using UnityEngine.UI;
using System.Collections.Generic;

public class ShopScript : MonoBehaviour {
	private int skin_count;
	/// <summary>
	/// Index into mesh_renderer of the committed skin; current_selected_skin is reset to it when
	/// the shop opens and closes.
	/// </summary>
	private int current_skin;
	private int current_selected_skin;
	/// <summary>
	/// Ad views each skin needs, indexed like mesh_renderer, so it needs at least as many entries.
	/// </summary>
	public int[] costs;
	public List<SkinnedMeshRenderer> mesh_renderer;
	public Transform shop_panel;
	public Transform shop_button;
	public Transform b_active;
	public Transform b_disactive;
	public Button t_block;
	LevelGenerator gen;

	void Start () {
		shop_panel.gameObject.SetActive (false);
		gen = GetComponent<LevelGenerator>();
	}

	public void Activate() {
		gen.tutor_finger.gameObject.SetActive(false);
		gen.tutorial_bar.gameObject.SetActive (false);
		shop_button.gameObject.SetActive (false);
		shop_panel.gameObject.SetActive (true);
		gen.enabled = false;
		current_selected_skin = current_skin;
	}

	public void GetSkin(Transform obj) {
		mesh_renderer.Clear ();
		mesh_renderer.AddRange (obj.GetComponentsInChildren<SkinnedMeshRenderer> (true));
		// Keeps only renderers on layer 14, then shows just the committed one.
		mesh_renderer.RemoveAll (o => o.gameObject.layer != 14);
		Debug.Log ("Mesh renderers count " + mesh_renderer.Count);
		for (int i = 0; i < mesh_renderer.Count; i ++) {
			mesh_renderer [i].enabled = i == current_skin;
		}
		skin_count = mesh_renderer.Count;
	}

	public void NextSkin() {
		for (int i = 0; i < mesh_renderer.Count; i++) {
			mesh_renderer [i].enabled = false;
		}
		// Wraps around: with 3 skins, index 2 goes to 0.
		if (current_selected_skin + 1 < skin_count) {
			current_selected_skin++;
		} else {
			current_selected_skin = 0;
		}
		mesh_renderer [current_selected_skin].enabled = true;
		Debug.Log ("Current skin " + current_selected_skin);
	}

	public void PrevSkin() {
		for (int i = 0; i < mesh_renderer.Count; i++) {
			mesh_renderer [i].enabled = false;
		}
		if (current_selected_skin - 1 >= 0) {
			current_selected_skin--;
		} else {
			current_selected_skin = skin_count - 1;
		}
		mesh_renderer [current_selected_skin].enabled = true;
		Debug.Log ("Current skin " + current_selected_skin);
	}

	public void ADSForSkin() {
		AdsController.Instance ().ShowAd (AdsProvider.AdType.unskipablevideo, (bool b) => 
			{
				if (b == true) {
					int ads = PlayerPrefs.GetInt("ADS" + mesh_renderer[current_selected_skin].name);
					PlayerPrefs.SetInt("ADS" + mesh_renderer[current_selected_skin].name, ++ads);
				}
			});
	}
	
	public void GetSkin() {
		current_skin = current_selected_skin;
	}

	public void Disactivate() {
		gen.tutor_finger.gameObject.SetActive(true);
		gen.tutorial_bar.gameObject.SetActive (true);
		shop_button.gameObject.SetActive (true);
		// The browsed skin is hidden before the committed one is shown, so the committed skin
		// stays visible when both indices match.
		mesh_renderer [current_selected_skin].enabled = false;
		mesh_renderer [current_skin].enabled = true;
		shop_panel.gameObject.SetActive (false);
		gen.enabled = true;
		current_selected_skin = current_skin;
		gen.char_script.PrepareCorpse ();
	}

	void Update() {
		if (AdsController.Instance() != null) {
			t_block.interactable = AdsController.Instance ().IsAdReady (AdsProvider.AdType.unskipablevideo);
		} else {
			t_block.gameObject.SetActive(false);
		}

		int ads = PlayerPrefs.GetInt("ADS" + mesh_renderer[current_selected_skin].name);
		// Below cost, e.g. 1 of 3 views, this shows the ad button labelled "1/3" and hides both
		// select buttons; a no-ads purchase skips the lock.
		if (ads < costs[current_selected_skin] && !IAPNoAds.noAds) {
			t_block.gameObject.SetActive (AdsController.Instance () != null);
			t_block.GetComponentInChildren<Text>(true).text = ads.ToString() + "/" + costs[current_selected_skin].ToString();
			b_active.gameObject.SetActive (false);
			b_disactive.gameObject.SetActive (false);
		} else {
			b_active.gameObject.SetActive (current_skin == current_selected_skin);
			b_disactive.gameObject.SetActive (!(current_skin == current_selected_skin));
			t_block.gameObject.SetActive (false);
		}
	}
}
