// The menu and game scenes, built in code as Unity's scene files would hold them, registered as
// scenes 0 and 1. Art is blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameCore.Localization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Each scene is a method that builds its objects when LoadScene calls it; its place in the list is
/// its build index, which menu.scene = 1 points at.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Parent used by UI&lt;T&gt;; GameScene assigns it before its first UI&lt;T&gt; call.
    /// </summary>
    static Transform canvas;

    public static void Register()
    {
        // GetMask("Platform") then gives 1 << 8 = 256, the layer the good pieces below are put on;
        // bad pieces stay on layer 0.
        LayerMask.names[8] = "Platform";
        // Clearing first keeps the menu at index 0 and the game at 1 if Register runs again.
        SceneManager.scenes.Clear();
        SceneManager.scenes.Add(MenuScene);
        SceneManager.scenes.Add(GameScene);
    }

    /// <summary>
    /// The parent is set keeping the world pose, so the object stays at the world origin, not at
    /// its parent's position; a Transform-type T replaces the object's own Transform.
    /// </summary>
    static T Make<T>(string name, Transform parent = null) where T : Component, new()
    {
        T component = new GameObject(name).AddComponent<T>();
        component.transform.parent = parent;
        return component;
    }

    static GameObject Make(string name, Transform parent = null)
    {
        return Make<Transform>(name, parent).gameObject;
    }

    static void MenuScene()
    {
        GameObject localizer = Make("Localizer");
        foreach (LangCode code in Enum.GetValues(typeof(LangCode)))
        {
            Localization localization = localizer.AddComponent<Localization>();
            localization.langCode = code;
            localization.asset = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Lang", code + ".txt")));
        }
        // Its Awake runs at the first Frame after loading, when every Localization above is
        // already attached.
        localizer.AddComponent<Localizer>();

        UILangText play = Make<Text>("Play").gameObject.AddComponent<UILangText>();
        // The key field is private, so reflection sets it; if the field name changes, GetField
        // returns null and SetValue throws.
        typeof(UILangText).GetField("key", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(play, "play");

        Localizator labels = Make<Localizator>("Labels");
        labels.lables = new List<Text> { Make<Text>("Shop", labels.transform), Make<Text>("Language", labels.transform) };
        labels.names = new List<string> { "shop", "language" };

        Make<Dropdown>("LanguageSelector").gameObject.AddComponent<LocalizationSelector>();

        NoAdsSpriteSwap swap = Make<Image>("RemoveAds").gameObject.AddComponent<NoAdsSpriteSwap>();
        swap.ads = new Sprite();
        swap.noads = new Sprite();

        Menu menu = Make<Menu>("Menu");
        menu.loading = Make("Loading").transform;
        menu.enap = swap.transform;
        menu.scene = 1;
        menu.gameObject.AddComponent<UnityAdsExample>();
    }

    static void GameScene()
    {
        Camera camera = Make<Camera>("Main Camera");
        LevelGenerator gen = camera.gameObject.AddComponent<LevelGenerator>();
        ShopScript shop = camera.gameObject.AddComponent<ShopScript>();
        Make<AdsController>("Ads");

        canvas = gen.canvas = Make<RectTransform>("Canvas");
        gen.back = UI<Image>("Background");
        gen.progress_bar = UI<Image>("Progress");
        gen.im_now_level = UI<Image>("NowLevelBar");
        gen.im_next_level = UI<Image>("NextLevelBar");
        gen.t_now_level = UI<Text>("NowLevel");
        gen.t_next_level = UI<Text>("NextLevel");
        gen.t_level = UI<Text>("Best");
        gen.t_scores = UI<Text>("Scores");
        gen.t_scores.transform.localPosition = new Vector3(0f, 100f, 0f);
        gen.add_scores_prefab = UI<Text>("AddScores");
        gen.b_pause = UI<Button>("Pause");
        // One Button serves as both b_shop and shop_button, and ShopScript gets its transform
        // below.
        gen.b_shop = gen.shop_button = UI<Button>("ShopButton");
        gen.loading = UI<Transform>("Loading");
        gen.tutorial_bar = UI<RectTransform>("TutorialBar");
        gen.tutorial_bar.sizeDelta = new Vector2(400f, 50f);
        gen.tutor_finger = UI<RectTransform>("TutorialFinger");
        gen.win_panel = UI<Transform>("WinPanel").gameObject;
        // Panel contents are children of the panel, not of the canvas, so deactivating a panel
        // takes them out of activeInHierarchy too.
        gen.win_panel_scores = Make<Text>("WinScores", gen.win_panel.transform);
        gen.final_panel = UI<Transform>("LosePanel").gameObject;
        gen.final_panel_scores = Make<Text>("LoseScores", gen.final_panel.transform);
        gen.new_record = Make<Text>("NewRecord", gen.final_panel.transform);
        gen.ADSLiveAmount = Make<Image>("ReviveTimer", gen.final_panel.transform);
        gen.ADSTimer = Make<Image>("ReviveButton", gen.final_panel.transform);
        gen.ADSTimer.gameObject.AddComponent<Button>();
        gen.base_mat = new Material();
        gen.platform_mat = new Material();
        gen.bad_mat = new Material();

        shop.costs = new[] { 0, 2, 3 };
        shop.mesh_renderer = new List<SkinnedMeshRenderer>();
        shop.shop_button = gen.b_shop.transform;
        shop.shop_panel = UI<Transform>("ShopPanel");
        shop.b_active = Make("Equipped", shop.shop_panel).transform;
        shop.b_disactive = Make("Equip", shop.shop_panel).transform;
        shop.t_block = Make<Button>("AdForSkin", shop.shop_panel);
        Make<Text>("AdCount", shop.t_block.transform);

        Transform prefabs = Make("Prefabs").transform;
        // The inactive root keeps every template out of FindObjectsOfType and the frame loop;
        // Instantiate copies only a template and its children, and the templates themselves are
        // active, so clones are live.
        prefabs.gameObject.SetActive(false);
        Renderer p_base = Make<Renderer>("Base", prefabs);
        p_base.size = new Vector3(0.5f, 0.5f, 1f);
        // Turning the 0.5 x 0.5 x 1 box by -90 degrees about x gives world bounds of 0.5 x 1 x
        // 0.5.
        p_base.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
        gen.p_base = p_base.transform;
        // From easy to hard: fewer bad pieces first.
        gen.part_prefabs = new List<Transform>();
        for (int i = 0; i < 5; i++)
        {
            Transform block = Block("Block" + i, prefabs);
            // Integer division gives good counts 4, 4, 3, 3, 2 and bad counts 0, 1, 2, 3, 4 for
            // blocks 0 to 4; block 0 gets no BadPlatforms group at all.
            Pieces("GoodPlatforms", block, 4 - i / 2, 8);
            if (i > 0) Pieces("BadPlatforms", block, i, 0);
            gen.part_prefabs.Add(block);
        }
        gen.end_platform = Block("EndPlatform", prefabs);
        // The end platform has no groups, just one layer-8 piece as child 0, tagged Finish for
        // CharacterScript.
        Piece(gen.end_platform, 8).gameObject.tag = "Finish";
        gen.charackter = Character(prefabs);
    }

    static T UI<T>(string name) where T : Component, new()
    {
        return Make<T>(name, canvas);
    }

    static Transform Block(string name, Transform prefabs)
    {
        Collider trigger = Make<Collider>(name, prefabs);
        trigger.size = new Vector3(3f, 0.5f, 3f);
        trigger.gameObject.AddComponent<PlatformScript>();
        return trigger.transform;
    }

    /// <summary>
    /// CharacterScript treats a piece as bad by its parent's name, so the group name BadPlatforms
    /// decides what kills.
    /// </summary>
    static void Pieces(string name, Transform block, int count, int layer)
    {
        Transform group = Make(name, block).transform;
        for (int i = 0; i < count; i++)
            Piece(group, layer);
    }

    static Collider Piece(Transform parent, int layer)
    {
        Collider piece = Make<Collider>("Piece", parent);
        piece.gameObject.layer = layer;
        piece.size = new Vector3(3f, 0.5f, 3f);
        piece.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        return piece;
    }

    static Transform Character(Transform prefabs)
    {
        GameObject character = Make<Animator>("Character", prefabs).gameObject;
        character.layer = 11;
        character.AddComponent<Rigidbody>().isKinematic = true;
        character.AddComponent<Collider>().size = new Vector3(1f, 2f, 1f);
        CharacterScript script = character.AddComponent<CharacterScript>();
        // Disabled, it gets no Start or Update from the frame loop and ignores collisions until
        // something enables it.
        script.enabled = false;
        for (int i = 0; i < 3; i++)
        {
            SkinnedMeshRenderer skin = Make<SkinnedMeshRenderer>("Skin" + i, character.transform);
            skin.gameObject.layer = 14;
            skin.size = new Vector3(1f, 2f, 1f);
        }
        script.corpse = Make("Corpse", character.transform).transform;
        // Starts as an inactive child at the character, the state CharacterScript.PrepareCorpse
        // restores.
        script.corpse.gameObject.SetActive(false);
        return character.transform;
    }
}
