/*
 * Pairs an identifier string with a localized text field and has no logic.
 */
namespace LostPhone {
    public class AttachmentAnswer {
        public string identifier;
        public LocalizedField text;

        public AttachmentAnswer(string identifier, LocalizedField text) {
            this.identifier = identifier;
            this.text = text;
        }
    }
}
