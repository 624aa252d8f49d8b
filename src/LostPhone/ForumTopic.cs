/*
 * Forum topic record with identifier, privacy string and localized name. Topics built with the
 * full constructor start unread.
 */
namespace LostPhone {
    public class ForumTopic {
        public string identifier;
        public string privacy;
        public LocalizedField name;
        public bool read;
        
        public ForumTopic() { }
        
        public ForumTopic(string identifier, string privacy, LocalizedField name) {
            this.identifier = identifier;
            this.privacy = privacy;
            this.name = name;
            this.read = false;
        }
    }
}
