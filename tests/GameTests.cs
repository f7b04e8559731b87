/*
 * Drives the game's menu, level, character, shop, ad and text behaviour through xUnit facts that
 * load scene 0 (where the Menu lives) or scene 1 (where the LevelGenerator lives), advance frames
 * with Program.Frames and assert on the resulting objects and saved preferences. Each fact starts
 * from the constructor's reset of PlayerPrefs, the Advertisement flags and IAPNoAds.noAds, since
 * that state is static and would otherwise carry over between facts. Game and Playing build the
 * usual starting points: Game reaches the level through the menu's own Play call, and Playing also
 * starts a run.
 */
using System;
using System.Linq;
using GameCore.Localization;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each fact, so this reset runs before every one of them.
    /// </summary>
    public GameTests()
    {
        // Clears saved values such as NowLevel and Best, so each fact starts at the first level
        // with no record.
        PlayerPrefs.DeleteAll();
        // TheMenuStartsTheAdService needs this false before the first frame, and the Restart fact
        // counts shown ads up from zero.
        Advertisement.isInitialized = false;
        Advertisement.shown = 0;
        IAPNoAds.noAds = false;
        Scenes.Register();
    }

    // As the player comes: the menu starts the ad service, then Play loads the game.
    static LevelGenerator Game()
    {
        // The frame after loading lets the menu start the ad service before Play is pressed.
        SceneManager.LoadScene(0);
        Program.Frames(1);
        Program.Find<Menu>().LoadScene();
        // A second frame lets the level build its blocks before the generator is handed back.
        Program.Frames(1);
        return Program.Find<LevelGenerator>();
    }

    static LevelGenerator Playing()
    {
        LevelGenerator gen = Game();
        // StartPlay enables the character script, sets the Run flag and makes its body
        // non-kinematic, as the intro fact checks.
        Program.StartPlay();
        return gen;
    }

    [Fact]
    public void MenuHidesLoadingAndPlayLoadsTheGame()
    {
        SceneManager.LoadScene(0);
        Menu menu = Program.Find<Menu>();
        Program.Frames(1);
        // The loading overlay is hidden by the end of the first frame.
        Assert.False(menu.loading.gameObject.activeSelf);
        menu.LoadScene();
        // LoadScene swaps scenes at once: exactly one LevelGenerator exists and no Menu is left.
        Assert.Single(Object.FindObjectsOfType<LevelGenerator>());
        Assert.Empty(Object.FindObjectsOfType<Menu>());
    }

    [Fact]
    public void RemoveAdsOfferAndSpriteFollowNoAds()
    {
        SceneManager.LoadScene(0);
        NoAdsSpriteSwap swap = Program.Find<NoAdsSpriteSwap>();
        // Turning noAds on hides the remove-ads offer and shows the noads sprite after one frame;
        // turning it off brings back the offer and the ads sprite.
        IAPNoAds.noAds = true;
        Program.Frames(1);
        Assert.False(swap.gameObject.activeSelf);
        Assert.Same(swap.noads, swap.GetComponent<Image>().sprite);
        IAPNoAds.noAds = false;
        Program.Frames(2);
        Assert.True(swap.gameObject.activeSelf);
        Assert.Same(swap.ads, swap.GetComponent<Image>().sprite);
    }

    [Fact]
    public void LabelsFollowTheLanguagePickedAndKeepIt()
    {
        SceneManager.LoadScene(0);
        Program.Frames(1);
        Text play = Object.FindObjectsOfType<Text>().First(t => t.name == "Play");
        Assert.Equal("Play", play.text);
        // Labels in the Localizator's lables list come out in English before any language is
        // picked.
        Assert.Equal(new[] { "Shop", "Language" }, Program.Find<Localizator>().lables.Select(l => l.text));
        Assert.Equal(new[] { "EN", "RU" }, Program.Find<Dropdown>().options.Select(o => o.text));
        // Index 1 in the dropdown is RU, and the Play label changes without waiting for a frame.
        Program.Find<Dropdown>().value = (int) LangCode.RU;
        Assert.Equal("Играть", play.text);
        // A key with no text comes back unchanged.
        Assert.Equal("no_such_key", Localizer.instance.GetText("no_such_key"));

        // Reloading the menu keeps RU as the language, in the labels and as dropdown index 1.
        SceneManager.LoadScene(0);
        Program.Frames(1);
        Assert.Equal(LangCode.RU, Localizer.instance.Language);
        Assert.Equal("Магазин", Program.Find<Localizator>().lables[0].text);
        Assert.Equal(1, Program.Find<Dropdown>().value);
    }

    [Fact]
    public void TheMenuStartsTheAdService()
    {
        SceneManager.LoadScene(0);
        Assert.False(Advertisement.isInitialized);
        Program.Frames(1);
        Assert.True(Advertisement.isInitialized);
    }

    [Fact]
    public void TheLevelStacksBlocksFromTheEasiestDownToTheEndPlatform()
    {
        // Level 3 with a record of 40, so the counts and texts below can be traced.
        PlayerPrefs.SetInt("NowLevel", 3);
        PlayerPrefs.SetInt("Best", 40);
        SceneManager.LoadScene(1);
        LevelGenerator gen = Program.Find<LevelGenerator>();
        // Reversing the prefab list before the first frame shows that the generator sorts it to
        // Block0..Block4 itself.
        gen.part_prefabs.Reverse();
        Program.Frames(1);

        Assert.Equal(new[] { "Block0", "Block1", "Block2", "Block3", "Block4" }, gen.part_prefabs.Select(p => p.name));
        PlatformScript[] blocks = Program.Blocks();
        // The block count is 15 + level - 1, so level 3 gives 17, level 2 gives 16 and level 1
        // gives 15; the first is Block0 and the last the end platform.
        Assert.Equal(15 + 3 - 1, blocks.Length);
        Assert.Equal("Block0(Clone)", blocks[0].name);
        Assert.Equal("EndPlatform(Clone)", blocks.Last().name);
        // Level 3 draws from blocks 2 to 5, clamped to the last.
        Assert.All(blocks.Skip(1).SkipLast(1), b => Assert.InRange(b.name, "Block2", "Block4(Clone)"));
        // Texts show the saved best, the current level and the next one, 3 and 4 here.
        Assert.Equal("Best: 40", gen.t_level.text);
        Assert.Equal("3", gen.t_now_level.text);
        Assert.Equal("4", gen.t_next_level.text);
        Assert.False(gen.win_panel.activeSelf || gen.final_panel.activeSelf);
        Assert.Equal(1f, gen.base_mat.color.a);
        // Of the three skins only the first is shown at the start.
        Assert.Equal(new[] { true, false, false }, gen.char_script.GetComponentsInChildren<SkinnedMeshRenderer>().Select(s => s.enabled));
    }

    [Fact]
    public void TheIntroEndsInTheTutorialAndATapOnTheLowerHalfStartsTheRun()
    {
        LevelGenerator gen = Game();
        // After 200 frames the intro has ended and the tutorial bar, finger and shop button are
        // shown.
        Program.Frames(200);
        Assert.True(gen.tutorial_bar.gameObject.activeSelf && gen.tutor_finger.gameObject.activeSelf && gen.b_shop.gameObject.activeSelf);
        // A tap on the upper half does not start.
        Input.mousePosition = new Vector3(540f, 1500f, 0f);
        Input.Press(KeyCode.Mouse0);
        Program.Frames(1);
        Input.Release(KeyCode.Mouse0);
        // A hundred frames after the upper-half tap the character is still not running.
        Program.Frames(100);
        Assert.False(gen.char_script.enabled);
        Program.StartPlay();
        Assert.True(gen.char_script.enabled);
        Assert.True(gen.char_anim.GetBool("Run"));
        Assert.False(gen.char_script.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void DraggingTurnsTheTowerAndTheCameraFollowsTheCharacter()
    {
        LevelGenerator gen = Playing();
        // The tower is taken as the parent of the next block, the thing a drag turns.
        Transform tower = Program.NextBlock().transform.parent;
        Quaternion before = tower.rotation;
        // A horizontal drag in the lower part of the screen, from x 540 to x 300.
        Input.mousePosition = new Vector3(540f, 400f, 0f);
        Input.Press(KeyCode.Mouse0);
        Program.Frames(1);
        Input.mousePosition = new Vector3(300f, 400f, 0f);
        Program.Frames(1);
        Input.Release(KeyCode.Mouse0);
        Assert.NotEqual(before, tower.rotation);

        // The generator's own transform follows the character: lowering the character by 5 lowers
        // it after one frame.
        float camera = gen.transform.position.y;
        gen.char_script.transform.position = gen.char_script.transform.position - Vector3.up * 5f;
        Program.Frames(1);
        Assert.True(gen.transform.position.y < camera);
    }

    [Fact]
    public void PassingPlatformsScoresTheRunAndBreaksThem()
    {
        LevelGenerator gen = Playing();
        PlatformScript first = Program.NextBlock();
        Transform character = gen.char_script.transform;
        character.position = first.transform.position + Vector3.up;
        // A trigger stay while the character is just above the block does not break it; only
        // passing does.
        first.gameObject.SendMessage("OnTriggerStay", character.GetComponent<Collider>());
        Assert.True(first.GetComponent<Collider>().enabled);

        // Passing breaks the block: its collider is off and its pieces' bodies are hidden.
        Program.Pass(first);
        Assert.False(first.GetComponent<Collider>().enabled);
        Assert.All(first.GetComponentsInChildren<Rigidbody>(true), r => Assert.False(r.gameObject.activeSelf));
        // The first pass scores 2 and shows a "+2" popup; the second adds 4, for a total of 6.
        Assert.Equal("2", gen.t_scores.text);
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "+2");
        Program.Pass(Program.NextBlock());
        Assert.Equal("6", gen.t_scores.text);
        Assert.True(first == null);
        // Two of the 15 level 1 blocks passed gives a fill of 2/15.
        Assert.Equal(2f / 15f, gen.progress_bar.fillAmount, 4);

        Collider bad = Program.BadPiece();
        // A passed block whose bad piece is found gets that piece thrown up at 10 with physics on.
        Program.Pass(bad.transform.parent.parent.GetComponent<PlatformScript>());
        Assert.False(bad.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(10f, bad.GetComponent<Rigidbody>().velocity.y);
    }

    [Fact]
    public void AGoodPieceBouncesTheCharacterAndEndsTheRun()
    {
        LevelGenerator gen = Game();
        Program.Frames(1);
        Rigidbody body = gen.char_script.GetComponent<Rigidbody>();
        // Before StartPlay a good piece does not bounce the character.
        Program.Hit(Program.Piece(Program.NextBlock(), "GoodPlatforms"));
        Assert.Equal(0f, body.velocity.y);

        Program.StartPlay();
        Program.Pass(Program.NextBlock());
        Program.Hit(Program.Piece(Program.NextBlock(), "GoodPlatforms"));
        // During a run the bounce sets vertical speed to the character's jump_force.
        Assert.Equal(gen.char_script.jump_force, body.velocity.y);
        Program.Pass(Program.NextBlock());
        // With a bounce between the two passes the total is 2 + 2 = 4, where two passes in a row
        // gave 2 + 4 = 6.
        Assert.Equal("4", gen.t_scores.text);
    }

    [Fact]
    public void ABadPieceKillsTheCharacterAndTheRevivesTimerMakesTheLevelAgain()
    {
        LevelGenerator gen = Playing();
        Program.Pass(Program.NextBlock());
        CharacterScript character = gen.char_script;
        Program.Hit(Program.BadPiece());
        // Death hides the character and frees the corpse from it, so the corpse stays when the
        // character goes.
        Assert.False(character.gameObject.activeSelf);
        Assert.True(character.corpse.gameObject.activeSelf && character.corpse.parent == null);
        // The final panel opens between 70 and 80 frames after death.
        Program.Frames(70);
        Assert.False(gen.final_panel.activeSelf);
        Program.Frames(10);
        // A score of 2 beats the reset best of 0, so it is saved as the new record.
        Assert.True(gen.final_panel.activeSelf && gen.new_record.gameObject.activeSelf);
        Assert.Equal("2", gen.final_panel_scores.text);
        Assert.Equal(2, PlayerPrefs.GetInt("Best"));
        // About 260 frames later the panel closes and the level is remade, destroying the old
        // character.
        Program.Frames(260);
        Assert.False(gen.final_panel.activeSelf);
        Assert.True(character == null);
    }

    [Fact]
    public void ReviveNeedsAWatchedAdAndComesOncePerLevel()
    {
        LevelGenerator gen = Playing();
        Program.Pass(Program.NextBlock());
        CharacterScript character = gen.char_script;
        Vector3 place = character.transform.position;
        Program.Hit(Program.BadPiece());
        Program.Frames(80);
        // After 80 frames the revive button can be pressed.
        Assert.True(gen.ADSTimer.GetComponent<Button>().interactable);

        Advertisement.isInitialized = false;
        // Without an initialized ad service the revive does nothing.
        gen.RestartForAds();
        Assert.False(character.gameObject.activeSelf);
        Advertisement.isInitialized = true;
        gen.RestartForAds();
        Assert.True(character.gameObject.activeSelf);
        Assert.False(character.corpse.gameObject.activeSelf || gen.final_panel.activeSelf);
        // A revive puts the character back where it died, and the score carries on: the next pass
        // brings it from 2 to 6.
        Assert.Equal(place, character.transform.position);
        Program.Pass(Program.NextBlock());
        Assert.Equal("6", gen.t_scores.text);

        Program.Hit(Program.BadPiece());
        Program.Frames(80);
        // The revive button is gone after the second death, so a level gives one revive.
        Assert.False(gen.ADSTimer.gameObject.activeSelf);
        IAPNoAds.noAds = true;
        Advertisement.isInitialized = false;
        // With noAds the revive works even with the ad service uninitialized.
        gen.RestartForAds();
        Assert.True(character.gameObject.activeSelf);
    }

    [Fact]
    public void RestartMakesTheLevelAgainAndAsksForAnAdEveryThirdTimeUnlessNoAds()
    {
        LevelGenerator gen = Game();
        CharacterScript character = gen.char_script;
        // Restart remakes the level, destroying the current character.
        gen.Restart();
        Assert.True(character == null);
        gen.Restart();
        gen.Restart();
        Assert.Equal(0, Advertisement.shown);
        gen.Restart();
        // The first three restarts show no ad; the fourth shows one, and the NextLevel after it
        // another.
        Assert.Equal(1, Advertisement.shown);
        gen.NextLevel();
        Assert.Equal(2, Advertisement.shown);
        // With noAds four further calls show none.
        IAPNoAds.noAds = true;
        for (int i = 0; i < 3; i++)
            gen.Restart();
        gen.NextLevel();
        Assert.Equal(2, Advertisement.shown);
    }

    [Fact]
    public void TheFinishPieceWinsTheLevel()
    {
        LevelGenerator gen = Playing();
        Program.Pass(Program.NextBlock());
        Program.Hit(Program.FinishPiece());
        // Hitting the finish sets the End flag and fills the progress bar.
        Assert.True(gen.char_anim.GetBool("End"));
        Assert.Equal(1f, gen.progress_bar.fillAmount);
        // After the finish a bad piece no longer kills the character.
        Program.Hit(Program.BadPiece());
        Assert.True(gen.char_script.gameObject.activeSelf);
        Program.Frames(70);
        // The win panel opens between 70 and 80 frames after the finish and shows the score of 2.
        Assert.False(gen.win_panel.activeSelf);
        Program.Frames(10);
        Assert.True(gen.win_panel.activeSelf);
        Assert.Equal("2", gen.win_panel_scores.text);
    }

    [Fact]
    public void NextLevelRaisesAndKeepsTheLevel()
    {
        LevelGenerator gen = Game();
        gen.NextLevel();
        Program.Frames(1);
        // NextLevel saves level 2 and builds 15 + 2 - 1 = 16 blocks.
        Assert.Equal(2, PlayerPrefs.GetInt("NowLevel"));
        Assert.Equal("2", gen.t_now_level.text);
        Assert.Equal(16, Program.Blocks().Length);
    }

    [Fact]
    public void SpaceMakesTheLevelAgainInItsColours()
    {
        LevelGenerator gen = Game();
        CharacterScript character = gen.char_script;
        Color colour = gen.base_mat.color;
        Input.Press(KeyCode.Space);
        Program.Frames(1);
        Input.Release(KeyCode.Space);
        Assert.True(character == null);
        // Space remakes the level but keeps the material colour.
        Assert.Equal(colour, gen.base_mat.color);
    }

    [Fact]
    public void ThePauseButtonShowsOnlyDuringPlay()
    {
        LevelGenerator gen = Game();
        // The pause button appears only once the run starts.
        Assert.False(gen.b_pause.gameObject.activeSelf);
        Program.StartPlay();
        Assert.True(gen.b_pause.gameObject.activeSelf);
    }

    [Fact]
    public void TheShopPreviewsSkinsAndUnlocksThemByWatchedAds()
    {
        LevelGenerator gen = Game();
        ShopScript shop = Program.Find<ShopScript>();
        SkinnedMeshRenderer[] skins = gen.char_script.GetComponentsInChildren<SkinnedMeshRenderer>();
        shop.Activate();
        Assert.True(shop.shop_panel.gameObject.activeSelf);
        // Opening the shop disables the generator, which the closing check turns back on.
        Assert.False(gen.enabled);
        // From the first skin, PrevSkin wraps to the third; two NextSkin calls then wrap on to the
        // second.
        shop.PrevSkin();
        Assert.True(skins[2].enabled && !skins[0].enabled);
        shop.NextSkin();
        shop.NextSkin();
        Assert.Equal(new[] { false, true, false }, skins.Select(s => s.enabled));

        Program.Frames(1);
        Assert.True(shop.t_block.gameObject.activeSelf && !shop.b_disactive.gameObject.activeSelf);
        // A locked skin shows an ad counter out of 2 and no take button, and noAds hides the
        // counter.
        Assert.Equal("0/2", shop.t_block.GetComponentInChildren<Text>().text);
        IAPNoAds.noAds = true;
        Program.Frames(1);
        Assert.False(shop.t_block.gameObject.activeSelf);
        IAPNoAds.noAds = false;
        shop.ADSForSkin();
        Program.Frames(1);
        Assert.Equal("1/2", shop.t_block.GetComponentInChildren<Text>().text);
        shop.ADSForSkin();
        Program.Frames(1);
        // Two watched ads unlock the skin, swapping the counter for the take button.
        Assert.True(shop.b_disactive.gameObject.activeSelf && !shop.t_block.gameObject.activeSelf);

        shop.GetSkin();
        shop.Disactivate();
        Assert.False(shop.shop_panel.gameObject.activeSelf);
        Assert.True(gen.enabled);
        // The chosen skin is still the one shown after the shop closes.
        Assert.Equal(new[] { false, true, false }, skins.Select(s => s.enabled));
    }

    [Fact]
    public void AdsRewardOnlyAWatchedAdAndNeedTheScenesController()
    {
        Game();
        ShopScript shop = Program.Find<ShopScript>();
        AdsController ads = AdsController.Instance();
        bool watched = false;
        ads.ShowAd(AdsProvider.AdType.skipablevideo, b => watched = b);
        // With the service up the callback gets true at once and the ad is ready.
        Assert.True(watched && ads.IsAdReady(AdsProvider.AdType.skipablevideo));

        Advertisement.isInitialized = false;
        ads.ShowAd(AdsProvider.AdType.unskipablevideo, b => watched = b);
        Program.Frames(1);
        // With the service down the callback gets false, nothing is ready, and after a frame the
        // shop's ad counter cannot be pressed.
        Assert.False(watched || ads.IsAdReady(AdsProvider.AdType.unskipablevideo) || shop.t_block.interactable);

        Object.Destroy(ads.gameObject);
        // Instance gives null once the controller's object is destroyed.
        Assert.True(AdsController.Instance() == null);
    }

    [Fact]
    public void MultiKeyDictionaryMakesTheInnerDictionaryOnFirstUse()
    {
        MultiKeyDictionary<LangCode, string, string> texts = new MultiKeyDictionary<LangCode, string, string>();
        // Asking for a missing pair adds nothing.
        Assert.False(texts.ContainsKey(LangCode.RU, "play"));
        Assert.Empty(texts);
        // Indexing by the first key alone makes its inner dictionary, so the second key can be set
        // straight away.
        texts[LangCode.RU]["play"] = "Играть";
        Assert.True(texts.ContainsKey(LangCode.RU, "play"));
        Assert.False(texts.ContainsKey(LangCode.RU, "shop"));
    }
}
