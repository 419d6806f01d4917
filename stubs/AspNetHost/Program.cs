// AspNetHost: a stand-in for IIS for this project's web service (WebService2/web), run under Mono.
// It hosts an ASP.NET site folder and serves it from HttpListener on a loopback port.
// Usage: mono AspNetHost.exe [site folder] [port]   (defaults: current folder, 127.0.0.1:8090)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace AspNetHost
{
	[Serializable]
	public class Reply { public int Status = 200; public List<string[]> Headers = new List<string[]>(); public byte[] Body; }

	// Lives in the site's AppDomain and runs one request through ASP.NET.
	public class Host : MarshalByRefObject
	{
		public Reply Process(string verb, string page, string query, string contentType, byte[] body)
		{
			var request = new Request(verb, page, query, contentType, body);
			HttpRuntime.ProcessRequest(request);
			request.Ended.WaitOne();
			request.Reply.Body = request.Output.ToArray();
			return request.Reply;
		}
	}

	public class Request : SimpleWorkerRequest
	{
		readonly string verb, contentType;
		readonly byte[] body;
		public readonly Reply Reply = new Reply();
		public readonly MemoryStream Output = new MemoryStream();
		public readonly ManualResetEvent Ended = new ManualResetEvent(false);

		public Request(string verb, string page, string query, string contentType, byte[] body) : base(page, query, TextWriter.Null)
		{
			this.verb = verb; this.contentType = contentType; this.body = body;
		}

		public override string GetHttpVerbName() { return verb; }
		public override string GetKnownRequestHeader(int index)
		{
			if (index == HeaderContentType) return contentType;
			if (index == HeaderContentLength) return body.Length.ToString();
			return base.GetKnownRequestHeader(index);
		}
		public override byte[] GetPreloadedEntityBody() { return body; }
		public override bool IsEntireEntityBodyIsPreloaded() { return true; }
		public override int ReadEntityBody(byte[] buffer, int size) { return 0; }
		/// <summary>
		/// The description is dropped, so HttpListener sends its default reason phrase, unlike IIS,
		/// which sends the one ASP.NET set.
		/// </summary>
		public override void SendStatus(int statusCode, string statusDescription) { Reply.Status = statusCode; }
		public override void SendKnownResponseHeader(int index, string value) { SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value); }
		public override void SendUnknownResponseHeader(string name, string value) { Reply.Headers.Add(new[] { name, value }); }
		public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }
		/// <summary>
		/// Partial flushes send nothing; all output waits in Output until the request ends, unlike
		/// IIS, where Response.Flush reaches the client at once.
		/// </summary>
		public override void FlushResponse(bool finalFlush) { if (finalFlush) Ended.Set(); }
		public override void EndOfRequest() { Ended.Set(); }
	}

	public static class Program
	{
		public static void Main(string[] args)
		{
			string site = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
			int port = args.Length > 1 ? int.Parse(args[1]) : 8090;
			// CreateApplicationHost loads Host from the site's bin/ folder.
			string exe = typeof(Program).Assembly.Location;
			Directory.CreateDirectory(Path.Combine(site, "bin"));
			File.Copy(exe, Path.Combine(site, "bin", Path.GetFileName(exe)), true);
			var host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", site);

			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("Serving " + site + " at http://127.0.0.1:" + port + "/");
			// One request at a time, each waiting for the previous reply, unlike IIS, which serves
			// requests concurrently.
			while (true)
			{
				var context = listener.GetContext();
				try
				{
					var input = new MemoryStream();
					context.Request.InputStream.CopyTo(input);
					string page = context.Request.Url.AbsolutePath.TrimStart('/');
					string query = context.Request.Url.Query.TrimStart('?');
					Reply reply = host.Process(context.Request.HttpMethod, page, query, context.Request.ContentType, input.ToArray());
					context.Response.StatusCode = reply.Status;
					foreach (var header in reply.Headers)
					{
						if (header[0] == "Content-Type") context.Response.ContentType = header[1];
						else if (header[0] != "Content-Length") context.Response.AddHeader(header[0], header[1]);
					}
					context.Response.ContentLength64 = reply.Body.Length;
					context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
					context.Response.Close();
				}
				catch (Exception e) { Console.Error.WriteLine(e); }
			}
		}
	}
}
