/*
 * Thin wrappers over Debug.Log. Editor prints only inside the editor, Error prefixes the message,
 * and LogJToken prints a tag followed by the compact JSON of a token, or by nothing when the token
 * is null.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.IO;
using Assets.Libs.Common;

namespace Assets.Scrips.GarraRen
{
    /// <summary>
    /// 日志输出工具
    /// </summary>
    public class LogUtil
    {
        public static void Editor(string log)
        {
            if (!CurrentPlatform.Editor)
            {
                return;
            }
            Debug.Log(log);
        }

        public static void Log(string log)
        {
            Debug.Log(log);
        }

        public static void Error(string errorMsg)
        {
            Debug.Log($"[Error] {errorMsg}");
        }

        public static void LogJToken(string tag, JToken jTokenIn)
        {
            string text = jTokenIn == null ? string.Empty : JsonConvert.SerializeObject(jTokenIn);
            Log(tag + "  " + text);
        }

        /// <summary>
        /// Deletes Player.log under the persistent data path, then turns the Unity logger on or
        /// off. A failed delete is logged and does not stop the switch.
        /// </summary>
        public static void PersistentLogEnable(bool enableUnityEngineLog)
        {
            string persistentLogPath = Path.Combine(Application.persistentDataPath, "Player.log");
            Debug.Log("persistentLogPath:" + persistentLogPath);
            try
            {
                if (File.Exists(persistentLogPath))
                {
                    File.Delete(persistentLogPath);
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log("CleanPersistentLog Exception:" + ex.Message);
            }
            Debug.unityLogger.logEnabled = enableUnityEngineLog;
        }
    }
}
