// Stand-in for Unity's WWW (UnityEngine): a real HTTP GET on a background task; coroutines wait for isDone.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable, IDoneWaitable
    {
        volatile bool done;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage r = await Networking.Http.Client.GetAsync(url))
                    {
                        bytes = await r.Content.ReadAsByteArrayAsync();
                        this.url = r.RequestMessage.RequestUri.AbsoluteUri;
                        if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
                catch (Exception e) { error = e.Message; }
                done = true;
            });
        }

        // The address reached after redirects, once done.
        public string url { get; private set; }
        public bool isDone => done;
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        // A blank texture of the image's size (read from a PNG or JPEG header; 8x8 otherwise).
        public Texture2D texture
        {
            get
            {
                // Unity's WWW decodes the image's pixels into the texture; this stub never does.
                byte[] b = bytes;
                int w = 8, h = 8;
                if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G') { w = Be(b, 16, 4); h = Be(b, 20, 4); }
                else if (b.Length > 3 && b[0] == 0xFF && b[1] == 0xD8)
                    for (int i = 2; i + 9 < b.Length && b[i] == 0xFF; i += 2 + Be(b, i + 2, 2))
                        if (b[i + 1] >= 0xC0 && b[i + 1] <= 0xCF && b[i + 1] != 0xC4 && b[i + 1] != 0xC8 && b[i + 1] != 0xCC) { h = Be(b, i + 5, 2); w = Be(b, i + 7, 2); break; }
                return new Texture2D(w, h);
            }
        }

        static int Be(byte[] b, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = (v << 8) | b[at + i]; return v; }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);

        /// <summary>
        /// Dispose does nothing here, so the download runs on, unlike Unity's WWW, which aborts it.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    internal static class Http
    {
        internal static readonly HttpClient Client = new HttpClient();
    }
}
