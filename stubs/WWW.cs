// Stand-in for UnityEngine.WWW: fetches http:, https: and file: addresses on a background task; a coroutine may yield it.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool finished;
		byte[] data = new byte[0];
		string failure, address;

		public WWW(string url)
		{
			address = url;
			Task.Run(() => {
				try {
					Uri uri = new Uri(url);
					if (uri.IsFile) data = File.ReadAllBytes(uri.LocalPath);
					else {
						HttpResponseMessage response = client.GetAsync(uri).Result;
						data = response.Content.ReadAsByteArrayAsync().Result;
						if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception e) { failure = (e is AggregateException ? e.InnerException : e).Message; }
				finished = true;
			});
		}

		internal bool isDone { get { return finished; } }
		public string error { get { return finished ? failure : null; } }
		internal byte[] bytes { get { return finished ? data : new byte[0]; } }
		public string text { get { return finished ? Encoding.UTF8.GetString(data) : ""; } }
		/// <summary>
		/// Reads only the image size from the bytes; Unity decodes the pixels into the texture.
		/// </summary>
		public Texture2D texture {
			get {
				int w, h;
				Resources.imageSize(bytes, out w, out h);
				Texture2D loaded = new Texture2D(w, h);
				loaded.name = Path.GetFileNameWithoutExtension(new Uri(address).LocalPath);
				return loaded;
			}
		}

		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
	}
}
