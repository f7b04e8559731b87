// A stand-in for Unity's UI, scene manager and editor namespaces, not the engine itself: plain
// state, with nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) => this.text = text;
        }

        public class DropdownEvent
        {
            internal Action<int> listeners;
            public void AddListener(Action<int> call) => listeners += call;
        }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int selected;

        public int value
        {
            get => selected;
            set
            {
                // Unlike Unity, stores any value, even with no options, without clamping to the
                // option range.
                if (value == selected)
                    return;
                selected = value;
                onValueChanged.listeners?.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly List<Action> scenes = new List<Action>(); // host: Unity's build settings

        /// <summary>
        /// Loads at once; Unity finishes the load in the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (GameObject g in GameObject.all.ToArray())
                Object.Destroy(g);
            scenes[sceneBuildIndex]();
        }
    }
}

namespace UnityEditor { }
