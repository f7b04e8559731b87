/*
 * Reads each Localization asset on this object or its children into a table keyed by language and
 * key during Awake, then restores the saved language, EN when none was saved. SetLang saves the
 * choice and raises the static event; GetText returns the key itself when the current language
 * lacks it.
 */
using UnityEngine;

namespace GameCore.Localization
{
	public class Localizer : MonoBehaviour
	{
		public static Localizer instance;
		public static event System.Action<LangCode> OnChangedLanguage;

		public LangCode Language { get; private set; }

		MultiKeyDictionary<LangCode, string, string> texts = new MultiKeyDictionary<LangCode, string, string>();

		void Awake()
		{
			instance = this;
			foreach (Localization localization in GetComponentsInChildren<Localization>())
			{
				// Lines of key=value, split at the first '='.
				foreach (string line in localization.asset.text.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
				{
					int split = line.IndexOf('=');
					if (split > 0)
					{
						texts[localization.langCode][line.Substring(0, split)] = line.Substring(split + 1);
					}
				}
			}
			Language = (LangCode) PlayerPrefs.GetInt("Language");
		}

		public void SetLang(LangCode code)
		{
			Language = code;
			PlayerPrefs.SetInt("Language", (int) code);
			if (OnChangedLanguage != null)
			{
				OnChangedLanguage(code);
			}
		}

		public string GetText(string key)
		{
			return texts.ContainsKey(Language, key) ? texts[Language][key] : key;
		}
	}
}
