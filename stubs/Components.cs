// Stand-in for Unity's built-in components, 2D physics and Resources. Nothing is rendered or played.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public int pixelWidth;
		public int pixelHeight;
		public float orthographicSize;

		public float aspect
		{
			get { return (float)pixelWidth / pixelHeight; }
		}
	}

	public class Material
	{
		public Color color = Color.white;
	}

	public class MeshRenderer : Component
	{
		public Material material = new Material();
	}

	public class Sprite
	{
		public string name;
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class LineRenderer : Component
	{
		Vector3[] positions = new Vector3[0];

		public void SetVertexCount(int count)
		{
			Array.Resize(ref positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return positions[index];
		}
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
	}

	public class AudioSource : Behaviour
	{
		public float pitch = 1f;
		public float time;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public abstract Bounds bounds { get; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		// Placed by its object's position and scale.
		public override Bounds bounds
		{
			get
			{
				// Rotation is ignored in this stub, unlike Unity, where the bounds of a rotated
				// box enclose it as turned.
				Vector3 scale = transform.lossyScale;
				Vector3 center = transform.position + new Vector3(offset.x * scale.x, offset.y * scale.y);
				return new Bounds(center, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y)));
			}
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public float distance;
		public Vector2 point;

		public static implicit operator bool(RaycastHit2D hit)
		{
			return hit.collider != null;
		}
	}

	public static class Physics2D
	{
		// The nearest enabled non-trigger collider on an active object of a layer in layerMask.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D nearest = new RaycastHit2D();
			foreach (Collider2D collider in Engine.All<Collider2D>())
			{
				// Triggers are always skipped here, while Unity's raycasts hit triggers unless
				// Physics2D.queriesHitTriggers is turned off.
				if (!collider.enabled || collider.isTrigger || !collider.gameObject.activeInHierarchy || (layerMask & (1 << collider.gameObject.layer)) == 0)
					continue;
				float hit = RayEntry(origin, direction, distance, collider.bounds);
				if (hit >= 0f && (nearest.collider == null || hit < nearest.distance))
				{
					nearest.collider = collider;
					nearest.distance = hit;
					nearest.point = origin + direction * hit;
				}
			}
			return nearest;
		}

		// Where the ray enters the box, 0 when it starts inside, -1 when it misses within distance.
		static float RayEntry(Vector2 origin, Vector2 direction, float distance, Bounds box)
		{
			float enter = 0f, exit = distance;
			float[] o = { origin.x, origin.y }, d = { direction.x, direction.y };
			float[] min = { box.min.x, box.min.y }, max = { box.max.x, box.max.y };
			for (int axis = 0; axis < 2; axis++)
			{
				if (d[axis] == 0f)
				{
					if (o[axis] <= min[axis] || o[axis] >= max[axis])
						return -1f;
					continue;
				}
				float t1 = (min[axis] - o[axis]) / d[axis], t2 = (max[axis] - o[axis]) / d[axis];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
				if (enter > exit)
					return -1f;
			}
			return enter;
		}
	}

	public class TextAsset
	{
		public byte[] bytes;

		public TextAsset(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public string text
		{
			get { return System.Text.Encoding.UTF8.GetString(bytes); }
		}
	}

	// Loads from the Resources folder beside the program, by path without extension.
	public static class Resources
	{
		public static object Load(string path, Type type)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string[] found = Directory.Exists(Path.GetDirectoryName(file)) ? Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + ".*") : new string[0];
			if (found.Length == 0)
				return null;
			object asset;
			if (new[] { ".png", ".jpg" }.Contains(Path.GetExtension(found[0]).ToLowerInvariant()))
				asset = new Sprite { name = Path.GetFileName(path) };
			else
				asset = new TextAsset(File.ReadAllBytes(found[0]));
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public static T Load<T>(string path) where T : class
		{
			return Load(path, typeof(T)) as T;
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
	}
}
