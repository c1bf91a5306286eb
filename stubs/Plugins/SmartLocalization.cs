// Replacement for the SmartLocalization plug-in: reads the language files
// Resources/Localization/Language.CODE.resx (plain resx data entries) beside the build.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace SmartLocalization {
	public class SmartCultureInfo {
		public string languageCode;
	}

	public class LanguageManager {
		static LanguageManager instance;
		Dictionary<string, string> texts = new Dictionary<string, string> ();

		public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

		// English is loaded at first
		public static LanguageManager Instance {
			get {
				if (instance == null) {
					instance = new LanguageManager ();
					instance.ChangeLanguage ("en");
				}
				return instance;
			}
		}

		// a code with no file keeps the language loaded
		public void ChangeLanguage (string languageCode) {
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", "Localization", "Language." + languageCode + ".resx");
			if (!File.Exists (file)) return;
			texts.Clear ();
			foreach (XElement data in XDocument.Load (file).Root.Elements ("data"))
				texts [(string)data.Attribute ("name")] = (string)data.Element ("value");
			CurrentlyLoadedCulture = new SmartCultureInfo { languageCode = languageCode };
		}

		public string GetTextValue (string key) {
			string value;
			return texts.TryGetValue (key, out value) ? value : null;
		}
	}
}
