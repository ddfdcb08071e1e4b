// Stand-in for the ex2D sprite plugin (exSprite, exSpriteFont, exSpriteBorder, exSpriteAnimation, exViewportPosition):
// nothing is drawn; each keeps its state (atlas, index, scale, colours, text, border size, frame) and a renderer whose
// bounds follow the mesh ex2D would build (a label grows with its text). Animations play the registered placeholder clips.
using System.Collections.Generic;
using UnityEngine;

/// <summary>An ex2D atlas (a texture with its sprite elements); here only a named asset.</summary>
public class exAtlas : Object { }

/// <summary>An ex2D GUI border (the nine-slice margins of a bordered sprite); here only a named asset.</summary>
public class exGUIBorder : Object { }

/// <summary>An ex2D animation clip: its length and events are the ones registered with UnityEngine.AnimationClips under its name.</summary>
public class exSpriteAnimClip : Object
{
	public exSpriteAnimClip() { }
	public exSpriteAnimClip(string name) { this.name = name; }
}

/// <summary>The common base of the ex2D sprites: a plane with a MeshRenderer sized like its mesh.</summary>
public class exSpriteBase : MonoBehaviour
{
	public Vector2 scale = Vector2.one;

	// ex2D required a MeshRenderer beside each sprite
	void Awake()
	{
		if (GetComponent<Renderer>() == null) gameObject.AddComponent<MeshRenderer>();
	}

	public new Renderer renderer
	{
		get
		{
			var r = GetComponent<Renderer>() ?? gameObject.AddComponent<MeshRenderer>();
			Vector2 size = MeshSize();
			r.size = new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0);
			return r;
		}
	}

	/// <summary>The unscaled size of the mesh ex2D builds.</summary>
	protected virtual Vector2 MeshSize() => Vector2.one;

	/// <summary>Rebuilds the mesh from the current settings.</summary>
	public virtual void Commit() { var r = renderer; }
}

public class exSprite : exSpriteBase
{
	public exAtlas atlas;
	public int index = -1;
	public Color color = Color.white;

	public void SetSprite(exAtlas _atlas, int _index) => SetSprite(_atlas, _index, false);
	/// <summary>
	/// _useAtlasSize is ignored here; in ex2D it sizes the sprite to its atlas element.
	/// </summary>
	public void SetSprite(exAtlas _atlas, int _index, bool _useAtlasSize)
	{
		atlas = _atlas;
		index = _index;
		Commit();
	}
}

public class exSpriteFont : exSpriteBase
{
	/// <summary>The width of a glyph and the height of a line in the game's fonts, in pixels.</summary>
	public const float GlyphWidth = 20, LineHeight = 32;

	string textField = "";
	public string text { get => textField; set => textField = value ?? ""; }
	public Color topColor = Color.white;
	public Color botColor = Color.white;
	public Color outlineColor = Color.black;

	protected override Vector2 MeshSize()
	{
		if (textField.Length == 0) return Vector2.zero;
		string[] lines = textField.Split('\n');
		int widest = 0;
		foreach (var line in lines) widest = Mathf.Max(widest, line.Length);
		return new Vector2(widest * GlyphWidth, lines.Length * LineHeight);
	}
}

public class exSpriteBorder : exSpriteBase
{
	public exGUIBorder guiBorder;
	public exAtlas atlas;
	public int index = -1;
	public float width = 100;
	public float height = 100;

	protected override Vector2 MeshSize() => new Vector2(width, height);

	public void SetBorder(exGUIBorder _guiBorder, exAtlas _atlas, int _index)
	{
		guiBorder = _guiBorder;
		atlas = _atlas;
		index = _index;
		Commit();
	}
}

/// <summary>Plays a named clip for its registered length and fires its registered events (see UnityEngine.ClipPlayer).</summary>
public class exSpriteAnimation : ClipPlayer
{
	public exSpriteAnimClip defaultAnimation;
	public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();
	public bool playAutomatically;
	/// <summary>The clip and frame that SetFrame showed last.</summary>
	public string frameClip;
	public int frame;

	void Start()
	{
		if (playAutomatically) PlayDefault();
	}

	public void Play(string name) => StartClip(name);

	public void PlayDefault()
	{
		if (defaultAnimation != null) Play(defaultAnimation.name);
	}

	public void SetFrame(string name, int index)
	{
		frameClip = name;
		frame = index;
	}
}

/// <summary>Keeps its object at a point of the viewport (0..1 on each axis) of the main camera.</summary>
public class exViewportPosition : MonoBehaviour
{
	public float x = 0.5f;
	public float y = 0.5f;

	void Update()
	{
		Camera cam = Camera.main;
		if (cam == null) return;
		Vector3 p = cam.ScreenToWorldPoint(new Vector3(x * Screen.width, y * Screen.height, 0));
		transform.position = new Vector3(p.x, p.y, transform.position.z);
	}
}
