/*
 * At Start, gives each label Localizer's text for the name at the same index; extra entries in the
 * longer list are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace GameCore.Localization
{
	public class Localizator : MonoBehaviour {
		public List<Text> lables;
		public List<string> names;
		void Start () {
			for(int i=0;i<lables.Count && i<names.Count;i++)
			{
				lables[i].text = Localizer.instance.GetText(names[i]);
			}
		}
	}
}
