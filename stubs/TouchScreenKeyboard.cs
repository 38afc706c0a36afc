// Stand-in for UnityEngine.TouchScreenKeyboard: collects the typed text (backspace deletes, return is done).
namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		string _text;
		bool _done;
		float readAt = -1f;

		public bool active = true;

		public static TouchScreenKeyboard Open(string text) { TouchScreenKeyboard k = new TouchScreenKeyboard(); k._text = text ?? ""; return k; }

		public string text { get { read(); return _text; } set { _text = value; } }
		public bool done { get { read(); return _done; } }

		// Takes each frame's typed text once.
		void read()
		{
			if (!active || readAt == Time.time) return;
			readAt = Time.time;
			foreach (char c in Input.inputString) {
				if (c == '\b') { if (_text.Length > 0) _text = _text.Substring(0, _text.Length - 1); }
				else if (c == '\n' || c == '\r') { _done = true; active = false; return; }
				else _text += c;
			}
		}
	}
}
