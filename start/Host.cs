using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part of the program: boots the engine stand-in with the scenes the start builds,
/// and carries out the typed commands (click, key, type, tap, drag, pinch, wait, screen, pause, quit).
/// </summary>
public static class Host
{
	const float settleSeconds = 1f;

	static GameObject selected;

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
				// As NGUI's camera does, the pressed object takes the selection (an input is then typed into).
				if (selected != target)
				{
					if (selected != null) selected.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
					selected = target;
					target.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
				}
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
			case "pinch":
				Vector3 centre = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
				for (int step = 0; step <= 11; step++)
				{
					float spread = Mathf.Lerp(float.Parse(words[3]), float.Parse(words[4]), step / 10f) / 2f;
					TouchPhase phase = step == 0 ? TouchPhase.Began : step == 11 ? TouchPhase.Ended : TouchPhase.Moved;
					EngineHost.TouchFrame(finger(0, centre.x - spread, centre.y, phase), finger(1, centre.x + spread, centre.y, phase));
				}
				break;
			case "wait":
				EngineHost.RunSeconds(words.Length > 1 ? float.Parse(words[1]) : settleSeconds);
				return "";
			case "screen":
				return screen();
			case "pause":
				EngineHost.Pause(true);
				break;
			case "quit":
				Application.Quit();
				return "";
			default:
				return "unknown command: " + words[0];
		}
		EngineHost.RunSeconds(settleSeconds);
		return "";
	}

	static Touch finger(int id, float x, float y, TouchPhase phase)
	{
		Touch touch = new Touch();
		touch.fingerId = id;
		touch.position = new Vector2(x, y);
		touch.phase = phase;
		return touch;
	}

	/// <summary>The Nth active object of that name: those on screen first, in screen order.</summary>
	public static GameObject findActive(string name, int n)
	{
		List<KeyValuePair<Vector3, GameObject>> found = new List<KeyValuePair<Vector3, GameObject>>();
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
		{
			Vector3 view;
			if (go.name == name && go.activeInHierarchy && (go.collider == null || go.collider.enabled)) found.Add(new KeyValuePair<Vector3, GameObject>(inView(go.transform.position, out view) ? view : new Vector3(0, 0, float.MaxValue), go));
		}
		Comparison<Vector3> order = readingOrder();
		found = found.OrderBy(f => f, Comparer<KeyValuePair<Vector3, GameObject>>.Create((a, b) => order(a.Key, b.Key))).ToList();
		return n >= 1 && n <= found.Count ? found[n - 1].Value : null;
	}

	/// <summary>
	/// Screen order: by camera, rows top down, left to right. A camera showing laid-out words (text meshes
	/// named as their text) of which none crosses the middle of the screen shows two pages: left one first.
	/// </summary>
	static Comparison<Vector3> readingOrder()
	{
		HashSet<float> wordCameras = new HashSet<float>(), oneColumn = new HashSet<float>();
		foreach (TextMesh mesh in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
		{
			Vector3 start, end;
			if (mesh.gameObject.name != mesh.text || !mesh.gameObject.activeInHierarchy || !inView(mesh.transform.position, out start)) continue;
			wordCameras.Add(start.z);
			if (start.x < 0.5f && inView(mesh.transform.position + Vector3.right * mesh.renderer.bounds.size.x, out end) && end.x > 0.5f) oneColumn.Add(start.z);
		}
		Func<Vector3, int> column = v => wordCameras.Contains(v.z) && !oneColumn.Contains(v.z) && v.x >= 0.5f ? 1 : 0;
		return (a, b) => a.z != b.z ? a.z.CompareTo(b.z) : column(a) != column(b) ? column(a).CompareTo(column(b)) : Mathf.Abs(a.y - b.y) > 0.01f ? b.y.CompareTo(a.y) : a.x.CompareTo(b.x);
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
			else if (c is MeshRenderer && c.GetComponent<TextMesh>() == null && ((MeshRenderer)c).material.mainTexture != null) shown = "<" + ((MeshRenderer)c).material.mainTexture.name + ">";
			if (string.IsNullOrEmpty(shown) || !c.gameObject.activeInHierarchy) continue;
			if (c is UIWidget && (!((UIWidget)c).enabled || ((UIWidget)c).alpha <= 0f)) continue;
			if (Mathf.Abs(c.transform.lossyScale.x) < 0.01f || Mathf.Abs(c.transform.lossyScale.y) < 0.01f) continue;
			if (c.renderer != null && !c.renderer.enabled) continue;
			Vector3 view;
			if (!inView(c.transform.position, out view)) continue;
			// A laid-out word and the sprites beside it print as one line.
			bool word = c is TextMesh && c.gameObject.name == shown;
			// A button's caption is printed under the button's name, the one `click` takes.
			Transform parent = c.transform.parent;
			string name = c.collider == null && parent != null && parent.collider != null && parent.collider.enabled ? parent.name : c.gameObject.name;
			items.Add(new KeyValuePair<Vector3, string>(view, word ? "\u0001" + shown : (c is UISprite ? "\u0002" : "") + name + ": " + shown.Replace("\n", " / ")));
		}
		Comparison<Vector3> order = readingOrder();
		items.Sort((a, b) => order(a.Key, b.Key));
		StringBuilder text = new StringBuilder();
		bool wordRow = false;
		for (int i = 0; i < items.Count; i++)
		{
			string item = items[i].Value;
			bool word = item[0] == '\u0001', sprite = item[0] == '\u0002';
			if (wordRow && (word || sprite) && items[i].Key.z == items[i - 1].Key.z && Mathf.Abs(items[i].Key.y - items[i - 1].Key.y) <= 0.01f)
			{
				text.Append(" ").Append(word ? item.Substring(1) : item.Substring(item.IndexOf(": ") + 2));
				continue;
			}
			if (i > 0) text.AppendLine();
			wordRow = word;
			text.Append(word || sprite ? item.Substring(1) : item);
		}
		if (items.Count > 0) text.AppendLine();
		return text.ToString();
	}

	/// <summary>Viewport position under the deepest (highest depth, drawn on top) enabled camera that sees the point (z = -depth).</summary>
	static bool inView(Vector3 position, out Vector3 view)
	{
		view = Vector3.zero;
		bool seen = false;
		foreach (Camera cam in UnityEngine.Object.FindObjectsOfType(typeof(Camera)))
		{
			if (!cam.enabled || (seen && cam.depth < -view.z)) continue;
			Vector3 v = cam.WorldToViewportPoint(position);
			if (v.x < -0.001f || v.x > 1.001f || v.y < -0.001f || v.y > 1.001f) continue;
			view = new Vector3(v.x, v.y, -cam.depth);
			seen = true;
		}
		return seen;
	}
}
