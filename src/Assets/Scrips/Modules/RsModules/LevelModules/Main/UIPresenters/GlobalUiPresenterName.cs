/*
 * String constants naming the global UI presenters, here the take-over panel.
 */
namespace Assets.Scrips.Modules.RsModules.LevelModules.Main.UIPresenters
{
    public class GlobalUiPresenterName
    {
        public const string TakeOverPanel = "TakeOverPanel";
    }
}
