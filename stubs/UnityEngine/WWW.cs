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
	}
}
