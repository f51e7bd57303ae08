// stand-in of UnityEngine.WWW and WWWForm: real HTTP, done within the constructor
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<string[]> mFields = new List<string[]>();
		internal readonly List<object[]> mFiles = new List<object[]>();

		public void AddField(string fieldName, string value) { mFields.Add(new string[] { fieldName, value ?? "" }); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			mFiles.Add(new object[] { fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream" });
		}
	}

	public sealed class WWW
	{
		static readonly HttpClient theClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string url { get; private set; }
		public string text { get; private set; } = "";
		public string error { get; private set; }

		/// <summary>
		/// The request completes inside this constructor and blocks the caller, unlike Unity's WWW,
		/// which returns at once and fills text and error later.
		/// </summary>
		public WWW(string url) { Fetch(url, null); }
		public WWW(string url, WWWForm form) { Fetch(url, form); }

		void Fetch(string sUrl, WWWForm form)
		{
			this.url = sUrl;
			if (UnityHost.Reachability == NetworkReachability.NotReachable)
			{
				error = "Could not connect: no internet connection";
				return;
			}
			Uri uri;
			if (!Uri.TryCreate(sUrl, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
			{
				error = "Malformed URL: " + sUrl;
				return;
			}
			//nothing leaves this machine
			if (!uri.IsLoopback)
			{
				// Only loopback hosts are fetched in this stub; Unity's WWW would try any host.
				error = "Couldn't resolve host '" + uri.Host + "'";
				return;
			}
			try
			{
				HttpResponseMessage res = form == null
					? theClient.GetAsync(uri).GetAwaiter().GetResult()
					: theClient.PostAsync(uri, Content(form)).GetAwaiter().GetResult();
				text = Encoding.UTF8.GetString(res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
				if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e is System.Threading.Tasks.TaskCanceledException ? "Timed out" : e.GetBaseException().Message;
			}
		}

		static HttpContent Content(WWWForm form)
		{
			// Every form is sent as multipart, even with no binary data; Unity URL-encodes such a
			// form.
			MultipartFormDataContent m = new MultipartFormDataContent();
			foreach (string[] f in form.mFields)
			{
				StringContent c = new StringContent(f[1], Encoding.UTF8);
				c.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"" + f[0] + "\"" };
				m.Add(c);
			}
			foreach (object[] f in form.mFiles)
			{
				ByteArrayContent c = new ByteArrayContent((byte[])f[1]);
				c.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"" + f[0] + "\"", FileName = "\"" + f[2] + "\"" };
				c.Headers.ContentType = new MediaTypeHeaderValue((string)f[3]);
				m.Add(c);
			}
			return m;
		}
	}
}
