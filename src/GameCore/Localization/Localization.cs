/*
 * Component pairing a LangCode with a TextAsset, both set in the Inspector.
 */
using UnityEngine;

namespace GameCore.Localization
{
	public class Localization : MonoBehaviour
	{
		public LangCode langCode;
		public TextAsset asset;
	}
}
