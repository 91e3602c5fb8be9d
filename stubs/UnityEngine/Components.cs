// Stand-in for the Unity engine's components (UnityEngine, Unity 4 API): an orthographic camera, renderers
// that keep a colour and a texture offset but draw nothing, sounds that are logged, and a plain 2D physics
// of boxes without rotation. Art and sound are named blank placeholders.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine {

	// One orthographic camera looking along +z onto a Screen of width x height pixels.
	public sealed class Camera : Component {
		public float orthographicSize = 5;

		public static Camera main {
			get { return Engine.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 point) {
			Vector3 eye = transform.position;
			return new Vector3(eye.x + (point.x - Screen.width / 2f) * UnitsPerPixel, eye.y + (point.y - Screen.height / 2f) * UnitsPerPixel, eye.z + point.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 point) {
			Vector3 eye = transform.position;
			return new Vector3(Screen.width / 2f + (point.x - eye.x) / UnitsPerPixel, Screen.height / 2f + (point.y - eye.y) / UnitsPerPixel, point.z - eye.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 point) {
			Vector3 screen = WorldToScreenPoint(point);
			return new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z);
		}

		public Ray ScreenPointToRay(Vector3 point) {
			return new Ray(ScreenToWorldPoint(new Vector3(point.x, point.y, 0)), new Vector3(0, 0, 1));
		}
	}

	public class Material {
		public Color color = new Color(1, 1, 1, 1);
		public Vector2 mainTextureOffset;
	}

	public class Renderer : Component {
		public Material material = new Material();
		public bool enabled = true;

		internal override Component Clone() {
			Renderer copy = (Renderer)base.Clone();
			copy.material = new Material { color = material.color, mainTextureOffset = material.mainTextureOffset };
			return copy;
		}
	}

	public sealed class Sprite : Object {
		public Vector2 size;
		public Sprite(string name, float width, float height) { this.name = name; size = new Vector2(width, height); }
	}

	public sealed class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Bounds bounds { get { return new Bounds(transform.position, sprite.size); } }
	}

	public sealed class AudioClip : Object {
		public AudioClip(string name) { this.name = name; }
	}

	public sealed class AudioSource : Component {
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) { Engine.Log("sound: " + clip.name); }
	}

	// A blank image of opaque white pixels.
	public sealed class Texture2D : Object {
		readonly int width, height;
		readonly byte[] pixels;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = Enumerable.Repeat((byte)255, width * height * 4).ToArray();
		}

		public byte[] EncodeToPNG() {
			MemoryStream rows = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(rows, CompressionLevel.Optimal, true)) {
				for (int y = 0; y < height; y++) {
					zlib.WriteByte(0);
					zlib.Write(pixels, y * width * 4, width * 4);
				}
			}
			byte[] header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;
			header[9] = 6;
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", rows.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream png, string type, byte[] data) {
			byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			byte[] number = new byte[4];
			BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
			png.Write(number);
			png.Write(body);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
			png.Write(number);
		}
	}

	// Mass 1 and no gravity of its own: each physics step adds force x step to the velocity.
	public sealed class Rigidbody2D : Component {
		public Vector2 velocity;
		internal Vector2 force;
		public void AddForce(Vector2 force) { this.force = this.force + force; }
	}

	public class Collider2D : Component {
		public bool isTrigger;
		internal virtual bool Overlaps(Collider2D other) { return false; }
	}

	public sealed class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);

		internal override bool Overlaps(Collider2D other) {
			BoxCollider2D box = other as BoxCollider2D;
			if (box == null) return false;
			Vector3 a = transform.position, b = box.transform.position;
			return Math.Abs(a.x - b.x) < (size.x + box.size.x) / 2 && Math.Abs(a.y - b.y) < (size.y + box.size.y) / 2;
		}
	}

	public sealed class Collision2D {
		public Collision2D(GameObject gameObject) { this.gameObject = gameObject; }
		public GameObject gameObject { get; }
	}

	// A 3D box, used for touch boxes.
	public sealed class BoxCollider : Component {
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public static class Physics {
		// Hits the nearest active box that a ray along +z passes through.
		public static bool Raycast(Ray ray, out RaycastHit hit) {
			hit = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (GameObject go in Engine.objects.Where(go => go.activeInHierarchy)) {
				BoxCollider box = go.GetComponent<BoxCollider>();
				if (box == null) continue;
				Vector3 p = go.transform.position;
				float distance = p.z - box.size.z / 2 - ray.origin.z;
				if (Math.Abs(ray.origin.x - p.x) > box.size.x / 2 || Math.Abs(ray.origin.y - p.y) > box.size.y / 2 || distance < 0 || distance >= nearest) continue;
				nearest = distance;
				hit.transform = go.transform;
			}
			return hit.transform != null;
		}
	}
}
