/*
 * A Lovbirds contact holds a name, an avatar and a message list that AddLovbirdsMessage appends to
 * in call order. The parameterless constructor leaves that list null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LostPhone {
    public class LovbirdsContact {
        public string name;
        public List<LovbirdsMessage> messages;
        public Sprite avatar;
        
        public LovbirdsContact() {}

        public LovbirdsContact(string name) {
            this.name = name;
            this.messages = new List<LovbirdsMessage>();
        }

        public void AddLovbirdsMessage(LovbirdsMessage m) {
            messages.Add(m);
        }
    }
}
