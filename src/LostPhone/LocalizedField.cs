/*
 * Stores one string per language code and returns the current language's text, or the French text
 * as the invariant form. A missing or null entry yields an empty string, and adding the same
 * language again overwrites it.
 */
using System.Collections.Generic;

namespace LostPhone {
    public class LocalizedField {
        public Dictionary<string, string> texts = new Dictionary<string, string>();

        public LocalizedField() {}

        public void addText(string language, string text) {
            texts[language] = text;
        }

        public string getLocalizedText() {
            return getText(LocalizationManager.currentLocale);
        }

        public string getInvariantText() {
            return getText("Fr");
        }

        string getText(string language) {
            string text;
            if (texts != null && texts.TryGetValue(language, out text) && text != null) return text;
            return string.Empty;
        }
    }
}
