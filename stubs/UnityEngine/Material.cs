/* Stand-in for the game engine: a material as a bag of named properties (Material): what is set is read back. */
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Dictionary<string, object> mProperties = new Dictionary<string, object>();

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			mProperties = new Dictionary<string, object>(source.mProperties);
		}

		private static string id(int nameId) { return Shader.sNames[nameId]; }

		private T get<T>(string name, T fallback)
		{
			object value;
			return mProperties.TryGetValue(name, out value) && value is T ? (T)value : fallback;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public bool HasProperty(string name) { return mProperties.ContainsKey(name) || mProperties.ContainsKey(name + "/scale"); }
		public bool HasProperty(int nameId) { return HasProperty(id(nameId)); }
		public void SetFloat(string name, float value) { mProperties[name] = value; }
		public void SetFloat(int nameId, float value) { SetFloat(id(nameId), value); }
		public float GetFloat(string name) { return get(name, 0f); }
		public float GetFloat(int nameId) { return GetFloat(id(nameId)); }
		public void SetColor(string name, Color value) { mProperties[name] = value; }
		public void SetColor(int nameId, Color value) { SetColor(id(nameId), value); }
		public Color GetColor(string name) { return get(name, name == "_Color" ? Color.white : Color.black); }
		public Color GetColor(int nameId) { return GetColor(id(nameId)); }
		public void SetVector(string name, Vector4 value) { mProperties[name] = value; }
		public void SetVector(int nameId, Vector4 value) { SetVector(id(nameId), value); }
		public Vector4 GetVector(string name) { return get(name, new Vector4()); }
		public Vector4 GetVector(int nameId) { return GetVector(id(nameId)); }
		public void SetTexture(string name, Texture value) { mProperties[name] = value; }
		public void SetTexture(int nameId, Texture value) { SetTexture(id(nameId), value); }
		public Texture GetTexture(string name) { return get<Texture>(name, null); }
		public Texture GetTexture(int nameId) { return GetTexture(id(nameId)); }
		public void SetTextureScale(string name, Vector2 value) { mProperties[name + "/scale"] = value; }
		public Vector2 GetTextureScale(string name) { return get(name + "/scale", Vector2.one); }

		internal override Object cloneAsset()
		{
			Material m = (Material)base.cloneAsset();
			m.mProperties = new Dictionary<string, object>(mProperties);
			return m;
		}
	}
}
