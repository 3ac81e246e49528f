using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;

// Starts the game-server stand-in once for the test run, on a free port of this machine, with the tests' data
// file, and points the game's web requests at it through GAME_SERVER_URL.
static class GameServerProcess
{
	static Process process;
	static string url;

	public static void Ensure()
	{
		if (process != null && !process.HasExited)
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
			return;
		}
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string dir = AppContext.BaseDirectory;
		var start = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardOutput = true };
		start.ArgumentList.Add(Path.Combine(dir, "GameServer.dll"));
		start.ArgumentList.Add(port.ToString());
		start.ArgumentList.Add(Path.Combine(dir, "server-data.json"));
		process = Process.Start(start);
		process.OutputDataReceived += (s, e) => { };
		process.BeginOutputReadLine();
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { process.Kill(); } catch (Exception) { } };
		url = "http://127.0.0.1:" + port;
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
		using (var client = new HttpClient())
			for (int i = 0; i < 100; i++)
			{
				try { client.GetAsync(url + "/ping").Wait(); return; }
				catch (AggregateException) { Thread.Sleep(100); }
			}
		throw new InvalidOperationException("the game server did not start");
	}
}
