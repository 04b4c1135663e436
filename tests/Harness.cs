using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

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
	public readonly string Proxy;
	public readonly List<string> Requests = new List<string>();
	private Process player;
	private readonly System.Text.StringBuilder printed = new System.Text.StringBuilder();

	public Harness()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		Proxy = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
	}

	private static string findRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Wheels.slnx"))) {
			dir = Path.GetDirectoryName(dir);
		}
		return dir;
	}

	/// <summary>
	/// The centre colour of a shipped picture, as `screen` prints it.
	/// </summary>
	public static string Colour(string picture)
	{
		UnityEngine.Texture2D t = new UnityEngine.Texture2D(0, 0);
		t.LoadImage(File.ReadAllBytes(Path.Combine(Root, "stubs/server/content/data/app/images", picture + ".png")));
		UnityEngine.Color32 c = t.GetPixel(t.width / 2, t.height / 2);
		return string.Format("#{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
	}

	/// <summary>
	/// The lines of a `screen` listing about elements whose name starts so.
	/// </summary>
	public static string[] Lines(string screen, string element)
	{
		return screen.Split('\n').Where(l => l.StartsWith("gui " + element)).ToArray();
	}

	/// <summary>
	/// The `screen` listings in what the player printed, each starting at its scene number.
	/// </summary>
	public static string[] Screens(string output)
	{
		return ("\n" + output).Split("\nscene ").Where(s => Regex.IsMatch(s, "^\\d+\n")).ToArray();
	}

	/// <summary>
	/// The tap command for the centre of the first element on the line that holds the text.
	/// </summary>
	public static string TapOn(string screen, string text)
	{
		Match r = Regex.Match(screen.Split('\n').First(l => l.Contains(text)), @"rect \((-?\d+), (-?\d+), (\d+), (\d+)\)");
		return "tap " + (int.Parse(r.Groups[1].Value) + int.Parse(r.Groups[3].Value) / 2) + " " + (int.Parse(r.Groups[2].Value) + int.Parse(r.Groups[4].Value) / 2);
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
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(Root, "stubs/server/" + build + "server.dll") + " --port " + new Uri(Proxy).Port + " --root " + Content);
		info.RedirectStandardOutput = true;
		server = Process.Start(info);
		string line;
		while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("listening on ")) {
		}
		Process running = server;
		new System.Threading.Thread(() => {
			string request;
			while ((request = running.StandardOutput.ReadLine()) != null) {
				lock (Requests) {
					Requests.Add(request);
				}
			}
		}) { IsBackground = true }.Start();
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
	/// Starts the player; the commands follow with Send.
	/// </summary>
	public void Launch()
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(Root, "player/" + build + "player.dll") + " --data " + Data);
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.Environment["http_proxy"] = Proxy;
		printed.Clear();
		player = Process.Start(info);
	}

	public void Send(params string[] commands)
	{
		player.StandardInput.Write(string.Join("\n", commands) + "\n");
		player.StandardInput.Flush();
	}

	/// <summary>
	/// Reads what the player prints until a line holds the text.
	/// </summary>
	public void Expect(string text)
	{
		string line;
		while ((line = player.StandardOutput.ReadLine()) != null) {
			printed.AppendLine(line);
			if (line.Contains(text)) {
				return;
			}
		}
	}

	/// <summary>
	/// Ends the commands with quit and returns all that the player printed.
	/// </summary>
	public string Finish()
	{
		Send("quit");
		player.StandardInput.Close();
		printed.Append(player.StandardOutput.ReadToEnd());
		player.WaitForExit();
		player.Dispose();
		return printed.ToString();
	}

	/// <summary>
	/// Runs the player on the commands, one a line, and returns all that it printed.
	/// </summary>
	public string Play(params string[] commands)
	{
		Launch();
		Send(commands);
		return Finish();
	}

	public void Dispose()
	{
		StopServer();
		Directory.Delete(Data, true);
	}
}
