/*
 * Tests the ASMX service over real HTTP. Each test instance finds the folder above the build
 * output that holds "stubs", starts AspNetHost under mono on a free loopback port and waits until
 * Service1.asmx answers. Requests then go through one HttpClient with that base address, and
 * Dispose stops the process and the client.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace WebService2.Tests
{
	// Runs the ASMX web service (WebService2/web) under Mono in stubs/AspNetHost, which must be built first.
	public class WebServiceTests : IDisposable
	{
		/// <summary>
		/// The XML fragment that HelloWorld must return for both GET and POST.
		/// </summary>
		const string HelloWorld = "<string xmlns=\"http://tempuri.org/\">Hello World</string>";
		readonly Process host;
		readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		public WebServiceTests()
		{
			var root = new DirectoryInfo(AppContext.BaseDirectory);
			while (!Directory.Exists(Path.Combine(root.FullName, "stubs"))) root = root.Parent ?? throw new DirectoryNotFoundException("no stubs folder above " + AppContext.BaseDirectory);
			string exe = Path.Combine(root.FullName, "stubs", "AspNetHost", "bin", "AspNetHost.exe");
			string site = Path.Combine(root.FullName, "WebService2", "web");
			Assert.True(File.Exists(exe) && File.Exists(Path.Combine(site, "bin", "WebService2.Web.dll")), "build WebService2/web and stubs/AspNetHost first");

			// Port 0 makes the OS pick a free port. The listener is stopped so that the host can
			// bind that port.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			client.BaseAddress = new Uri("http://127.0.0.1:" + port + "/");
			host = Process.Start(new ProcessStartInfo("mono") { ArgumentList = { exe, site, port.ToString() }, UseShellExecute = false });
			// Polls every 200 ms. Any HTTP answer, even an error status, ends the loop, while
			// connection failures are retried until 30 s have passed; after that, the exception
			// propagates.
			for (var deadline = DateTime.Now.AddSeconds(30); ; Thread.Sleep(200))
			{
				// Fails at once if the host has quit, instead of waiting out the deadline.
				Assert.False(host.HasExited, "AspNetHost exited");
				try { client.GetAsync("Service1.asmx").Wait(); break; }
				catch (AggregateException) when (DateTime.Now < deadline) { }
			}
		}

		[Fact]
		public async Task HelloWorldAnswersGetAndPost()
		{
			var get = await client.GetAsync("Service1.asmx/HelloWorld");
			Assert.Equal(HttpStatusCode.OK, get.StatusCode);
			Assert.Contains(HelloWorld, await get.Content.ReadAsStringAsync());

			// Sends an empty form-encoded body, since HelloWorld takes no parameters.
			var post = await client.PostAsync("Service1.asmx/HelloWorld", new StringContent("", null, "application/x-www-form-urlencoded"));
			Assert.Equal(HttpStatusCode.OK, post.StatusCode);
			Assert.Contains(HelloWorld, await post.Content.ReadAsStringAsync());
		}

		[Fact]
		public async Task UnknownMethodIsAnError()
		{
			var response = await client.GetAsync("Service1.asmx/Nada");
			// Any status of 400 or higher counts as the expected error.
			Assert.True((int)response.StatusCode >= 400, "status " + (int)response.StatusCode);
		}

		public void Dispose()
		{
			// Kills the host only if it exists and is still running, then waits for it to end.
			if (host != null && !host.HasExited) { host.Kill(); host.WaitForExit(); }
			client.Dispose();
		}
	}
}
