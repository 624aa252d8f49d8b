/*
 * Lovbirds profile data: name, age as text, localized gender and description, an avatar, contacts
 * and suggested profiles. The constructor leaves contacts, youMayLike and avatar null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LostPhone {
    public class LovbirdsProfile {
        public string name;
        public string age;
        public LocalizedField gender;
        public LocalizedField description;
        public List<LovbirdsContact> contacts;
        public List<LovbirdsProfile> youMayLike;
        public Sprite avatar;
        
        public LovbirdsProfile(string name, string age, LocalizedField gender, LocalizedField description) {
            this.name = name;
            this.age = age;
            this.gender = gender;
            this.description = description;
        }
    }
}
