/*
 * Builds a vertical tower of platform blocks around a base, then runs one play session: an
 * orbiting camera intro, a tutorial wait, a run-up and jump, and drag input that spins the tower
 * while the character falls through it. GenerateLevel resets every per-run field and rebuilds the
 * tower and the character. Blocks report back through PassPlatform, while HitThePlatform, Died and
 * Final are public callbacks that change the score and the end state. Update reads those flags
 * each frame, counts down dead_otkat before showing the win or final panel, and restarts by itself
 * when the revive timer drains. Only the best score and the current level persist, in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelGenerator : MonoBehaviour
{
    public List<Transform> part_prefabs; //cписок префебов блоков уровня
    /// <summary>
    /// Recomputed by every GenerateLevel as min_map_length + now_level, so level 3 gives 18 and 17
    /// blocks are spawned.
    /// </summary>
    private int map_length = 5;
    /// <summary>
    /// Also fixes the size of the floating score-label pool built in GenerateLevel.
    /// </summary>
    private int min_map_length = 15;
    /// <summary>
    /// Width of the random window of prefab indices, which starts at now_level - 1. The integer
    /// Random.Range excludes its top, so at level 1 with 4 the indices are 0 to 3.
    /// </summary>
    public int hard_range = 4;
    public Transform end_platform;

    /// <summary>
    /// Blocks from the last build, destroyed on the next GenerateLevel. Some entries may already
    /// have been destroyed by PassPlatform.
    /// </summary>
    private List<Transform> t_blocks = new List<Transform>(); //сгенерированные
    public Transform p_base;
    /// <summary>
    /// Scaled base instance that every block is parented to, so rotating it in Update turns the
    /// whole tower.
    /// </summary>
    private Transform main_base;
    public Color origin;

    public Material base_mat;
    public Material platform_mat;
    public Material bad_mat;

    public Image back;

    public float cam_distance = 5f;
    public float move_cam_speed = 0.5f;
    public Transform charackter;
    private Renderer char_obj;
    [HideInInspector]
    public Animator char_anim;

    /// <summary>
    /// Starts at 20 times cam_distance and is eased toward cam_distance during the intro, which
    /// ends once it is at most twice cam_distance.
    /// </summary>
    private float now_cam_distance;
    private Quaternion cam_origin_rotation;
    private float start_time;
    private bool epic_start = true;

    private bool game_start;
    private bool is_jump;
    private bool mouse_pressed;

    /// <summary>
    /// True for restarts. Update then skips the orbiting intro and starts play at once if the press
    /// is still held.
    /// </summary>
    private bool game_regen;

    private Vector3 mouse_start;
    /// <summary>
    /// This object's pose, captured on each intro frame and put back when a restart regenerates the
    /// level.
    /// </summary>
    private Vector3 pre_game_cam_position;
    private Quaternion pre_game_cam_rotation;

    [HideInInspector]
    public CharacterScript char_script;
    private int passed_platforms;
    private Transform last_platform;
    public Image progress_bar;

    private bool is_died;
    private bool final;

    public Button b_shop;
    public Button b_pause;

    public Text t_scores;
    private int scores;

    /// <summary>
    /// Platforms passed in a row since the last HitThePlatform; it drives the growing score per
    /// pass.
    /// </summary>
    private int success_pass;

    /// <summary>
    /// Number of Restart calls, used to space out skippable ads.
    /// </summary>
    private int ads_shown;

    public Text add_scores_prefab;
    /// <summary>
    /// Reusable floating +N labels, cycled through by score_pool_index and animated in Update.
    /// </summary>
    private List<Text> add_score_pool = new List<Text>();
    private int score_pool_index;

    public GameObject win_panel;
    public GameObject final_panel;

    public Text win_panel_scores;
    public Text final_panel_scores;

    /// <summary>
    /// Score at death, kept because Died zeroes scores; RestartForAds gives it back.
    /// </summary>
    private int memory_scores;

    public Image ADSLiveAmount;
    public Image ADSTimer;

    private int ads_otkat = 3;

    /// <summary>
    /// Set after a revive and cleared by GenerateLevel. While it is set the revive button stays
    /// hidden, so a level allows one revive.
    /// </summary>
    private bool Jesus;
    private Vector3 dead_pos;

    public Text t_level;
    public Button shop_button;

    public Image im_now_level;
    public Image im_next_level;
    public Text t_now_level;
    public Text t_next_level;

    public Transform loading;
    public Text new_record;
    /// <summary>
    /// Seconds left before the final or win panel appears; Died and Final both set it to 1.5.
    /// </summary>
    private float dead_otkat;

    public RectTransform tutorial_bar;
    public RectTransform tutor_finger;
    public RectTransform canvas;

    private int now_level = 1;

    void Start()
    {
        // Direction the play camera eases back toward: this object's starting rotation turned 180
        // degrees around Y.
        cam_origin_rotation = Quaternion.Euler(transform.rotation.eulerAngles + new Vector3(0f, 180f, 0f)); 
        // The first build is not a restart, so colors are randomized and the intro orbit runs.
        GenerateLevel(false, false);
        loading.gameObject.SetActive(false);
        t_scores.text="0";
        scores = 0;
    }

    public void SetPauseMod(bool mode)
    {
        b_pause.gameObject.SetActive(!mode);
    }
    
    /// <summary>
    /// Resets every per-run field and rebuilds the character and tower. With regen true, the
    /// palette and start_time are kept, the saved pre-game pose is restored and Update skips the
    /// intro; otherwise new colors are picked. It must run before Update, which dereferences
    /// char_anim, char_obj and main_base.
    /// </summary>
    public void GenerateLevel(bool regen=false, bool add=true)
    {
        tutor_finger.gameObject.SetActive(false);
        tutorial_bar.gameObject.SetActive(false);

        t_scores.text = scores.ToString();

        Jesus = false;

        // The level comes from PlayerPrefs and defaults to 1 on first launch.
        now_level = PlayerPrefs.GetInt("NowLevel", 1);
        t_level.gameObject.SetActive(true);
        t_level.text = "Best: " + PlayerPrefs.GetInt("Best");
        // GetInt returns 0 when no best was saved, so the label stays hidden until a best above
        // zero exists.
        if (PlayerPrefs.GetInt("Best") <= 0) { t_level.gameObject.SetActive(false); }

        t_now_level.text = now_level.ToString();
        t_next_level.text = (now_level+1).ToString();

        map_length = min_map_length + now_level;

        final_panel.gameObject.SetActive(false);
        win_panel.gameObject.SetActive(false);

        score_pool_index = 0;
        final = false;
        SetPauseMod(true);
        b_shop.gameObject.SetActive(false);
        success_pass = 0;
        is_died = false;
        progress_bar.fillAmount = 0;    //статус бар
        im_now_level.fillAmount = 1;
        im_next_level.fillAmount = 0;
        passed_platforms = 0;
        game_regen = regen;
        epic_start = true;
        game_start = false;
        is_jump = false;
        mouse_pressed =false;

        // Destroys the old labels and makes min_map_length fresh hidden copies with the prefab's
        // parent and pose, so the pool never grows across builds.
        for (int i=0;i< add_score_pool.Count;i++)
        {
            Destroy(add_score_pool[i].gameObject);
        }
        add_score_pool.Clear();
        for (int i = 0; i < min_map_length; i++)
        {
            add_score_pool.Add(Instantiate(add_scores_prefab, add_scores_prefab.transform.position, add_scores_prefab.transform.rotation, add_scores_prefab.transform.parent));
            add_score_pool[i].gameObject.SetActive(false);
        }

        if (regen)
        {

        }          
        else
        {
            // Only a new level gets a new palette and restarts the orbit clock; restarts keep
            // both.
            RandomizeColor();
            start_time = 0;  
            
        }

        // char_anim is null on the first build. After that, the old character goes through
        // PrepareCorpse and is then destroyed.
        if (char_anim!=null) { char_script.PrepareCorpse(); Destroy(char_anim.gameObject); }

        // Walks from the end, and skips entries that PassPlatform already destroyed.
        for (int i= t_blocks.Count - 1; i >= 0; i--)
        {
            if(t_blocks[i] != null)
             Destroy(t_blocks[i].gameObject);           
        }
        if (main_base != null) Destroy(main_base.gameObject);
        t_blocks.Clear();

        // Sorts in place by difficulty. Prefabs without a BadPlatforms child come first, ranked by
        // GoodPlatforms child count, then the rest ranked by BadPlatforms child count. Prefabs
        // lacking BadPlatforms must have a GoodPlatforms child. Index 0 is then the easiest
        // prefab, and the level window below slides up this list.
        part_prefabs.Sort((x, y) => {
            Transform xT = x.Find("BadPlatforms");
            Transform yT = y.Find("BadPlatforms");

            if (xT == null && yT != null) return -1;
            else if (yT == null && xT != null) return 1;
            else if (yT == null && xT == null) return x.Find("GoodPlatforms").childCount.CompareTo(y.Find("GoodPlatforms").childCount);
            else return xT.childCount.CompareTo(yT.childCount);
        });

        // Height of the base prefab's bounds, used as the vertical gap between blocks and to scale
        // the jump force.
        float size = p_base.GetComponent<Renderer>().bounds.size.y;
        Transform new_block = null;
        Transform m_base = Instantiate(p_base, new Vector3(0f, 0f, 0f), Quaternion.Euler(-90, 0, 0));
        // The base is turned -90 degrees around X so its local Z stands vertical, and it is
        // stretched along Z once per block. With map_length 16, that is 15 times the prefab's Z
        // scale.
        m_base.localScale= new Vector3(p_base.localScale.x,p_base.localScale.y, p_base.localScale.z*(map_length-1));
        Debug.Log("From" + (now_level - 1).ToString() + " To" + (now_level - 1 + hard_range).ToString());

        // Stacks map_length - 1 blocks at heights i * size. The bottom block is always
        // end_platform and the top one is always part_prefabs[0]. The others come from the level
        // window, clamped to the list: at level 20 with 10 prefabs and hard_range 4,
        // Random.Range(19, 23) is clamped to 9, so every middle block is the last prefab.
        for (int i = 0; i < map_length-1; i++)
        {
            Transform cur_block = (i == 0) ? end_platform : part_prefabs[Mathf.Clamp(Random.Range(now_level - 1, now_level - 1 + hard_range), 0, part_prefabs.Count - 1)];
            if(i==map_length-2)
            {
                cur_block = part_prefabs[0];
            }
            // The integer Random.Range gives a whole-degree yaw from 0 to 359.
            new_block=Instantiate(cur_block, new Vector3(0f, i * size, 0f), Quaternion.Euler(0f, Random.Range(0, 360), 0f));
            new_block.parent = m_base;
            // Each block prefab must carry a PlatformScript, which reports passes back here.
            new_block.GetComponent<PlatformScript>().gen=this;
            t_blocks.Add(new_block);
        }
        Debug.Log("Map count "+ t_blocks.Count);
        main_base = m_base;

        // The character spawns at a height equal to the scaled base's bounds height.
        Transform new_char = Instantiate(charackter, new Vector3(0f, m_base.GetComponent<Renderer>().bounds.size.y, 0f), new Quaternion());
        char_obj = new_char.GetComponentInChildren<Renderer>();
        // The camera starts above and behind the character. now_cam_distance then starts 20 times
        // wider, so the intro orbit zooms in from far away.
        Camera.main.transform.position = char_obj.transform.position + Vector3.up * char_obj.bounds.size.y / 2f + new Vector3(0f, cam_distance / 2f, -cam_distance)*2f;
        now_cam_distance = cam_distance*20f;
        // The prefab must keep its Animator, Rigidbody and CharacterScript on the parent of its
        // first child Renderer.
        char_anim = char_obj.transform.parent.GetComponent<Animator>();
        // Picks one of four intro animations, 0 to 3.
        char_anim.SetInteger("EpicMove", Random.Range(0, 4));
        // Physics stays off until Update's jump phase clears isKinematic.
        char_anim.GetComponent<Rigidbody>().isKinematic = true;

        // Jump strength scales with block height: twice the base height.
        char_anim.GetComponent<CharacterScript>().jump_force = size * 2;
        if(regen)
        {
            // Restores the pose saved during the intro, so a restart begins from the same view.
            transform.position = pre_game_cam_position;
            transform.rotation = pre_game_cam_rotation;
        }

        char_script = char_anim.GetComponent<CharacterScript>();
        char_script.gen = this;
        // ShopScript on this object applies the selected skin to the new character.
        GetComponent<ShopScript>().GetSkin(char_script.transform);

        loading.gameObject.SetActive(false);
    }

    /// <summary>
    /// Win state: fills the progress bars, arms the 1.5 s delay that Update counts down before
    /// opening win_panel, and drops the held drag.
    /// </summary>
    public void Final()
    {
        char_anim.SetTrigger("End");
        win_panel_scores.text = scores.ToString();
        final = true;
        progress_bar.fillAmount = 1f;
        im_now_level.fillAmount = 0;
        im_next_level.fillAmount = 1f;
        dead_otkat = 1.5f;
        mouse_pressed = false;
    }

    public bool IsFinal()
    {
        return final;
    }

    /// <summary>
    /// Shows a skippable ad on every ads_otkat-th restart after the first. With 3, that happens
    /// when the counter reads 3, 6 or 9 before incrementing, that is on the 4th, 7th and 10th
    /// calls. The level is then rebuilt as a restart.
    /// </summary>
    public void Restart()
    {
        if (!IAPNoAds.noAds)
        {
            Debug.Log("Show ads" + ads_shown);
            if (ads_shown % ads_otkat == 0 && ads_shown != 0 && !IAPNoAds.noAds)
            {
              AdsController.Instance().ShowAd(AdsProvider.AdType.skipablevideo, null);
            }
        }
        ads_shown++;
            
        GenerateLevel(true,true);
    }

    /// <summary>
    /// Saves the next level, then rebuilds it fresh with new colors and the intro. Update hides
    /// loading again on its next frame.
    /// </summary>
    public void NextLevel()
    {
        now_level++;
        if (!IAPNoAds.noAds)
        {
            AdsController.Instance().ShowAd(AdsProvider.AdType.skipablevideo, null);
        }

        PlayerPrefs.SetInt("NowLevel", now_level);
        GenerateLevel(false, false);
        loading.gameObject.SetActive(true);
    }

    /// <summary>
    /// Records a strictly higher best in PlayerPrefs and fills the revive timer that Update drains.
    /// It also keeps the score for a revive and zeroes the live one.
    /// </summary>
    public void Died(Vector3 dead_pos_)
    {
        if (scores> PlayerPrefs.GetInt("Best"))
        { PlayerPrefs.SetInt("Best", scores);new_record.gameObject.SetActive(true); }
        else
        { new_record.gameObject.SetActive(false); }

        ADSLiveAmount.fillAmount = 1f;
        is_died = true;
        
        final_panel_scores.text = scores.ToString();
        dead_pos = dead_pos_;
        memory_scores = scores;
        scores = 0;
        dead_otkat = 1.5f;
    }

    public bool IsDied()
    {
        return is_died;
    }

    /// <summary>
    /// Revives the character at dead_pos with the saved score. With ads, this happens only if the
    /// unskippable ad's callback reports true; without ads, it happens at once. Setting Jesus hides
    /// the revive button for the rest of the level.
    /// </summary>
    public void RestartForAds()
    {
        if (!IAPNoAds.noAds)
        {
            AdsController.Instance().ShowAd(AdsProvider.AdType.unskipablevideo, (bool b) =>
            {
                if (b)
                {
                    is_died = false;
                    Jesus = true;
                    char_script.gameObject.SetActive(true);
                    char_script.PrepareCorpse();
                    char_script.transform.position = dead_pos;
                    final_panel.gameObject.SetActive(false);
                    char_anim.Play("Falling");
                    scores = memory_scores;
                    char_script.Jump();
                }
            });
        }
        else
        {
            Jesus = true;

            is_died = false;
            char_script.gameObject.SetActive(true);
            char_script.PrepareCorpse();
            char_script.transform.position = dead_pos;
            final_panel.gameObject.SetActive(false);
            char_anim.Play("Falling");
            scores = memory_scores;
            char_script.Jump();
        }
    }

    /// <summary>
    /// Breaks the pass streak, so the next pass scores 2 again.
    /// </summary>
    public void HitThePlatform()
    {
        success_pass = 0;
    }

   public void PassPlatform(Transform obj)
    {
        // The Nth pass in a streak scores 2N, so three passes without a hit give 2 + 4 + 6 = 12.
        int add_score = 2 * ++success_pass;
        scores +=add_score;
        t_scores.text = scores.ToString();
        add_score_pool[score_pool_index].gameObject.SetActive(true);
        add_score_pool[score_pool_index].text ="+"+ add_score.ToString();
        add_score_pool[score_pool_index].transform.localPosition = add_scores_prefab.transform.localPosition;
        
        // The index wraps to 0 after the last label, reusing the oldest one.
        if (score_pool_index + 1 < add_score_pool.Count)
        {
            ++score_pool_index;
        }
        else
        {
            score_pool_index = 0;
        }

        // Destroys the previously passed block rather than this one. It does so only once a block
        // was passed before and the animator is enabled.
        if (passed_platforms>0 && last_platform!=null && char_anim.enabled  ) { Destroy(last_platform.gameObject); }
        last_platform = obj;
        passed_platforms++;

        // Progress is the share of blocks passed: with map_length 16 there are 15 blocks, so 5
        // passes give about 0.33.
        float val = (float)passed_platforms / (map_length-1);
        progress_bar.fillAmount = val;
        im_now_level.fillAmount = 1f-val;
        im_next_level.fillAmount = val;
    }

    /// <summary>
    /// Picks a random hue at full saturation and value 0.8, then derives the platform, bad, base
    /// and background colors from it. The materials are shared assets, so every object using them
    /// changes color. Half the time the platforms are dark gray instead of a tinted shade.
    /// </summary>
    public void RandomizeColor()
    {
        origin = Color.HSVToRGB(Random.Range(0f, 1f), 1f, 0.8f);
        
        float h, s, v;
        Color.RGBToHSV(origin, out h, out s, out v);
        bool gray_platforms = Random.Range(0, 2) == 1;
        platform_mat.color = (gray_platforms)?(Color.white*0.2f):Color.HSVToRGB(h, s - 0.3f, v-0.3f );
        bad_mat.color = Color.HSVToRGB(h + 0.15f, s - 0.3f, v + 0.2f );
        base_mat.color = Color.HSVToRGB(h, 0.3f, v);
        back.color = Color.HSVToRGB(h - 0.15f, 0.2f, v + 0.2f);
    }

    void Update()
    {
        // Time scale is forced back to 1 every frame.
        Time.timeScale = 1;

        // After a death, waits out dead_otkat and then opens the final panel.
        if (is_died)
        {
            if (dead_otkat>0)
            {
                dead_otkat -= Time.deltaTime;
            }
            else
            {
                final_panel.gameObject.SetActive(true);
            }
        }

        // The same countdown after Final opens the win panel.
        if( final )
        {
            if (dead_otkat > 0)
            {
                dead_otkat -= Time.deltaTime;
            }
            else
            {
                win_panel.gameObject.SetActive(true);
            }
        }
        // Since loading is hidden every frame, NextLevel's loading view lasts at most until this
        // point.
        loading.gameObject.SetActive(false);
        // While the final panel is open, the revive button is clickable only when an unskippable
        // ad is ready, unless ads are off or no AdsController exists. ADSLiveAmount drains by 1/5
        // per second, so after about 5 seconds the level restarts by itself.
        if (is_died && final_panel.activeSelf)
        {
            if (!IAPNoAds.noAds)
            {
                if (AdsController.Instance() != null)
                {
                    ADSTimer.GetComponent<Button>().interactable = AdsController.Instance().IsAdReady(AdsProvider.AdType.unskipablevideo);
                }
                else
                {
                    ADSTimer.GetComponent<Button>().interactable = true;
                }

            }
            else
            {
                ADSTimer.GetComponent<Button>().interactable = true;
            }
           
            ADSTimer.gameObject.SetActive(!Jesus);
            if (ADSLiveAmount.fillAmount > 0)
            {
                ADSLiveAmount.fillAmount -= Time.deltaTime / 5f;
                // Pulses the revive button between scale 1.0 and 1.2, since (sin + 1) / 10 ranges
                // from 0 to 0.2.
                ADSTimer.transform.localScale = Vector3.one * (1 + (Mathf.Sin(Time.time * 3) + 1) / 10);
            }
            else
            {
                GenerateLevel(true,true);
            }
        }

        // Active labels rise 200 units per second toward the score text and fade linearly.
        // Starting at y 0 with the score at 400, a label at y 100 has alpha 0.75. When it arrives,
        // the label is hidden and moved back to the prefab's spot.
        for (int i=0;i< add_score_pool.Count;i++)
        {
            if(add_score_pool[i].gameObject.activeSelf)
            {
                add_score_pool[i].enabled = true;
                if(add_score_pool[i].transform.localPosition.y< t_scores.transform.localPosition.y )
                {
                    add_score_pool[i].transform.localPosition = new Vector3(add_score_pool[i].transform.localPosition.x, add_score_pool[i].transform.localPosition.y+ Time.deltaTime*200, add_score_pool[i].transform.localPosition.z);
                    add_score_pool[i].color = new Color(add_score_pool[i].color.r, add_score_pool[i].color.g, add_score_pool[i].color.b, (t_scores.transform.localPosition.y- add_score_pool[i].transform.localPosition.y)/ (t_scores.transform.localPosition.y - add_scores_prefab.transform.localPosition.y));
                }
                else
                {
                    add_score_pool[i].gameObject.SetActive(false);
                    add_score_pool[i].transform.localPosition = add_scores_prefab.transform.localPosition;
                }

            }
        }

        if(Input.GetKeyUp(KeyCode.Mouse0))
        {
            mouse_pressed = false;
        }
        // A press counts only in the lower half of the screen, since mouse y is measured from the
        // bottom.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            if (Input.mousePosition.y < Screen.height / 2)
            {
                mouse_start = Input.mousePosition;
                mouse_pressed = true;
            }
        }

        // Intro: unless restarting, the camera orbits the character while closing in. It ends when
        // the distance reaches twice cam_distance, which also starts the character's intro move.
        if (epic_start)
        {
            bool epic_end = false;
            if (now_cam_distance / cam_distance <= 2f || game_regen)
            {
                if (char_anim.isActiveAndEnabled) char_anim.SetBool("StartEpicMove", true);
                epic_end = true;
            }

            if (!epic_end)
            {
                start_time += Time.deltaTime;
                float ts = start_time * move_cam_speed * 2f * ((epic_end) ? 1 : 2);

                now_cam_distance = Mathf.Lerp(now_cam_distance, cam_distance, Time.deltaTime * move_cam_speed * ((epic_end) ? 1 : 2));

                Camera.main.transform.position = char_obj.transform.position + Vector3.up * char_obj.bounds.size.y * 2f + new Vector3(Mathf.Sin(ts), 0, Mathf.Cos(ts)) * now_cam_distance;
                Camera.main.transform.rotation = Quaternion.LookRotation(char_obj.transform.position - Camera.main.transform.position);

                pre_game_cam_position = transform.position;
                pre_game_cam_rotation = transform.rotation;
            }
            else if (!game_start)
            {
                // Waiting for the first touch, the tutorial finger swings across 80% of the bar's
                // width. Play starts on a new lower-half press, or right away on a restart while
                // the press is still held.
                tutor_finger.localPosition = new Vector3(Mathf.Sin(Time.time)* tutorial_bar.sizeDelta.x/2*0.8f, tutor_finger.localPosition.y, tutor_finger.localPosition.z);
                tutor_finger.gameObject.SetActive(true);
                tutorial_bar.gameObject.SetActive(true);
                b_shop.gameObject.SetActive(true);
                if ((Input.GetKeyDown(KeyCode.Mouse0) && Input.mousePosition.y < Screen.height / 2) || (game_regen && mouse_pressed))
                    game_start = true;                
            }
        }

        if (game_start)
        {
            if (is_jump)
            {
                tutor_finger.gameObject.SetActive(false);
                tutorial_bar.gameObject.SetActive(false);
                if (Input.GetKey(KeyCode.Mouse0) && mouse_pressed && char_anim.enabled && !is_died && !final)
                {              
                    // Rotates the tower around the base's vertical local axis by half the
                    // horizontal drag, so a 10 px move left turns it 5 degrees. Lerp clamps its
                    // factor to 1, so any move of a pixel or more snaps mouse_start to the
                    // pointer, and each frame uses only that frame's movement.
                    main_base.Rotate(0, 0, (mouse_start.x - Input.mousePosition.x) * 0.5f);
                    mouse_start = Vector3.Lerp(mouse_start, Input.mousePosition, Mathf.Abs(mouse_start.x - Input.mousePosition.x));
                }
                // The camera follows above the character, eases faster the quicker its rigidbody
                // moves, and snaps into place once within 0.5 units.
                float speed = move_cam_speed / 20f;
                if (char_anim.enabled && !final)
                {
                    Vector3 new_pos = char_obj.transform.position + Vector3.up * char_obj.bounds.size.y / 2f + new Vector3(0f, cam_distance / 4f, cam_distance)*5f;
                    if (Vector3.Distance(transform.position, new_pos) > 0.5f )
                    {
                        transform.position = Vector3.Lerp(transform.position, new_pos, ((speed + char_anim.transform.GetComponent<Rigidbody>().velocity.magnitude / 10f)));
                    }
                    else
                    {
                        transform.position = new_pos;
                    }
                    transform.rotation = Quaternion.Lerp(transform.rotation, cam_origin_rotation, speed);
                }
            }
            else
            { 
                // Before the jump, a ray from above the head, angled forward and down, looks for
                // Platform-layer ground within twice the character's height.
                RaycastHit hit;
                Physics.Raycast(char_obj.transform.position + Vector3.up * char_obj.bounds.size.y, char_obj.transform.forward * char_obj.bounds.size.y / 4f - Vector3.up * char_obj.bounds.size.y, out hit, char_obj.bounds.size.y * 2f, LayerMask.GetMask("Platform"));

                    if (hit.transform != null)
                {
                    // With ground ahead, the character keeps running forward.
                    tutor_finger.gameObject.SetActive(false);
                    tutorial_bar.gameObject.SetActive(false);
                    char_obj.transform.parent.Translate(char_obj.transform.parent.forward * Time.deltaTime);
                    char_anim.SetBool("Run", true);
                }
                else if (char_anim.GetBool("Jump"))
                {
                    // Once Jump is set, physics turns on and the character keeps walking while it
                    // stays within one body width of the tower's axis. Past that, CharacterScript
                    // takes over and the falling phase begins.
                    SetPauseMod(false);
                    b_shop.gameObject.SetActive(false);              
                    char_anim.GetComponent<Rigidbody>().isKinematic = false;
                    if (Vector3.Distance(char_obj.transform.position, new Vector3(main_base.position.x, char_obj.transform.position.y, main_base.position.z)) < char_obj.bounds.size.x)
                    {
                        char_obj.transform.parent.Translate(char_obj.transform.parent.forward*Time.deltaTime);
                    }
                    else
                    {
                        char_anim.GetComponent<CharacterScript>().enabled = true;
                        is_jump = true;
                        if(mouse_pressed)
                        {
                            // Re-anchors a held press, so the first drag frame does not spin the
                            // tower by the distance moved before the jump.
                            mouse_start = Input.mousePosition;
                        }
                    }
                }
                else {
                    // On the first frame without ground, starts the jump animation and hides the
                    // best label.
                    char_anim.SetBool("Jump", true);
                    t_level.gameObject.SetActive(false);
                }  

                float speed = move_cam_speed / 20f;
                // The camera also eases toward its play pose during the run-up.
                transform.position = Vector3.Lerp(transform.position, char_obj.transform.position + Vector3.up * char_obj.bounds.size.y /2f + new Vector3(0f, cam_distance/4f, cam_distance)*5f, speed);
                transform.rotation = Quaternion.Lerp(transform.rotation, cam_origin_rotation, speed);
       
            }
        }


        // Space rebuilds the level as a restart.
        if (Input.GetKeyDown(KeyCode.Space) ) { GenerateLevel(true, true); }
       
    }   
}
