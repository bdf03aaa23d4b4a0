/*
 * Holds the key under which SuperSensorManager registers its scene presenter.
 */
namespace Assets.Scrips.Modules.RsModules.LevelModules.HmiDebug.Presenters
{
    public class SuperSensorPresenterName
    {
        public const string SuperSensorPresenter = "SuperSensorPresenter";
    }
}
