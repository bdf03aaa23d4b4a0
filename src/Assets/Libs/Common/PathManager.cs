/*
 * Builds file-system paths under the Unity data folder and creates the log and record folders on
 * demand for each platform. GetLogPath and DefaultDataDirectory share the same platform switch:
 * desktop editors and players get a folder beside the data folder, Android gets one under
 * persistentDataPath, and any other platform gets an empty string. Each GetLogPath call also
 * starts a background CleanLogs pass that deletes dated files older than three days from the log
 * folder. The remaining getters only concatenate strings, and GetRos2Path is the one that adjusts
 * separators.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Assets.Libs.Core;
using UnityEngine;

namespace Assets.Libs.Common
{
    public class PathManager : Singleton<PathManager>
    {
        /// <summary>
        /// Relative to the Plugins folder and written with forward slashes, which GetRos2Path
        /// converts on Windows PCs.
        /// </summary>
        private const string Ros2Path = @"x86_64/libros2_windows/bin";
        public string GetStreamingAssetsPath()
        {
            return "file://" + Application.dataPath + "/StreamingAssets/";
        }

        public string GetStreamingAssetsWritePath()
        {
            return Application.dataPath + "/StreamingAssets/";
        }

        public string GetLogPath()
        {
            var now = DateTime.Now;
            // The name embeds the local time of the call. CleanLogs only reads names that contain
            // exactly one underscore, so a time format containing '_' would keep these files from
            // ever being cleaned.
            string strFileName = "CarAppLog_" + Assets.Scrips.GarraRen.TimeUtil.GetTimeFormat(now) + ".txt";
            string folderPath = string.Empty;
            if (Application.platform == RuntimePlatform.WindowsEditor ||
               Application.platform == RuntimePlatform.WindowsPlayer ||
               Application.platform == RuntimePlatform.OSXEditor ||
               Application.platform == RuntimePlatform.LinuxPlayer ||
               Application.platform == RuntimePlatform.LinuxEditor ||
               Application.platform == RuntimePlatform.OSXPlayer)
            {
                // Editors and desktop players use an AppLog folder next to the data folder, and
                // the '..' segment is left unresolved in the string.
                folderPath = Application.dataPath + "/../AppLog/";
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                folderPath = Path.Combine(Application.persistentDataPath, "AppLog");
            }
            // Platforms outside both branches, such as WebGL, get an empty string, and no folder
            // is created or cleaned for them.
            if (string.IsNullOrEmpty(folderPath))
            {
                return folderPath;
            }

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            var filePath = Path.Combine(folderPath, strFileName);
            // The cleanup task is not awaited, so the caller gets the path at once while deletion
            // may still be running; CleanLogs catches its own exceptions.
            Task.Run(() =>
            {
                CleanLogs(folderPath);
            });
            return filePath;
        }

        public string DefaultDataDirectory()
        {
            string folderPath = string.Empty;
            if (Application.platform == RuntimePlatform.WindowsEditor ||
               Application.platform == RuntimePlatform.WindowsPlayer ||
               Application.platform == RuntimePlatform.OSXEditor ||
               Application.platform == RuntimePlatform.LinuxPlayer ||
               Application.platform == RuntimePlatform.LinuxEditor ||
               Application.platform == RuntimePlatform.OSXPlayer)
            {
                // Same platform switch as GetLogPath. The desktop result ends in '/' while the
                // Android result from Path.Combine does not, so callers should join names with a
                // combining helper rather than plain concatenation.
                folderPath = Application.dataPath + "/../RecordData/";
            }
            if (Application.platform == RuntimePlatform.Android)
            {
                folderPath = Path.Combine(Application.persistentDataPath, "RecordData");
            }

            if (string.IsNullOrEmpty(folderPath))
            {
                return folderPath;
            }

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            return folderPath;
        }

        private void CleanLogs(string folderPath)
        {
            try
            {
                DateTime tNow = DateTime.Now;
                // The cutoff is three days before now, and only files dated strictly earlier are
                // deleted.
                DateTime tmpTime = tNow.AddDays(-3);

                if (Directory.Exists(folderPath))
                {
                    string[] fileLists = Directory.GetFiles(folderPath);
                    for (var i = 0; i < fileLists.Length; i++)
                    {
                        string fileName = Path.GetFileNameWithoutExtension(fileLists[i]);
                        // A file qualifies only if splitting its name on '_' yields exactly two
                        // parts with a non-empty second part. For example, CarAppLog_stamp
                        // qualifies, while A_B_C splits into three parts and is kept.
                        if (!string.IsNullOrEmpty(fileName) && fileName.Contains("_"))
                        {
                            var date = fileName.Split('_');
                            if (date.Length == 2 && !string.IsNullOrEmpty(date[1]))
                            {
                                var time = Assets.Scrips.GarraRen.TimeUtil.GetTimeFromString(date[1]);
                                // DateTime.MinValue is treated as an unreadable stamp, so such
                                // files are kept.
                                if (!time.Equals(DateTime.MinValue) && time < tmpTime)
                                {
                                    File.Delete(fileLists[i]);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends the whole pass, so files after the failing one wait for the
                // next GetLogPath call.
                Debug.Log($"CleanLogs Exception : {e.Message}");
            }
        }

        /// <summary>
        /// Joins with a single '/' when dir lacks one: ("a/b", "c.txt") and ("a/b/", "c.txt") both
        /// give "a/b/c.txt". An empty dir gives an empty string, an empty file returns dir
        /// unchanged, and a dir ending in a backslash still gets '/' appended.
        /// </summary>
        public static string PathCombine(string dir, string file)
        {
            if (string.IsNullOrEmpty(dir))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(file))
            {
                return dir;
            }

            if (!dir.EndsWith("/"))
            {
                dir = dir + "/";
            }
            return dir + file;
        }

        public string GetPluginsPath()
        {
            return Application.dataPath + "/Plugins/";
        }

        public string GetRos2Path()
        {
            var path = GetPluginsPath() + Ros2Path;
            // On a Windows PC without touch, every '/' becomes '\', including the ones that come
            // from Application.dataPath; on a touch Windows player the forward slashes stay.
            if (CurrentPlatform.WindowsPc)
            {
                path = path.Replace("/", @"\");
            }

            return path;
        }

        public string GetSdkVersionPath()
        {
            return Application.dataPath + "/Plugins/x86_64/";
        }

        public string GetAppRootPath()
        {
            // Returns the parent of the data folder with '..' still in the string.
            return Application.dataPath + "/../";
        }
    }
}
