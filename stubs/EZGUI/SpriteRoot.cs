// Stand-in for EZ GUI's sprite base classes (SpriteRoot, AutoSpriteBase, PackedSprite, SimpleSprite, SpriteMesh,
// CSpriteFrame, SpriteRootMirror): a sprite keeps its size, colour, mesh arrays and animation/frame state; nothing is drawn.
// The members src/'s SlicedSprite overrides or reads are instance members of SpriteRoot.
using UnityEngine;

public enum SPRITE_PLANE { XY, XZ, YZ }

public delegate void SpriteResizedDelegate(float newWidth, float newHeight, SpriteRoot sprite);

public partial class CSpriteFrame
{
	public Rect uvs = new Rect(0f, 0f, 1f, 1f);
	public Vector2 scaleFactor = new Vector2(0.5f, 0.5f);
	public Vector2 topLeftOffset = new Vector2(-1f, 1f);
	public Vector2 bottomRightOffset = new Vector2(1f, -1f);
}

public partial class SpriteMesh
{
	public Vector3[] vertices;
	public Vector2[] uvs;
	public Color[] color;
	public Mesh mesh;
	public Texture texture;

	public void Init()
	{
		if (mesh == null) mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.colors = color;
		if (vertices.Length == 4) mesh.triangles = new int[] { 0, 3, 1, 3, 2, 1 };
	}

	public void UpdateVerts() { mesh.vertices = vertices; }
	public void UpdateUVs() { mesh.uv = uvs; }

	public void UpdateColors(Color c)
	{
		for (int i = 0; i < color.Length; i++) color[i] = c;
		mesh.colors = color;
	}
}

public partial class SpriteRootMirror
{
	public float width, height;
	public SPRITE_PLANE plane;

	public void Mirror(SpriteRoot s) { width = s.width; height = s.height; plane = s.plane; }

	public bool Validate(SpriteRoot s)
	{
		bool changed = width != s.width || height != s.height || plane != s.plane;
		Mirror(s);
		return changed;
	}
}

public partial class SpriteRoot : MonoBehaviour
{
	public float width, height;
	public SPRITE_PLANE plane = SPRITE_PLANE.XY;
	public Vector3 offset;
	public Color color = Color.white;
	public bool persistent, managed;

	protected SpriteMesh m_spriteMesh;
	protected SpriteResizedDelegate resizedDelegate;
	protected SpriteRootMirror mirror;
	protected CSpriteFrame frameInfo = new CSpriteFrame();
	protected Vector2 topLeft, bottomRight, scaleFactor, topLeftOffset, bottomRightOffset;
	protected Vector2 tlTruncate = Vector2.one, brTruncate = Vector2.one;
	protected Vector2 bleedCompensationUV, bleedCompensationUVMax;
	protected bool truncated, clipped;
	protected Rect uvRect = new Rect(0f, 0f, 1f, 1f);
	protected float leftClipPct = 1f, rightClipPct = 1f, topClipPct = 1f, bottomClipPct = 1f;
	protected Vector2 screenSize, pixelsToUV, sizeUnitsPerUV;
	protected bool started;

	protected virtual void Awake()
	{
		m_spriteMesh = new SpriteMesh();
		m_spriteMesh.vertices = new Vector3[4];
		m_spriteMesh.uvs = new Vector2[4];
		m_spriteMesh.color = new Color[4];
		Init();
	}

	public virtual void Start()
	{
		if (started) return;
		started = true;
		screenSize = new Vector2(Screen.width, Screen.height);
		SetSize(width, height);
		UpdateUVs();
		SetColor(color);
	}

	protected virtual void Init()
	{
		m_spriteMesh.Init();
	}

	public Color Color
	{
		get { return color; }
		set { SetColor(value); }
	}

	public virtual void SetColor(Color c)
	{
		color = c;
		if (m_spriteMesh != null) m_spriteMesh.UpdateColors(color);
	}

	public virtual void SetSize(float w, float h)
	{
		width = w;
		height = h;
		CalcSizeUnitsPerUV();
		if (m_spriteMesh != null)
		{
			switch (plane)
			{
				case SPRITE_PLANE.XY: SetSizeXY(width, height); break;
				case SPRITE_PLANE.XZ: SetSizeXZ(width, height); break;
				case SPRITE_PLANE.YZ: SetSizeYZ(width, height); break;
			}
		}
		if (resizedDelegate != null) resizedDelegate(width, height, this);
	}

	protected void CalcEdges()
	{
		topLeft = new Vector2(-width * 0.5f, height * 0.5f);
		bottomRight = new Vector2(width * 0.5f, -height * 0.5f);
	}

	protected void CalcSizeUnitsPerUV()
	{
		sizeUnitsPerUV = new Vector2(uvRect.width == 0f ? 0f : width / uvRect.width, uvRect.height == 0f ? 0f : height / uvRect.height);
	}

	protected void SetPixelToUV(Texture tex)
	{
		pixelsToUV = new Vector2(1f / tex.width, 1f / tex.height);
	}

	protected virtual void SetSizeXY(float w, float h)
	{
		CalcEdges();
		Vector3[] v = m_spriteMesh.vertices;
		v[0] = offset + new Vector3(topLeft.x, topLeft.y, 0f);
		v[1] = offset + new Vector3(topLeft.x, bottomRight.y, 0f);
		v[2] = offset + new Vector3(bottomRight.x, bottomRight.y, 0f);
		v[3] = offset + new Vector3(bottomRight.x, topLeft.y, 0f);
		m_spriteMesh.UpdateVerts();
	}

	protected virtual void SetSizeXZ(float w, float h)
	{
		CalcEdges();
		Vector3[] v = m_spriteMesh.vertices;
		v[0] = offset + new Vector3(topLeft.x, 0f, topLeft.y);
		v[1] = offset + new Vector3(topLeft.x, 0f, bottomRight.y);
		v[2] = offset + new Vector3(bottomRight.x, 0f, bottomRight.y);
		v[3] = offset + new Vector3(bottomRight.x, 0f, topLeft.y);
		m_spriteMesh.UpdateVerts();
	}

	protected virtual void SetSizeYZ(float w, float h)
	{
		CalcEdges();
		Vector3[] v = m_spriteMesh.vertices;
		v[0] = offset + new Vector3(0f, topLeft.y, topLeft.x);
		v[1] = offset + new Vector3(0f, bottomRight.y, topLeft.x);
		v[2] = offset + new Vector3(0f, bottomRight.y, bottomRight.x);
		v[3] = offset + new Vector3(0f, topLeft.y, bottomRight.x);
		m_spriteMesh.UpdateVerts();
	}

	public virtual void UpdateUVs()
	{
		uvRect = frameInfo.uvs;
		if (m_spriteMesh == null) return;
		Vector2[] uv = m_spriteMesh.uvs;
		uv[0] = new Vector2(uvRect.x, uvRect.yMax);
		uv[1] = new Vector2(uvRect.x, uvRect.y);
		uv[2] = new Vector2(uvRect.xMax, uvRect.y);
		uv[3] = new Vector2(uvRect.xMax, uvRect.yMax);
		m_spriteMesh.UpdateUVs();
	}

	public virtual void DoMirror()
	{
		if (Application.isPlaying) return;
		if (mirror == null)
		{
			mirror = new SpriteRootMirror();
			mirror.Mirror(this);
		}
		if (mirror.Validate(this)) SetSize(width, height);
	}

	// No texture here: the image size is the sprite's own size.
	public Vector2 ImageSize { get { return new Vector2(width, height); } }
	public Vector2 GetImageSize() { return ImageSize; }
}

public partial class SimpleSprite : SpriteRoot
{
}

// Animation state: which animation (index, or name for PlayAnim(string)) and which frame. No frame counts are known, so
// an animation stays on its frame until SetCurFrame/SetFrame; pausing and the frame rate change nothing here.
public partial class AutoSpriteBase : SpriteRoot
{
	int curAnimIndex = -1;
	string curAnimName;
	int curFrame;

	public string CurrentAnim { get { return curAnimName != null ? curAnimName : curAnimIndex.ToString(System.Globalization.CultureInfo.InvariantCulture); } }
	public int CurrentFrame { get { return curFrame; } }

	public void PlayAnim(int index)
	{
		curAnimIndex = index;
		curAnimName = null;
		curFrame = 0;
	}

	public void PlayAnim(string name)
	{
		curAnimIndex = -1;
		curAnimName = name;
		curFrame = 0;
	}

	public void PauseAnim() { }
	public void SetCurFrame(int index) { curFrame = index; }

	public void SetFrame(int anim, int frame)
	{
		curAnimIndex = anim;
		curAnimName = null;
		curFrame = frame;
	}

	public void SetFramerate(float fps) { }
}

public partial class PackedSprite : AutoSpriteBase
{
}
