// Stand-in for UnityEngine.UI.Extensions' HorizontalScrollSnap: a paged view whose page the player's swipe changes.
using System;

namespace UnityEngine.UI.Extensions {
    public class HorizontalScrollSnap : MonoBehaviour {
        public int CurrentPage { get; private set; }

        public event Action<int> OnScreenChanged;

        public void SetScreen(int page) {
            CurrentPage = page;
        }

        internal void Swipe(int page) {
            CurrentPage = page;
            if (OnScreenChanged != null) OnScreenChanged(page);
        }
    }
}
