using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the player as the README starts it: the content server on a free loopback port, the player
/// on a command script with http_proxy pointing at it, in a fresh data folder.
/// </summary>
public sealed class Harness : IDisposable
{
	public static readonly string Root = findRoot();
	private static readonly string build = "bin/Debug/net10.0/";
	private Process server;
	public readonly string Data = Directory.CreateTempSubdirectory("player").FullName;
	public string Content = Path.Combine(Root, "stubs/server/content");
	public string Proxy;

	private static string findRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Wheels.slnx"))) {
			dir = Path.GetDirectoryName(dir);
		}
		return dir;
	}

	/// <summary>
	/// A copy of the shipped content folder that a test may change.
	/// </summary>
	public string CopyContent()
	{
		string copy = Path.Combine(Data, "content");
		foreach (string file in Directory.GetFiles(Content, "*", SearchOption.AllDirectories)) {
			string target = Path.Combine(copy, Path.GetRelativePath(Content, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target);
		}
		Content = copy;
		return copy;
	}

	public void StartServer()
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(Root, "stubs/server/" + build + "server.dll") + " --port " + (Proxy == null ? "0" : new Uri(Proxy).Port.ToString()) + " --root " + Content);
		info.RedirectStandardOutput = true;
		server = Process.Start(info);
		string line;
		while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("listening on ")) {
		}
		Proxy = "http://" + line.Substring("listening on ".Length);
		Process running = server;
		new System.Threading.Thread(() => running.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
	}

	public void StopServer()
	{
		if (server != null && !server.HasExited) {
			server.Kill();
			server.WaitForExit();
		}
		server = null;
	}

	/// <summary>
	/// Runs the player on the commands, one a line, and returns all that it printed.
	/// </summary>
	public string Play(params string[] commands)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(Root, "player/" + build + "player.dll") + " --data " + Data);
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.Environment["http_proxy"] = Proxy ?? "http://127.0.0.1:9";
		using (Process player = Process.Start(info)) {
			player.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
			player.StandardInput.Close();
			string output = player.StandardOutput.ReadToEnd();
			player.WaitForExit();
			return output;
		}
	}

	public void Dispose()
	{
		StopServer();
		Directory.Delete(Data, true);
	}
}
