using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part of the program: boots the engine stand-in with the scenes the start builds,
/// and carries out the typed commands (click, key, type, tap, drag, wait, screen, quit).
/// </summary>
public static class Host
{
	public static float settleSeconds = 1f;

	public static void boot(string dataPath)
	{
		EngineHost.Reset();
		Directory.CreateDirectory(dataPath);
		EngineHost.DataPath = Path.GetFullPath(dataPath);
		Scenes.registerAll();
		Application.LoadLevel(0);
		EngineHost.RunSeconds(settleSeconds);
	}

	/// <summary>Runs one command line; returns what it prints (screen) or an error line.</summary>
	public static string run(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		switch (words[0])
		{
			case "click":
				if (words.Length < 2) return "usage: click NAME [N]";
				GameObject target = findActive(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
				if (target == null) return "no active object named " + words[1];
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				target.SendMessage("doTouchUp", SendMessageOptions.DontRequireReceiver);
				break;
			case "key":
				if (words.Length < 2) return "usage: key KEYCODE";
				EngineHost.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				break;
			case "type":
				EngineHost.TypeText(line.Trim().Length > 5 ? line.Trim().Substring(5) : "");
				break;
			case "tap":
				EngineHost.Tap(new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0));
				break;
			case "drag":
				Vector3 from = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0), to = new Vector3(float.Parse(words[3]), float.Parse(words[4]), 0);
				EngineHost.MouseDown(from);
				for (int step = 1; step <= 10; step++) EngineHost.MouseMove(Vector3.Lerp(from, to, step / 10f));
				EngineHost.MouseUp(to);
				break;
			case "wait":
				EngineHost.RunSeconds(words.Length > 1 ? float.Parse(words[1]) : settleSeconds);
				return "";
			case "screen":
				return screen();
			case "quit":
				Application.Quit();
				return "";
			default:
				return "unknown command: " + words[0];
		}
		EngineHost.RunSeconds(settleSeconds);
		return "";
	}

	public static GameObject findActive(string name, int n)
	{
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
		{
			if (go.name == name && go.activeInHierarchy && --n == 0) return go;
		}
		return null;
	}

	/// <summary>The renderer stand-in: every visible label, text mesh and sprite, in screen order.</summary>
	public static string screen()
	{
		List<KeyValuePair<Vector3, string>> items = new List<KeyValuePair<Vector3, string>>();
		foreach (Component c in UnityEngine.Object.FindObjectsOfType(typeof(Component)))
		{
			string shown = null;
			if (c is UILabel) shown = ((UILabel)c).text;
			else if (c is TextMesh) shown = ((TextMesh)c).text;
			else if (c is UISprite) shown = "<" + ((UISprite)c).spriteName + ">";
			else if (c is UITexture && ((UITexture)c).mainTexture != null) shown = "<" + ((UITexture)c).mainTexture.name + ">";
			if (string.IsNullOrEmpty(shown) || !c.gameObject.activeInHierarchy) continue;
			if (c is UIWidget && (!((UIWidget)c).enabled || ((UIWidget)c).alpha <= 0f)) continue;
			if (Mathf.Abs(c.transform.lossyScale.x) < 0.01f || Mathf.Abs(c.transform.lossyScale.y) < 0.01f) continue;
			if (c.renderer != null && !c.renderer.enabled) continue;
			Vector3 view;
			if (!inView(c.transform.position, out view)) continue;
			items.Add(new KeyValuePair<Vector3, string>(view, c.gameObject.name + ": " + shown.Replace("\n", " / ")));
		}
		items.Sort((a, b) => a.Key.z != b.Key.z ? a.Key.z.CompareTo(b.Key.z) : Mathf.Abs(a.Key.y - b.Key.y) > 0.01f ? b.Key.y.CompareTo(a.Key.y) : a.Key.x.CompareTo(b.Key.x));
		StringBuilder text = new StringBuilder();
		foreach (KeyValuePair<Vector3, string> item in items) text.AppendLine(item.Value);
		return text.ToString();
	}

	/// <summary>Viewport position under the deepest enabled camera that sees the point (z = camera order).</summary>
	static bool inView(Vector3 position, out Vector3 view)
	{
		view = Vector3.zero;
		bool seen = false;
		int order = 0;
		foreach (Camera cam in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
		{
			order++;
			if (!cam.enabled || !cam.gameObject.activeInHierarchy) continue;
			Vector3 v = cam.WorldToViewportPoint(position);
			if (v.x < -0.001f || v.x > 1.001f || v.y < -0.001f || v.y > 1.001f) continue;
			view = new Vector3(v.x, v.y, -cam.depth);
			seen = true;
		}
		return seen;
	}
}
