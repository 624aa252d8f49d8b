/*
 * An intent that goes home, loads the browser and opens a named website with URL parameters; it
 * plays no sound.
 */
using UnityEngine;

namespace LostPhone {
    public class WebsiteOpenIntent : Intent {
        string websiteName;
        string urlParams;
        bool reset;

        public WebsiteOpenIntent(string websiteName, string urlParams, bool reset) {
            this.websiteName = websiteName;
            this.urlParams = urlParams;
            this.reset = reset;
        }

        public override void Execute() {
            FakeOS.Instance.Home();
			FakeOS.Instance.LoadApp("browser", 1);
            // GetCurrentApp is read right after LoadApp, so the browser app is expected to be
            // current by then.
            FakeOS.Instance.GetCurrentApp().GetComponent<BrowserApp>().OpenWebsite(websiteName, urlParams);
		}

		public override void PlaySFX() {
		}
	}
}
