// Stand-in for the Unity engine: WWW, reading file:// URLs from disk and asking http:// URLs for real.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient sClient = new HttpClient();

        private readonly string mUrl;
        private volatile bool mDone;
        private bool mDisposed;
        private byte[] mBytes;
        private string mError;
        private AssetBundle mBundle;

        public WWW(string url)
        {
            mUrl = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                ReadFile(Uri.UnescapeDataString(url.Substring("file://".Length)));
            }
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Task.Run(() => Request(url));
            }
            else
            {
                mError = "<url> malformed";
                mDone = true;
            }
        }

        private void ReadFile(string path)
        {
            try
            {
                mBytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                mError = "Couldn't open file " + path;
            }
            mDone = true;
        }

        private async Task Request(string url)
        {
            try
            {
                using (HttpResponseMessage response = await sClient.GetAsync(url))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    if (response.IsSuccessStatusCode) mBytes = body;
                    else mError = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                mError = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            if (!mDisposed) mDone = true;
        }

        public string url
        {
            get { return mUrl; }
        }

        internal bool isDone
        {
            get { return mDone; }
        }

        /// <summary>Null while loading and on success.</summary>
        public string error
        {
            get { return mDone ? mError : null; }
        }

        public byte[] bytes
        {
            get { return mDone && mBytes != null ? mBytes : new byte[0]; }
        }

        public string text
        {
            get { return Decode(bytes); }
        }

        /// <summary>The loaded data as a bundle holding one asset, the file's content (whatever name is asked).</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!mDone || mBytes == null) return null;
                if (mBundle == null) mBundle = new AssetBundle(mBytes);
                return mBundle;
            }
        }

        public void Dispose()
        {
            mDisposed = true;
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        public static string UnEscapeURL(string s)
        {
            return WebUtility.UrlDecode(s);
        }

        // UTF-8 without its byte order mark.
        internal static string Decode(byte[] data)
        {
            int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(data, start, data.Length - start);
        }
    }

    public class AssetBundle : Object
    {
        private readonly byte[] mData;
        private bool mUnloaded;

        internal AssetBundle(byte[] data)
        {
            mData = data;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        /// <summary>A TextAsset named NAME holding the bundle's data; a bundle holds no other kind of asset.</summary>
        private Object LoadAsset(string name, Type type)
        {
            // This overload is private in this stub, unlike Unity's AssetBundle, whose
            // LoadAsset(string, Type) is public.
            if (mUnloaded || !type.IsAssignableFrom(typeof(TextAsset))) return null;
            TextAsset asset = new TextAsset(mData);
            asset.name = name;
            return asset;
        }

        /// <summary>
        /// This stub ignores the argument, while Unity's Unload(true) also destroys the objects
        /// loaded from the bundle; here assets already loaded stay usable and only later LoadAsset
        /// calls return null.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            mUnloaded = true;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] mBytes;

        private TextAsset() : this(new byte[0])
        {
        }

        internal TextAsset(byte[] data)
        {
            mBytes = data;
        }

        public string text
        {
            get { return WWW.Decode(mBytes); }
        }

        public byte[] bytes
        {
            get { return mBytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
