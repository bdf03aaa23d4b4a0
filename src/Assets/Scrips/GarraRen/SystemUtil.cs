using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Scrips.GarraRen
{
    /// <summary>
    /// 系统相关处理
    /// </summary>
    public class SystemUtil
    {

        /// <summary>
        /// 垃圾收集
        /// </summary>
        /// <param name="beforeCollect"></param>
        public static void GarbageCollect(Action beforeCollect)
        {
            try
            {
                // The callback runs first so that references it releases can be reclaimed in this
                // pass. If it throws, no collection happens and the exception is logged.
                beforeCollect?.Invoke();
                System.GC.Collect(); //强制执行一次垃圾回收
                // Objects freed by finalizers that run here are reclaimed only by a later
                // collection.
                System.GC.WaitForPendingFinalizers(); //等待终结器执行完成
                Debug.Log("GarbageCollect successful！");
            }
            catch (System.Exception ex)
            {
                Debug.Log("GarbageCollect exception :" + ex.Message);
            }
        }

        /// <summary>
        /// 垃圾收集
        /// </summary>
        /// <param name="beforeCollect"></param>
        public static void GarbageCollectSoh(Action beforeCollect)
        {
            try
            {
                beforeCollect?.Invoke();

                // 先执行 GC 处理第0代对象
                System.GC.Collect(0, GCCollectionMode.Forced);
                System.GC.WaitForPendingFinalizers();

                // 再执行 GC 处理第1代对象
                System.GC.Collect(1, GCCollectionMode.Forced);
                System.GC.WaitForPendingFinalizers();

                // 最后执行 GC 处理老年对象
                System.GC.Collect(2, GCCollectionMode.Forced);
                System.GC.WaitForPendingFinalizers();

                Debug.Log("GarbageCollect successful！");
            }
            catch (System.Exception ex)
            {
                Debug.Log("GarbageCollect exception :" + ex.Message);
            }
        }

        /// <summary>
        /// 添加路径到系统Path环境变量
        /// </summary>
        /// <param name="pathToAdd">路径</param>
        public static void AddToSystemPath(string pathToAdd)
        {
            try
            {
                // 获取当前系统 PATH 值
                string oldPath = Environment.GetEnvironmentVariable("Path", EnvironmentVariableTarget.Machine);
                if (string.IsNullOrEmpty(oldPath))
                    oldPath = string.Empty;

                // 检查是否已存在该路径
                if (oldPath.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList().Contains(pathToAdd))
                {
                    UnityEngine.Debug.LogWarning($"路径 {pathToAdd} 已存在于系统 PATH 中，无需重复添加");
                    return;
                }

                // 构建新 PATH 值（追加路径）
                string newPath = $@"{oldPath};{pathToAdd}";
                // A quote would break the quoted command passed to PowerShell, so such a path is
                // refused.
                if (newPath.Contains("\""))
                {
                    UnityEngine.Debug.LogError($"添加路径到 PATH 失败: {pathToAdd}");
                    return;
                }

                // 写入系统环境变量: SetEnvironmentVariable keeps the whole value, where setx cuts
                // it at 1024 characters. A single quote is doubled inside PowerShell's quotes.
                ProcessStartInfo psi = new ProcessStartInfo()
                {
                    FileName = "powershell.exe",
                    Arguments = $@"-NoProfile -Command ""[Environment]::SetEnvironmentVariable('Path', '{newPath.Replace("'", "''")}', 'Machine')""", // Machine 表示系统级修改
                    Verb = "runas", // 关键！请求管理员权限
                    UseShellExecute = true,
                    CreateNoWindow = false
                };

                // Returns without waiting. The log below means only that PowerShell was launched,
                // and its result is not checked. A declined elevation prompt makes Start throw,
                // which the catch below logs.
                Process.Start(psi)?.Dispose();
                UnityEngine.Debug.Log($"路径 {pathToAdd} 已添加到系统 PATH 环境变量（需要管理员权限）");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError($"添加路径到 PATH 失败: {ex.Message}");
            }
        }

        /// <summary>
        /// 添加路径到进程Path环境变量
        /// 使用System.Environment.SetEnvironmentVariable设置进程级环境变量
        /// 注意！：只有当前进程生效，重启软件失效
        /// </summary>
        /// <param name="pathToAdd">路径</param>
        public static void AddToSystemPathProcess(string pathToAdd)
        {
            try
            {
                // 获取当前进程 PATH 值
                string oldPath = Environment.GetEnvironmentVariable("Path", EnvironmentVariableTarget.Process) ?? string.Empty;
                // 检查是否已存在该路径
                if (!oldPath.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList().Contains(pathToAdd))
                {
                    // 构建新 PATH 值（追加路径）
                    string newPath = $@"{oldPath};{pathToAdd}";
                    // Defaults to process scope, so the change is lost when the app exits, and
                    // child processes started afterwards inherit it.
                    Environment.SetEnvironmentVariable("Path", newPath);
                    UnityEngine.Debug.Log($"Path '{pathToAdd}' add to the PATH environment variable successful");
                }
                else
                {
                    UnityEngine.Debug.Log($"Path '{pathToAdd}' already exist in PATH environment variable");
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log($"Path '{pathToAdd}' add to the PATH environment variable failed,Exception:" + ex.Message);
            }
        }

        /// <summary>
        /// 输出当前环境变量Path 
        /// </summary> 
        public static void PrintEnvironmentVariables()
        {
            UnityEngine.Debug.Log("EnvironmentVariables Path :");
            var t = Environment.GetEnvironmentVariables();
            foreach (var singleKey in t.Keys)
            {
                string singleKeys = singleKey.ToString();
                // The key comparison is case-sensitive, so only a key spelled exactly "Path" is
                // printed.
                if (singleKeys.Equals("Path"))
                {
                    var environmentValueObj = t[singleKeys];
                    string environmentValues = environmentValueObj == null ? string.Empty : environmentValueObj.ToString();
                    var environmentValuesArray = environmentValues.Split(';', StringSplitOptions.RemoveEmptyEntries);
                    foreach (var singlePath in environmentValuesArray)
                    {
                        UnityEngine.Debug.Log("    " + singlePath);
                    }
                }
            } 
        }
    }
}
