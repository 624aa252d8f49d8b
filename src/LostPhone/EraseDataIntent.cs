/*
 * Deletes the whole save. If an ending-unlock tag existed, it unlocks one achievement and shows
 * the credits; otherwise it unlocks another achievement and restarts.
 */
namespace LostPhone {
    public class EraseDataIntent : Intent {
        public EraseDataIntent() {}

        public override void Execute() {
            // This is checked before Delete, because the tag no longer exists afterwards.
            bool unlocked = ES2.Exists("save?tag=EndingUnlocked");
            ES2.Delete("save");
            if (unlocked) {
                AchievementManager.Instance.Unlock("thetruth");
                ScrollingCredits.Instance.Show();
            }
            else {
                AchievementManager.Instance.Unlock("reset");
                RestartManager.RestartGame();
            }
        }

        public override void PlaySFX() {}
    }
}
