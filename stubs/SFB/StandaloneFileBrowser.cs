// Stand-in for StandaloneFileBrowser (namespace SFB), written for this project from its callers and
// the documented behaviour; not the maker's code. No dialog can open here: each panel answers at
// once from the folder it is given, as if the user had picked from it.
using System;
using System.IO;
using System.Linq;

namespace SFB {
    /// <summary>A named set of file extensions, without dots; "*" passes every file.</summary>
    public struct ExtensionFilter {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions) {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    /// <summary>The file and folder panels.</summary>
    public static class StandaloneFileBrowser {
        /// <summary>
        /// Answers with the files of <paramref name="directory"/> that pass the filters, newest
        /// first, and only the newest unless <paramref name="multiselect"/>; empty when there are
        /// none or the folder does not exist. No filters pass every file.
        /// </summary>
        public static void OpenFilePanelAsync(string title, string directory, ExtensionFilter[] extensions,
            bool multiselect, Action<string[]> cb) {
            var paths = Array.Empty<string>();
            if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory)) {
                var allowed = (extensions ?? Array.Empty<ExtensionFilter>())
                    .SelectMany(f => f.Extensions ?? Array.Empty<string>())
                    .Select(e => e.TrimStart('.').ToLowerInvariant())
                    .ToList();
                var files = new DirectoryInfo(directory).GetFiles()
                    .Where(f => allowed.Count == 0 || allowed.Contains("*")
                                || allowed.Contains(f.Extension.TrimStart('.').ToLowerInvariant()))
                    .OrderByDescending(f => f.LastWriteTimeUtc)
                    .Select(f => f.FullName);
                paths = (multiselect ? files : files.Take(1)).ToArray();
            }
            cb(paths);
        }

        /// <summary>Answers with <paramref name="directory"/> when it exists, else empty.</summary>
        public static void OpenFolderPanelAsync(string title, string directory, bool multiselect,
            Action<string[]> cb) {
            cb(!string.IsNullOrEmpty(directory) && Directory.Exists(directory)
                ? new[] { directory }
                : Array.Empty<string>());
        }
    }
}
