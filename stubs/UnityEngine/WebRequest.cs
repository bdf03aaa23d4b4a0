// Stand-in for Unity's engine (UnityEngine.Networking), written for this project; it is not Unity's code.
// UnityWebRequest reads the file a file:// URL (or a plain path) names; there is no network here, so any
// other URL, like a missing file, fails: the request is done, its download handler is not, and the text
// is empty.
using System;
using System.IO;

namespace UnityEngine.Networking {
    public class DownloadHandler {
        public bool isDone { get; internal set; }

        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable {
        private UnityWebRequest(string url) {
            this.url = url;
        }

        public string url { get; }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public bool isDone { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        /// <summary>Reads the file at once; the returned operation is done, and so is the download handler when the file was read.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest() {
            string path = null;
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.IsFile) {
                path = uri.LocalPath;
            } else if (Path.IsPathRooted(url ?? "")) {
                path = url;
            }
            bool found = path != null && File.Exists(path);
            downloadHandler.text = found ? File.ReadAllText(path) : "";
            downloadHandler.isDone = found;
            isDone = true;
            var op = new UnityWebRequestAsyncOperation();
            op.Finish();
            return op;
        }

        /// <summary>Nothing native is held here.</summary>
        public void Dispose() { }
    }
}
