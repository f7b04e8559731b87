/*
 * Fills a Dropdown with every LangCode name and passes each pick to Localizer as a language
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameCore.Localization
{
	public class LocalizationSelector : MonoBehaviour
	{
		private Dropdown dropdown = null;

		void Start()
		{
			if (dropdown == null)
			{
				dropdown = GetComponent<Dropdown>();
			}
			string[] values = System.Enum.GetNames(typeof(LangCode));
			dropdown.options.Clear();
			for(int i =0,imax=values.Length;i<imax;i++)
			{
				string name = values[i];
				dropdown.options.Add(new Dropdown.OptionData(name));
			}
			dropdown.onValueChanged.AddListener(ChangeValue);
			// The option index is cast straight to LangCode, so the options must stay in enum
			// declaration order; assigning a different value here also fires ChangeValue.
			dropdown.value = (int) Localizer.instance.Language;
		}
		public void ChangeValue(int i)
		{
			Localizer.instance.SetLang((LangCode) i);
		}
	}
}
