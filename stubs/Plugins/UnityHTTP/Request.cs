// Stand-in for UnityHTTP's HTTP.Request (the project's modified copy): real HTTP through HttpClient, results handed back on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Hosting;

namespace HTTP
{
	public class Request
	{
		public static bool LogAllRequests;
		public static bool wwwFallback;
		private static readonly HttpClient Client = new HttpClient();

		public Uri uri;
		public Exception exception;
		public Response response;
		private readonly string method;
		private readonly byte[] body;
		private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
		private Task task;
		private volatile bool done;

		public bool isDone { get { return done; } }

		public Request(string method, string uri) : this(method, uri, (byte[])null) { }

		public Request(string method, string uri, WWWForm form) : this(method, uri, form.data)
		{
			headers.AddRange(form.headers);
		}

		public Request(string method, string uri, byte[] bytes)
		{
			this.method = method.ToUpperInvariant();
			this.uri = new Uri(uri);
			body = bytes;
		}

		public void AddHeader(string name, string value)
		{
			headers.Add(new KeyValuePair<string, string>(name, value));
		}

		// The callback runs once, on the frame loop, when the request has finished or failed.
		public void Send(Action<Request> callback)
		{
			RequestRunner.Run(Finish(callback));
		}

		private IEnumerator Finish(Action<Request> callback)
		{
			yield return WaitForResponse();
			callback(this);
		}

		// Starts the request if it is not under way, then yields null each frame until it is done.
		public IEnumerator WaitForResponse()
		{
			if (task == null)
				task = Task.Run(Fetch);
			while (!done)
				yield return null;
			if (LogAllRequests)
				Debug.Log(InfoString());
		}

		private async Task Fetch()
		{
			try
			{
				// The address sent is HostMap.Rewrite's result rather than uri itself. UnityHTTP
				// sends to the uri as given.
				var message = new HttpRequestMessage(new HttpMethod(method), HostMap.Rewrite(uri.AbsoluteUri));
				if (body != null)
					message.Content = new ByteArrayContent(body);
				foreach (var header in headers)
					if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
						message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				using (HttpResponseMessage reply = await Client.SendAsync(message))
				{
					var replyHeaders = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
					foreach (var header in reply.Headers.Concat(reply.Content.Headers))
						replyHeaders[header.Key] = header.Value.ToList();
					response = new Response((int)reply.StatusCode, await reply.Content.ReadAsByteArrayAsync(), replyHeaders);
				}
			}
			catch (Exception e)
			{
				exception = e;
			}
			done = true;
		}

		public string ResponseText()
		{
			return response == null ? null : response.Text;
		}

		public byte[] ResponseBytes()
		{
			return response == null ? null : response.bytes;
		}

		public string GetResponseHeader(string name)
		{
			List<string> values;
			return response != null && response.headers.TryGetValue(name, out values) ? string.Join(",", values) : null;
		}

		public IEnumerable<string> GetResponseHeaders()
		{
			return response == null ? Enumerable.Empty<string>() : response.headers.Keys;
		}

		public string InfoString()
		{
			return method + " " + uri + " -> " + (response != null ? response.status.ToString() : "no response")
				+ (exception != null ? " " + exception.Message : "");
		}
	}

	public class Response
	{
		public readonly int status;
		public readonly byte[] bytes;
		public readonly Dictionary<string, List<string>> headers;

		public Response(int status, byte[] bytes, Dictionary<string, List<string>> headers)
		{
			this.status = status;
			this.bytes = bytes;
			this.headers = headers;
		}

		public string Text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	// Hidden carrier of the Send coroutines, so callbacks run on the frame loop.
	internal class RequestRunner : MonoBehaviour
	{
		private static RequestRunner instance;

		internal static void Run(IEnumerator routine)
		{
			if (instance == null)
			{
				var carrier = new GameObject("HTTP.RequestRunner");
				DontDestroyOnLoad(carrier);
				instance = carrier.AddComponent<RequestRunner>();
			}
			instance.StartCoroutine(routine);
		}
	}
}
