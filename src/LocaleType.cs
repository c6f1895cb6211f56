/// <summary>
/// Supported locales; MAX_LOCALE equals their count.
/// </summary>
public enum LocaleType
{
	EN = 0,
	SE,
	DK,
	NO,
	DE,
	MAX_LOCALE,
}
