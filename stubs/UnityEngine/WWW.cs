// Stands in for the Unity engine's API: WWW, WWWForm, AssetBundle, Texture, TextAsset and Resources.
// http/https requests go to the server named by the environment variable GAME_SERVER (default
// http://127.0.0.1:5080), which replaces the scheme, host and port of every address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        volatile bool done;
        string error_;
        byte[] bytes_;
        AssetBundle bundle;

        public WWW(string url) : this(url, null) { }

        // POST with the form's fields url-encoded; GET without a form. file:// is read from disk at once.
        public WWW(string url, WWWForm form)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                try { bytes_ = File.ReadAllBytes(url.Substring(7)); }
                catch (Exception e) { error_ = e.Message; }
                done = true;
                return;
            }
            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                error_ = "Unsupported URL: " + url;
                done = true;
                return;
            }
            string target = Rewrite(url);
            Task.Run(async () =>
            {
                try
                {
                    using (var response = form == null ? await client.GetAsync(target)
                        : await client.PostAsync(target, new FormUrlEncodedContent(form.fields)))
                    {
                        bytes_ = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) error_ = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e) { error_ = e.Message; }
                done = true;
            });
        }

        static string Rewrite(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server)) server = "http://127.0.0.1:5080";
            var uri = new Uri(url);
            return server.TrimEnd('/') + uri.PathAndQuery;
        }

        public bool isDone { get { return done; } }

        // null when fine; the message on failure or a non-2xx status.
        public string error { get { return done ? error_ : null; } }

        public byte[] bytes { get { return done ? bytes_ ?? new byte[0] : new byte[0]; } }

        // UTF-8 of the body, without a byte order mark; "" when there is none.
        public string text
        {
            get
            {
                var b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!done || error_ != null) return null;
                return bundle ?? (bundle = new AssetBundle { mainAsset = Texture.FromPng(bytes) });
            }
        }

        public void Dispose() { }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class AssetBundle : Object
    {
        public Object mainAsset { get; internal set; }

        // The bundle holds nothing beside its loaded texture, which stays: nothing to free.
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }

        // A texture with the size in a PNG's IHDR header; null when the bytes are not a PNG.
        internal static Texture FromPng(byte[] b)
        {
            if (b.Length < 24 || b[0] != 0x89 || b[1] != (byte)'P' || b[2] != (byte)'N' || b[3] != (byte)'G') return null;
            return new Texture { name = "png", width = BigEndian(b, 16), height = BigEndian(b, 20) };
        }

        static int BigEndian(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        // name + any extension in the Resources folder beside the running assembly; null if missing.
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(TextAsset) && typeof(T) != typeof(Object)) return null;
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (var f in Directory.GetFiles(dir, file + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(f) != file) continue;
                string text = File.ReadAllText(f, Encoding.UTF8);
                return (T)(Object)new TextAsset(text) { name = file };
            }
            return null;
        }
    }
}
