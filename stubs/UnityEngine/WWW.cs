// Stand-in for UnityEngine.WWW, WWWForm and AssetBundle (Unity engine): real HTTP through one
// HttpClient, finished inside the constructor, so isDone is true at once. Setting WEB_SERVICES_URL
// (e.g. http://127.0.0.1:8080) replaces the scheme, host and port of every address.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public readonly string url;
		public readonly string error;
		public readonly byte[] bytes = new byte[0];

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try {
				string target = url, root = Environment.GetEnvironmentVariable("WEB_SERVICES_URL");
				if (!string.IsNullOrEmpty(root)) {
					Uri r = new Uri(root);
					target = new UriBuilder(url) { Scheme = r.Scheme, Host = r.Host, Port = r.Port }.Uri.AbsoluteUri;
				}
				HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, target);
				if (form != null) request.Content = form.Content();
				using (HttpResponseMessage response = client.SendAsync(request).GetAwaiter().GetResult()) {
					bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (TaskCanceledException) {
				error = "Request timed out";
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle { get { return error == null ? new AssetBundle() : null; } }
		// Nothing in the game reads a downloaded picture or bundle's content: a blank 8 x 8 picture.
		public Texture2D texture { get { return new Texture2D(8, 8); } }
		// The request finished in the constructor and holds nothing to release.
		public void Dispose() { }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddBinaryData(string fieldName, byte[] contents) { files.Add(new KeyValuePair<string, byte[]>(fieldName, contents)); }

		// Url-encoded, or multipart/form-data once binary data was added.
		internal HttpContent Content()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			MultipartFormDataContent m = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> f in fields) m.Add(new StringContent(f.Value), f.Key);
			foreach (KeyValuePair<string, byte[]> f in files) m.Add(new ByteArrayContent(f.Value), f.Key, "file.dat");
			return m;
		}
	}

	// A downloaded asset bundle (Downloader caches them by address); nothing reads its content.
	public class AssetBundle : Object { }
}
