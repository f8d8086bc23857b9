// Stand-in for the game engine's WWW (UnityEngine): a real HTTP GET, or POST of a WWWForm, run in the background; the frame loop polls isDone.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task request;
		byte[] body;
		string failure;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			request = Task.Run(() => Fetch(form));
		}

		async Task Fetch(WWWForm form)
		{
			try
			{
				HttpResponseMessage response;
				if (form == null)
					response = await client.GetAsync(url);
				else
				{
					ByteArrayContent content = new ByteArrayContent(form.data);
					content.Headers.TryAddWithoutValidation("Content-Type", form.contentType);
					response = await client.PostAsync(url, content);
				}
				using (response)
				{
					body = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + (response.ReasonPhrase ?? response.StatusCode.ToString());
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
		}

		public string url { get; }
		public bool isDone { get { return request.IsCompleted; } }
		// Until the request is done: no error, empty body.
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone && body != null ? body : new byte[0]; } }
		public string data { get { return Encoding.UTF8.GetString(bytes); } }
		public string text { get { return data; } }

		/// A new texture from the downloaded bytes: a PNG's size is read from its header; other data gives the engine's 8x8
		/// placeholder (no image is decoded).
		public Texture2D texture
		{
			get
			{
				byte[] b = bytes;
				bool png = b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
				return png ? new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) : new Texture2D(8, 8);
			}
		}

		static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
	}
}
