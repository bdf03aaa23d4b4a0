/*
 * String constants for level names; LevelHelper maps only SuperSensor to a level.
 */
namespace Assets.Scrips.Modules.RsMain.Levels.LevelUtils {
    public class LevelName {
        public const string SuperSensor = "SuperSensor";
        public const string Loading = "Loading";
    }
}
