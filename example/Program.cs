// Plays Unity's part: loads the scenes, runs the frame loop, presses the buttons and sends what the
// physics engine would. Prints a line after each step.
using System;
using System.Linq;
using GameCore.Localization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Frames(1);
        Find<Dropdown>().value = (int) LangCode.RU;
        Console.WriteLine("menu: " + string.Join(", ", Object.FindObjectsOfType<Text>().Select(t => t.text)));
        Find<Menu>().LoadScene();
        LevelGenerator gen = StartPlay();
        Print(gen, "jumped off");
        Pass(NextBlock());
        Pass(NextBlock());
        Print(gen, "passed two platforms");
        Hit(Piece(NextBlock(), "GoodPlatforms"));
        Print(gen, "bounced");
        Hit(BadPiece());
        Frames(100);
        Print(gen, "died");
        gen.RestartForAds();
        Frames(1);
        Print(gen, "revived");
        Pass(NextBlock());
        Print(gen, "passed a platform");
        Hit(FinishPiece());
        Frames(100);
        Print(gen, "finished");
        gen.NextLevel();
        Frames(1);
        Print(gen, "next level");
    }

    // The scene's first active object of the type.
    public static T Find<T>() where T : Object
    {
        return Object.FindObjectsOfType<T>()[0];
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            MonoBehaviour.Frame();
    }

    // Waits out the intro, taps the lower half of the screen and waits for the jump off the top.
    public static LevelGenerator StartPlay()
    {
        LevelGenerator gen = Find<LevelGenerator>();
        Frames(1);
        for (int i = 0; i < 1000 && !gen.tutorial_bar.gameObject.activeSelf; i++)
            Frames(1);
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 4, 0f);
        Input.Press(KeyCode.Mouse0);
        Frames(1);
        Input.Release(KeyCode.Mouse0);
        for (int i = 0; i < 1000 && !gen.char_script.enabled; i++)
            Frames(1);
        return gen;
    }

    // The level's platforms from the top down, the end platform last.
    public static PlatformScript[] Blocks()
    {
        return Object.FindObjectsOfType<PlatformScript>().Where(b => b.GetComponent<Collider>().enabled)
            .OrderByDescending(b => b.transform.position.y).ToArray();
    }

    public static PlatformScript NextBlock()
    {
        return Blocks()[0];
    }

    public static Collider Piece(PlatformScript block, string group)
    {
        return block.transform.Find(group).GetChild(0).GetComponent<Collider>();
    }

    public static Collider BadPiece()
    {
        return Piece(Blocks().First(b => b.transform.Find("BadPlatforms") != null), "BadPlatforms");
    }

    public static Collider FinishPiece()
    {
        return Blocks().Last().transform.GetChild(0).GetComponent<Collider>();
    }

    // The character falls through the block's trigger.
    public static void Pass(PlatformScript block)
    {
        CharacterScript character = Find<CharacterScript>();
        character.transform.position = block.transform.position - Vector3.up * 0.5f;
        block.gameObject.SendMessage("OnTriggerStay", character.GetComponent<Collider>());
    }

    public static void Hit(Collider piece)
    {
        Find<CharacterScript>().gameObject.SendMessage("OnCollisionEnter", new Collision(piece));
    }

    static void Print(LevelGenerator gen, string step)
    {
        string panel = gen.win_panel.activeSelf ? "win panel" : gen.final_panel.activeSelf ? "lose panel" : "no panel";
        Console.WriteLine(step + ": score " + gen.t_scores.text + ", level " + gen.t_now_level.text + " -> " + gen.t_next_level.text + ", " + panel);
    }
}
