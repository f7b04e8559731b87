namespace GameCore.Localization
{
	// The dropdown index is cast to LangCode, so the values run from 0 in this order.
	public enum LangCode
	{
		EN,
		RU
	}
}
