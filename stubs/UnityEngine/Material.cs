/* Stand-in for the game engine: a material as a bag of named properties (Material): what is set is read back. */
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Dictionary<string, object> mProperties = new Dictionary<string, object>();

		/// <summary>
		/// The shader argument is ignored, so no property exists until it is set, unlike Unity,
		/// where the material's shader supplies its properties.
		/// </summary>
		public Material(Shader shader)
		{
		}

		private T get<T>(string name, T fallback)
		{
			object value;
			return mProperties.TryGetValue(name, out value) && value is T ? (T)value : fallback;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		/// <summary>
		/// True only for a property set earlier, or a texture whose scale was set, unlike Unity,
		/// which asks the material's shader.
		/// </summary>
		public bool HasProperty(string name) { return mProperties.ContainsKey(name) || mProperties.ContainsKey(name + "/scale"); }
		public void SetFloat(string name, float value) { mProperties[name] = value; }
		public void SetColor(string name, Color value) { mProperties[name] = value; }
		public Color GetColor(string name) { return get(name, name == "_Color" ? Color.white : Color.black); }
		public void SetVector(string name, Vector4 value) { mProperties[name] = value; }
		public void SetTexture(string name, Texture value) { mProperties[name] = value; }
		public Texture GetTexture(string name) { return get<Texture>(name, null); }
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
