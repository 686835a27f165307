// Stand-in for the game engine's rendering types (UnityEngine). Nothing is drawn: these only keep what the scripts
// set, so that the scripts run and a host can read it (the orthographic camera maps screen and world points).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
	}

	public class Material : Object
	{
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Vector2 mainTextureScale = new Vector2(1f, 1f);

		public Material()
		{
		}

		public Material(Material source)
		{
			if (source != null)
			{
				name = source.name;
				floats = new Dictionary<string, float>(source.floats);
				textures = new Dictionary<string, Texture>(source.textures);
				mainTextureScale = source.mainTextureScale;
			}
		}

		public void SetFloat(string propertyName, float value)
		{
			floats[propertyName] = value;
		}

		public void SetTexture(string propertyName, Texture value)
		{
			textures[propertyName] = value;
		}

		public Texture GetTexture(string propertyName)
		{
			return textures.TryGetValue(propertyName, out Texture t) ? t : null;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;

		private Material shared;

		private Material own;

		public Material sharedMaterial
		{
			get { return shared; }
			set
			{
				shared = value;
				own = null;
			}
		}

		/// <summary>
		/// As in the engine, the first read makes this renderer its own copy of the shared material and keeps it.
		/// </summary>
		public Material material
		{
			get
			{
				if (own == null)
				{
					own = new Material(shared);
					shared = own;
				}
				return own;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;

		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text = "";

		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public bool orthographic = true;

		/// <summary>The first camera on an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Engine.mainCamera(); }
		}

		private float halfWidth
		{
			get { return orthographicSize * Screen.width / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x / Screen.width * 2f - 1f) * halfWidth, c.y + (position.y / Screen.height * 2f - 1f) * orthographicSize, c.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(((position.x - c.x) / halfWidth + 1f) / 2f * Screen.width, ((position.y - c.y) / orthographicSize + 1f) / 2f * Screen.height, position.z - c.z);
		}
	}

	public enum TextAnchor
	{
		UpperLeft
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;

		public int fontSize;

		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		/// <summary>The text last drawn, kept so that a host can show it.</summary>
		public static string lastLabel { get; internal set; }

		public static void Label(Rect position, string text, GUIStyle style)
		{
			lastLabel = text;
		}
	}
}
