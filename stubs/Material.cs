// Stand-in for UnityEngine.Material: keeps its colour, texture and float properties.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; floats.TryGetValue(propertyName, out v); return v; }

		internal Material copy()
		{
			Material m = new Material();
			m.name = name;
			m.color = color;
			m.mainTexture = mainTexture;
			m.floats = new Dictionary<string, float>(floats);
			return m;
		}
	}
}
