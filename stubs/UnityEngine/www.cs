// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm, real HTTP to the address.
// A form is POSTed as its fields; without a form the request is a GET.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
	}

	public class WWW
	{
		static HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
		internal Task task;
		string body = "", failure;
		public string url;

		public WWW(string url) : this(url, null) {}
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage r = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
					body = await r.Content.ReadAsStringAsync();
					if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e) { failure = e.Message; }
			});
			Engine.requests.Add(this);
		}
		public bool isDone { get { return task.IsCompleted; } }
		public string text { get { return isDone ? body : ""; } }
		public string error { get { return isDone ? failure : null; } }
	}
}
