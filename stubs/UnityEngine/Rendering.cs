// Stand-in for Unity's renderers, materials, textures, meshes and audio; nothing is drawn and playing a sound logs its clip.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;

		public Material material { get { return shared ?? (shared = new Material()); } set { shared = value; } }

		/// <summary>
		/// A plain renderer reports a zero-size box at its position, whereas Unity gives the bounds
		/// of what it draws.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer
	{
		// A mesh filter's vertices, else a placeholder square one unit wide times the sprite's scale.
		public override Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter != null && filter.mesh != null && filter.mesh.vertices.Length > 0)
				{
					Vector3[] points = filter.mesh.vertices.Clone() as Vector3[];
					for (int i = 0; i < points.Length; i++) points[i] = transform.TransformPoint(points[i]);
					return Bounds.FromPoints(points);
				}
				tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
				Vector3 size = sprite == null ? new Vector3(1, 1, 0) : Vector3.Scale(new Vector3(1, 1, 0), sprite.scale);
				return EngineHost.BoxBounds(transform, size);
			}
		}
	}

	public class Material
	{
		public Texture mainTexture;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;

		public void Play()
		{
			if (!mute && clip != null) Debug.Log("[sound] " + clip.name + (loop ? " (loop)" : ""));
		}

		/// <summary>
		/// Does nothing here, as Play only logs; in Unity it halts the clip.
		/// </summary>
		public void Stop() { }

		public void PlayOneShot(AudioClip oneShot)
		{
			if (!mute && oneShot != null) Debug.Log("[sound] " + oneShot.name);
		}
	}
}
