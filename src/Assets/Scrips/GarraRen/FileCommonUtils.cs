/*
 * Static file helpers for checking, clearing, reading and writing files and for the version files.
 * Each method catches its own exceptions and only logs them, so a caller sees failure as a false,
 * true, null or silent return rather than an exception. EnsureCanCreateFile either clears an
 * existing file through FileDelete or creates the missing parent folder. GetFileData reads a whole
 * file into memory. CopyVersionFile copies the VERSION file from the SDK path to the app root and
 * writes the app version text into the data folder.
 */
using System;
using System.IO;
using UnityEngine;
using Assets.Libs.Common;

namespace Assets.Scrips.GarraRen
{
    /// <summary>
    /// 文件处理相关
    /// </summary>
	public class FileCommonUtils
	{  
        /// <summary>
        /// 文件是否被打开
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool IsFileOpened(string filePath)
        {
            //这里创建路径里面文件的实例，判断文件是否存在
            if (!File.Exists(filePath))
                return false;

            // Starts as true, so any failure to open the file, not only a sharing conflict, is
            // reported as opened.
            bool isOpened = true;
            try
            {
                //这里判断该文件是否已经被打开。
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    isOpened = false;
                }
            }
            catch (Exception ex)
            {
                Debug.Log("IsFileOpened Exception : " + ex.Message);
            }

            return isOpened;
        }

        /// <summary>
        /// 文件删除
        /// </summary>
        /// <param name="filePath"></param>
        public static void FileDelete(string filePath)
        {
            try
            {
                // Truncate empties the file before it is deleted. Both steps share one try, so a
                // file that cannot be opened is not deleted either.
                using (FileStream fs = new FileStream(filePath, FileMode.Truncate))
                {
                    fs.SetLength(0);
                }
                File.Delete(filePath);
            }
            catch (Exception ex)
            {
                Debug.Log("FileDelete Exception : " + ex.Message);
            }
        }

        public static void EnsureCanCreateFile(string filePath)
        {
            try
            {
                if (string.IsNullOrEmpty(filePath))
                    return;
                //如果文件存在，尝试删除已存在文件
                if (File.Exists(filePath))
                {
                    // An existing file is only removed; the folder is not checked, since it holds
                    // that file.
                    FileDelete(filePath);
                    return;
                }
                string folderName = Path.GetDirectoryName(filePath);
                // A bare file name has no folder part, so nothing needs creating.
                if (string.IsNullOrEmpty(folderName))
                    return;
                if (!Directory.Exists(folderName))
                    Directory.CreateDirectory(folderName); 
            }
            catch (Exception ex)
            {
                Debug.Log("EnsureCanCreateFile Exception : " + ex.Message);
            }
        }


        /// <summary>
        /// 得到文件数据
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static byte[] GetFileData(string filePath)
        {
            try
            {
                // An empty path, a missing file or any read error all give null.
                if (string.IsNullOrEmpty(filePath))
                    return null;
                if (!File.Exists(filePath))
                    return null;

                using (FileStream fsRead = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    byte[] fsByte = new byte[fsRead.Length];
                    fsRead.Read(fsByte, 0, fsByte.Length);
                    return fsByte;
                }
            }
            catch (Exception ex)
            {
                Debug.Log("GetFileData Exception : " + ex.Message);
                return null;
            }
        }
        public static void SaveFile(string folderName,string fileName, string text)
        {
            try
            {
                // Writes only when running in the editor, into a folder under the D drive root;
                // the text is stored as fileName plus .json, replacing any earlier file.
                if (!CurrentPlatform.Editor)
                {
                    return;
                }

                string path = Path.Combine("D:\\", folderName);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                File.WriteAllText(Path.Combine(path, fileName+".json"), text);
            }
            catch (Exception ex)
            {
                Debug.Log("SaveFile Exception : " + ex.Message);
            }
        }

        /// <summary>
        /// 复制版本文件
        /// </summary>
        public static void CopyVersionFile()
        {
            try
            {
                var pathManager = Libs.Core.Singleton<Libs.Common.PathManager>.Instance;
                string sdkversionPath = pathManager.GetSdkVersionPath();
                string appRootPath = pathManager.GetAppRootPath();
                string fileName = "VERSION";
                // A failure in the copy is logged inside the overload and does not stop the
                // version text below.
                CopyVersionFile(sdkversionPath, appRootPath, fileName);

                // ToText turns a null version into an empty string, and each underscore becomes a
                // line break, so a version such as 1_2 is written as two lines.
                string text = Application.version.ToText();
                text = text.Replace("_", "\n");
                File.WriteAllText(Application.dataPath + "/AppVersion.txt", text);

                UnityEngine.Debug.Log("Copy version file finished !");
            }
            catch (Exception ex)
            {
                Debug.Log("CopyVersionFile Exception : " + ex.Message);
            }
        }

        /// <summary>
        /// 复制VERSION版本文件
        /// </summary>
        /// <param name="sourceDirectory"></param>
        /// <param name="destinationDirectory"></param>
        /// <param name="fileName"></param>
        public static void CopyVersionFile(string sourceDirectory, string destinationDirectory, string fileName)
        {
            try
            {
                // Paths are joined by plain concatenation, so each directory must end with a
                // separator. A missing source file is skipped without a log.
                string sourceFilePath = sourceDirectory + fileName;
                if (!File.Exists(sourceFilePath))
                    return;
                string destFilePath = destinationDirectory + fileName;
                // An existing destination is overwritten, so it always holds the current version.
                File.Copy(sourceFilePath, destFilePath, true);
            }
            catch (Exception ex)
            {
                Debug.Log("CopyVersionFile Exception : " + ex.Message);
            }
        }
    }  
}
