/*
 * Keeps one Text component showing Localizer's text for a serialized key, filling it in Awake and
 * refreshing it on each OnChangedLanguage event until the component is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameCore.Localization
{
	[RequireComponent(typeof(Text))]
	public class UILangText : MonoBehaviour
	{
		[SerializeField]
		string key;
		
		Text text;

		void Awake()
		{
			if (text == null)
			{
				text = GetComponent<Text>();
			}
			SetLocalizedText(Localizer.instance.Language);
		}

		void Start()
		{
			Localizer.OnChangedLanguage += SetLocalizedText;
		}
		void OnDestroy()
		{
			Localizer.OnChangedLanguage -= SetLocalizedText;
		}

		/// <summary>
		/// A null or empty key leaves the current text unchanged and only logs a warning.
		/// </summary>
		void SetLocalizedText(LangCode code)
		{
			if (!string.IsNullOrEmpty(key))
			{
				text.text = Localizer.instance.GetText(key);
			}
			else
			{
				Debug.LogWarning("Key in the UILangText component on " + this.gameObject.name + " is null or empty");
			}
		}
	}
}
