// The start: builds the scene, runs frames on the real clock (about 60 a second) and takes a player's commands,
// one a line, from standard input: click, type, drag, wait, look, quit.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
	const double FrameTime = 1.0 / 60;

	public static int Main()
	{
		Console.OutputEncoding = Encoding.UTF8;
		GameScene.Build();
		// The first frame (the Start messages) is shown before any tap, so a first command is not undone by it.
		Runtime.Frame();

		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		Stopwatch clock = Stopwatch.StartNew();
		double waitUntil = 0;
		double next = 0;
		while (true)
		{
			while (clock.Elapsed.TotalSeconds >= waitUntil)
			{
				string line;
				if (!lines.TryTake(out line))
				{
					if (lines.IsCompleted) return Quit();
					break;
				}
				line = line.Trim();
				if (line.Length == 0) continue;
				Console.WriteLine("> " + line);
				if (line == "quit") return Quit();
				if (line.StartsWith("wait "))
				{
					double s;
					if (double.TryParse(line.Substring(5).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out s))
						waitUntil = clock.Elapsed.TotalSeconds + s;
					else
						Console.WriteLine("bad seconds " + line.Substring(5));
					continue;
				}
				try
				{
					Command(line);
				}
				catch (Exception e)
				{
					Console.WriteLine(e);
				}
				// One frame between commands, as between two taps: Start runs on a screen just shown.
				break;
			}

			try
			{
				Runtime.Frame();
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}

			next += FrameTime;
			double now = clock.Elapsed.TotalSeconds;
			if (next > now) Thread.Sleep(TimeSpan.FromSeconds(next - now));
			else if (now - next > 0.25) next = now;
		}
	}

	static int Quit()
	{
		Runtime.Quit();
		return 0;
	}

	static void Command(string line)
	{
		int sp = line.IndexOf(' ');
		string verb = sp < 0 ? line : line.Substring(0, sp);
		string rest = sp < 0 ? string.Empty : line.Substring(sp + 1).Trim();
		switch (verb)
		{
			case "click":
				Click(rest);
				break;
			case "type":
				Type(rest);
				break;
			case "drag":
				Drag(rest);
				break;
			case "look":
				Look(rest);
				break;
			default:
				Console.WriteLine("unknown command " + verb);
				break;
		}
	}

	static GameObject Find(string path)
	{
		GameObject go = Resolve(path);
		if (go == null) Console.WriteLine("no object " + path);
		return go;
	}

	/// <summary>
	/// GameObject.Find, and "Name#k" for the k-th of several children named alike (as look prints them).
	/// </summary>
	static GameObject Resolve(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go != null || path.IndexOf('#') < 0) return go;
		string[] parts = path.Trim('/').Split('/');
		int first = Array.FindIndex(parts, p => p.Contains("#"));
		if (first <= 0) return null;
		go = GameObject.Find(string.Join("/", parts, 0, first));
		for (int i = first; go != null && i < parts.Length; i++)
		{
			string name = parts[i];
			int k = 1;
			int h = name.LastIndexOf('#');
			if (h >= 0 && int.TryParse(name.Substring(h + 1), out k)) name = name.Substring(0, h);
			else k = 1;
			Transform t = go.transform;
			go = null;
			for (int c = 0; c < t.childCount; c++)
			{
				if (t.GetChild(c).name == name && --k == 0)
				{
					go = t.GetChild(c).gameObject;
					break;
				}
			}
		}
		return go;
	}

	static void Click(string path)
	{
		GameObject go = Find(path);
		if (go == null) return;
		// A touch reaches only what its collider covers: a collider shrunk to nothing takes no tap.
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box != null && box.size == Vector3.zero)
		{
			Console.WriteLine("no tap reaches " + path);
			return;
		}
		// The touch at the object's place on the screen (the screen's centre is the UI's origin).
		Vector3 p = Vector3.zero;
		for (Transform t = go.transform; t != null; t = t.parent) p += t.localPosition;
		UICamera.currentTouch.pos = new Vector2(p.x + Screen.width / 2f, p.y + Screen.height / 2f);
		go.SendMessage("OnClick");
	}

	/// <summary>
	/// `type PATH TEXT`: paths hold spaces, so the path is the longest leading part that names an input.
	/// </summary>
	static void Type(string rest)
	{
		for (int i = rest.Length; i > 0; i = rest.LastIndexOf(' ', i - 1))
		{
			GameObject go = Resolve(rest.Substring(0, i));
			UIInput input = go != null ? go.GetComponent<UIInput>() : null;
			if (input == null) continue;
			input.value = i < rest.Length ? rest.Substring(i + 1) : string.Empty;
			return;
		}
		Console.WriteLine("no input in " + rest);
	}

	static void Drag(string rest)
	{
		int sp = rest.LastIndexOf(' ');
		float dx;
		if (sp < 0 || !float.TryParse(rest.Substring(sp + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out dx))
		{
			Console.WriteLine("drag PATH DX");
			return;
		}
		string path = rest.Substring(0, sp).Trim();
		GameObject go = Find(path);
		if (go == null) return;
		UIScrollView sv = go.GetComponent<UIScrollView>();
		if (sv == null)
		{
			Console.WriteLine("no scroll view " + path);
			return;
		}
		Vector3 p = sv.transform.localPosition;
		sv.transform.localPosition = new Vector3(p.x + dx, p.y, p.z);
		if (sv.onDragFinished != null) sv.onDragFinished();
	}

	static void Look(string path)
	{
		GameObject go = Find(path);
		if (go == null) return;
		if (!go.activeInHierarchy)
		{
			Console.WriteLine(PathOf(go.transform) + " (hidden)");
			return;
		}
		Look(go.transform);
	}

	static void Look(Transform t)
	{
		if (!t.gameObject.activeInHierarchy) return;
		UILabel label = t.GetComponent<UILabel>();
		if (label != null && label.enabled)
			Console.WriteLine(PathOf(t) + ": " + (label.text ?? string.Empty).Replace("\n", "\\n"));
		UISprite sprite = t.GetComponent<UISprite>();
		if (sprite != null && sprite.enabled)
			Console.WriteLine(PathOf(t) + " [" + sprite.spriteName + "]");
		if (t.GetComponent<UIScrollView>() != null)
			Console.WriteLine(PathOf(t) + " @" + t.localPosition.x.ToString(CultureInfo.InvariantCulture) + "," + t.localPosition.y.ToString(CultureInfo.InvariantCulture));
		UITexture texture = t.GetComponent<UITexture>();
		if (texture != null && texture.enabled && texture.mainTexture != null)
			Console.WriteLine(PathOf(t) + " <" + texture.width + "x" + texture.height + ">");
		for (int i = 0; i < t.childCount; i++) Look(t.GetChild(i));
	}

	static string PathOf(Transform t)
	{
		StringBuilder sb = new StringBuilder(Step(t));
		for (Transform p = t.parent; p != null; p = p.parent) sb.Insert(0, Step(p) + "/");
		return sb.ToString();
	}

	/// <summary>
	/// The name, with "#k" when siblings share it.
	/// </summary>
	static string Step(Transform t)
	{
		if (t.parent == null) return t.name;
		int k = 0, n = 0;
		for (int c = 0; c < t.parent.childCount; c++)
		{
			Transform s = t.parent.GetChild(c);
			if (s.name != t.name) continue;
			n++;
			if (s == t) k = n;
		}
		return n > 1 ? t.name + "#" + k : t.name;
	}
}
