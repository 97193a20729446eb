// Stand-in for UnityEngine.WWW: file:// paths, the package's jar:file://<dataPath>!/assets/<path>
// (read from the folder <dataPath>/assets/<path>) and HTTP; any other URL is an error.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        const string JAR = "jar:file://";
        const string FILE = "file://";
        static readonly HttpClient client = new HttpClient();

        readonly string url;
        readonly Task download;
        byte[] data;
        string err;
        float received;
        AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                download = Task.Run(Download);
                return;
            }
            string path = null;
            if (url.StartsWith(JAR) && url.Contains("!/"))
                path = url.Substring(JAR.Length).Replace("!/", "/");
            else if (url.StartsWith(FILE))
                path = url.Substring(FILE.Length);
            if (path == null)
                err = "unsupported url: " + url;
            else if (!File.Exists(path))
                err = "file not found: " + path;
            else
                data = File.ReadAllBytes(path);
        }

        async Task Download()
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                {
                    if ((int)response.StatusCode >= 400)
                    {
                        err = (int)response.StatusCode + " " + response.ReasonPhrase;
                        return;
                    }
                    long total = response.Content.Headers.ContentLength ?? 0;
                    Stream stream = await response.Content.ReadAsStreamAsync();
                    MemoryStream ms = new MemoryStream();
                    byte[] buffer = new byte[8192];
                    int n;
                    while ((n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        ms.Write(buffer, 0, n);
                        if (total > 0) received = (float)ms.Length / total;
                    }
                    data = ms.ToArray();
                }
            }
            catch (Exception e)
            {
                err = e.Message;
            }
        }

        public bool isDone
        {
            get { return download == null || download.IsCompleted; }
        }

        public float progress
        {
            get { return isDone ? 1 : received; }
        }

        public string error
        {
            get { return isDone ? err : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? data : null; }
        }

        public string text
        {
            get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && bytes != null)
                    bundle = new AssetBundle(bytes, Path.GetFileNameWithoutExtension(url.Substring(url.LastIndexOf('/') + 1)));
                return bundle;
            }
        }

        public static string EscapeURL(string s)
        {
            return HttpUtility.UrlEncode(s);
        }

        /// <summary>
        /// Dispose does nothing in this class. In Unity, Dispose ends the request and frees its
        /// data.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
