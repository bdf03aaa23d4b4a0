/*
 * Turns a level name into a level object or a loading caption. Names compare with case-sensitive
 * string equality, so only exactly "SuperSensor" matches; anything else gets null or an empty
 * string.
 */
using Assets.Libs.Core.Base.Level;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scrips.Modules.RsMain.Levels.LevelUtils {
    public class LevelHelper {
        /// <summary>
        /// Every call builds a fresh SuperSensorLevel, so callers never share an instance.
        /// </summary>
        public static BaseLevel GetLevel(string levelName) {
            if (levelName == LevelName.SuperSensor) {
                return new SuperSensorLevel();
            } 
            return null;
        }

        public static string GetLevelLoadingName(string levelName) {
            if (levelName == LevelName.SuperSensor) {
                return "LOADING";
            }
            return string.Empty;
        }
    }
}
