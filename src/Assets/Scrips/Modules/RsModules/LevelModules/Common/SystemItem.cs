/*
 * Lifecycle shell exposing Init, Update and Destroy hooks that do no work.
 */
namespace Assets.Scrips.Modules.RsModules.LevelModules.Common {
    public class SystemItem {
        public void Init() {
        }

        public void Update() {
        }

        public void Destroy() {
        }
    }
}
