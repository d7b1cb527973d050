using System;

namespace tools.common
{
	/// <summary>
	/// The installer's languages: their names, codes and direction, and the one that is active.
	/// Indexes follow Form1.languageNames.
	/// </summary>
	public static class language
	{
		private static string[] languageCodes = {
			"ar", "bn", "de", "el", "en", "es", "fa", "fr", "he", "hi", "id", "it",
			"ja", "ko", "nl", "pa", "pl", "pt", "ru", "th", "tr", "vi", "zh-CN", "zh-TW"
		};
		private static string[] languageNames = new string[24];
		private static int activeLanguage = 4;

		public static void setLanguageName(int index, string name)
		{
			languageNames[index] = name;
		}

		/// <summary>
		/// Returns the index of the language with this code, without regard to case, or -1.
		/// </summary>
		public static int getLanguageFromCode(string code)
		{
			int i;

			for (i = 0; (i < languageCodes.Length); i++) {
				if ((string.Equals(code, languageCodes[i], StringComparison.OrdinalIgnoreCase)))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// An index with no name set, such as -1, leaves the active language as it was.
		/// </summary>
		public static void setActiveLanguage(int index)
		{
			if ((index >= 0) && (index < languageNames.Length) && (languageNames[index] != null))
				activeLanguage = index;
		}

		public static int getActiveLanguage()
		{
			return activeLanguage;
		}

		/// <summary>
		/// Arabic, Farsi and Hebrew lay out right to left.
		/// </summary>
		public static bool getRightToLeft(int index)
		{
			return ((index == 0) || (index == 6) || (index == 8));
		}

		/// <summary>
		/// -1 gives the active language's code.
		/// </summary>
		public static string getLanguageCode(int index)
		{
			if ((index == -1))
				index = activeLanguage;
			return languageCodes[index];
		}
	}
}
