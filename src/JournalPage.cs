/*
 * Stores page text per language key. Setting the same language twice throws from Dictionary.Add,
 * and reading a language never set throws KeyNotFoundException, with no English fallback.
 */
using System.Collections.Generic;

public class JournalPage {
	protected Dictionary<string,string> dictText = new Dictionary<string, string>();
	
	public JournalPage() {
	}
	
	public void setText(string txt) {
		setText(LanguageConfig.ENGLISH, txt);
	}
	
	public void setText(string language, string txt) {
		dictText.Add(language, txt);
	}
	
	public string getText() {
		return getText(LanguageConfig.currentLanguage);
	}
	
	public string getText(string lang) {
		return dictText[lang];
	}
}
