/// <summary>
/// Language keys of the localized text dictionaries.
/// </summary>
public class LanguageConfig {

	public static string ENGLISH = "English";

	public static string currentLanguage = ENGLISH;
}
