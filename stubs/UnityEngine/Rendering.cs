/* Stand-in for the game engine: rendering parts as plain holders (Renderer, MeshRenderer, LineRenderer, MeshFilter,
   Light, ParticleSystem, AudioSource). Nothing is drawn; what is set is read back; Renderer.bounds is the world box of the mesh. */
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off = 0, On = 1
	}
}

namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material mSharedMaterial;
		private bool mOwnMaterial;

		public bool enabled = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;

		public Material sharedMaterial { get { return mSharedMaterial; } set { mSharedMaterial = value; mOwnMaterial = false; } }

		// The first access hands out this renderer's own copy of the shared material.
		public Material material
		{
			get
			{
				if (!mOwnMaterial && mSharedMaterial != null)
				{
					mSharedMaterial = (Material)Instantiate(mSharedMaterial);
					mOwnMaterial = true;
				}
				return mSharedMaterial;
			}
			set
			{
				mSharedMaterial = value;
				mOwnMaterial = true;
			}
		}

		// World axis-aligned box of the mesh on this object (a point at the position when there is none).
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh mesh = filter != null ? filter.sharedMesh : null;
				if (mesh == null)
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				return Physics.worldBounds(transform, mesh.bounds);
			}
		}

		internal override Component cloneComponent()
		{
			Renderer r = (Renderer)base.cloneComponent();
			r.mOwnMaterial = false;
			return r;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class LineRenderer : Renderer
	{
		private Vector3[] mPositions = new Vector3[2];

		public void SetVertexCount(int count)
		{
			System.Array.Resize(ref mPositions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			mPositions[index] = position;
		}

		public void SetWidth(float start, float end)
		{
		}

		internal override Component cloneComponent()
		{
			LineRenderer r = (LineRenderer)base.cloneComponent();
			r.mPositions = (Vector3[])mPositions.Clone();
			return r;
		}
	}

	public sealed class MeshFilter : Component
	{
		private Mesh mMesh;
		private bool mOwnMesh;

		public Mesh sharedMesh { get { return mMesh; } set { mMesh = value; mOwnMesh = false; } }

		// The first access hands out this filter's own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (!mOwnMesh && mMesh != null)
				{
					mMesh = (Mesh)Instantiate(mMesh);
					mOwnMesh = true;
				}
				return mMesh;
			}
			set
			{
				mMesh = value;
				mOwnMesh = true;
			}
		}

		internal override Component cloneComponent()
		{
			MeshFilter f = (MeshFilter)base.cloneComponent();
			f.mOwnMesh = false;
			return f;
		}
	}

	public enum LightType
	{
		Point = 2
	}

	public enum LightRenderMode
	{
		ForceVertex = 2
	}

	public enum LightShadows
	{
		Hard = 1
	}

	public sealed class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public float intensity = 1f;
		public float range = 10f;
		public Color color = Color.white;
		public LightRenderMode renderMode;
		public LightShadows shadows;
		public float shadowStrength = 1f;
	}

	public sealed class ParticleSystem : Component
	{
		private bool mPlaying = true;

		public float emissionRate = 10f;
		public float playbackSpeed = 1f;
		public bool enableEmission = true;

		public bool IsAlive() { return mPlaying; }
		public void Stop() { mPlaying = false; }
	}

	// Plays nothing; a clip counts as playing for its length (1 s for a silent placeholder) or until stopped when looping.
	public sealed class AudioSource : Behaviour
	{
		private bool mPlaying;
		private float mStartTime;

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public bool isPlaying { get { return mPlaying && clip != null && (loop || Time.realtimeSinceStartup - mStartTime < clip.length); } }

		public void Play()
		{
			mPlaying = true;
			mStartTime = Time.realtimeSinceStartup;
		}
	}
}

namespace UnityEngine
{
	// Rigid bodies are not simulated; the component only exists to be found and removed.
	public sealed class Rigidbody : Component
	{
	}

	// The quality level chosen in the engine's settings (fixed in the stand-in).
	public static class QualitySettings
	{
		public static int GetQualityLevel()
		{
			return 3;
		}
	}
}
