// A small working replacement for 2D Toolkit (tk2d), not tk2d itself: only what the project's
// code calls. Sprites are quads cut from a texture; tk2dSprite, tk2dTextMesh and
// tk2dSpriteAnimator keep their state but draw nothing, and no sprite gets a collider.
using System;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	public Vector3[] positions;
	public Vector3[] normals = new Vector3[0];
	public Vector4[] tangents = new Vector4[0];
	public Vector2[] uvs;
	public int[] indices;
	public Material materialInst;
	public Vector3[] untrimmedBoundsData;   // center, size
	public Vector2 texelSize;
}

public class tk2dSpriteCollectionData : UnityEngine.Object
{
	public tk2dSpriteDefinition[] spriteDefinitions;
	public int Count { get { return spriteDefinitions.Length; } }
}

public class tk2dSpriteCollectionSize
{
	public float pixelsPerMeter = 100;
}

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] private tk2dSpriteCollectionData collection;
	public tk2dSpriteCollectionData collectionInst;
	[SerializeField] protected int _spriteId;
	[SerializeField] protected Vector3 _scale = Vector3.one;
	[SerializeField] private Color _color = Color.white;
	public int renderLayer;
	public Mesh meshColliderMesh;

	public tk2dSpriteCollectionData Collection { get { return collection; } set { collection = collectionInst = value; } }
	public int spriteId { get { return _spriteId; } set { _spriteId = value; UpdateGeometry(); } }
	public tk2dSpriteDefinition CurrentSprite { get { return collectionInst.spriteDefinitions[_spriteId]; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; UpdateVertices(); } }
	public Color color { get { return _color; } set { _color = value; UpdateColors(); } }
	public float alpha { get { return _color.a; } set { _color.a = value; UpdateColors(); } }

	protected void Awake() { collectionInst = collection; }

	public int GetNumVertices() { return CurrentSprite.positions.Length; }

	protected void SetColors(Color32[] dest)
	{
		Color32 c = _color;
		for (int i = 0; i < dest.Length; i++)
			dest[i] = c;
	}

	public Bounds GetBounds()
	{
		Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
		foreach (Vector3 p in CurrentSprite.positions)
		{
			min = Vector3.Min(min, Vector3.Scale(p, _scale));
			max = Vector3.Max(max, Vector3.Scale(p, _scale));
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}

	// Pushes the bounds back by the render layer, so that higher layers sort in front.
	protected static Bounds AdjustedMeshBounds(Bounds bounds, int renderLayer)
	{
		bounds.center.z -= renderLayer * 0.01f;
		return bounds;
	}

	protected void CreateCollider() { }

	public virtual void Build() { }
	public virtual void ForceBuild() { Build(); }
	public virtual void ReshapeBounds(Vector3 dMin, Vector3 dMax) { }
	protected virtual void UpdateGeometry() { }
	protected virtual void UpdateColors() { }
	protected virtual void UpdateVertices() { }
	protected virtual void UpdateMaterial() { }
	protected virtual int GetCurrentVertexCount() { return 0; }
	protected virtual void SetPositions(Vector3[] positions, Vector3[] normals, Vector4[] tangents) { }

	public static T AddComponent<T>(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId) where T : tk2dBaseSprite
	{
		T sprite = go.AddComponent<T>();
		sprite._spriteId = spriteId;
		sprite.Collection = spriteCollection;
		sprite.Build();
		return sprite;
	}

	public static T AddComponent<T>(GameObject go, tk2dSpriteCollectionData spriteCollection, string spriteName) where T : tk2dBaseSprite
	{
		return AddComponent<T>(go, spriteCollection, Array.FindIndex(spriteCollection.spriteDefinitions, d => d.name == spriteName));
	}

	// A new object whose one-sprite collection is the region of the texture; anchor in pixels from the region's lower left.
	public static GameObject CreateFromTexture<T>(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor) where T : tk2dBaseSprite
	{
		float ppm = size.pixelsPerMeter;
		float x0 = -anchor.x / ppm, y0 = -anchor.y / ppm, x1 = x0 + region.width / ppm, y1 = y0 + region.height / ppm;
		float u0 = region.x / texture.width, v0 = region.y / texture.height;
		float u1 = (region.x + region.width) / texture.width, v1 = (region.y + region.height) / texture.height;
		var sprite = new tk2dSpriteDefinition
		{
			name = texture.name,
			positions = new[] { new Vector3(x0, y0), new Vector3(x1, y0), new Vector3(x0, y1), new Vector3(x1, y1) },
			uvs = new[] { new Vector2(u0, v0), new Vector2(u1, v0), new Vector2(u0, v1), new Vector2(u1, v1) },
			indices = new[] { 0, 3, 1, 2, 3, 0 },
			materialInst = new Material { name = texture.name },
			untrimmedBoundsData = new[] { new Vector3((x0 + x1) / 2, (y0 + y1) / 2), new Vector3(x1 - x0, y1 - y0) },
			texelSize = new Vector2(1 / ppm, 1 / ppm),
		};
		var go = new GameObject(texture.name);
		AddComponent<T>(go, new tk2dSpriteCollectionData { spriteDefinitions = new[] { sprite } }, 0);
		return go;
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour
{
	public Color color = Color.white;
	/// <summary>
	/// Commit does nothing in this stub; in tk2d it applies pending text and color changes to the
	/// mesh.
	/// </summary>
	public void Commit() { }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public bool Playing { get; private set; }
	public int CurrentFrame { get; private set; }
	/// <summary>
	/// Play only raises the flag here; tk2d's Play() with no argument starts the default clip and
	/// advances its frames over time.
	/// </summary>
	public void Play() { Playing = true; }
	public void Stop() { Playing = false; }
	/// <summary>
	/// SetFrame only stores the number here; in tk2d it also switches the shown sprite to that
	/// frame.
	/// </summary>
	public void SetFrame(int currentFrame) { CurrentFrame = currentFrame; }
}
