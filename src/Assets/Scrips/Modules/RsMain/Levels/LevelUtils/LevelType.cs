/*
 * Level kinds stored in one byte, with None as default zero.
 */
using System;

namespace Assets.Scrips.Modules.RsMain.Levels.LevelUtils {
    public enum LevelType : Byte {
        None,
        SuperSensor
    }
}
