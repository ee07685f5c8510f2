using UnityEngine;

namespace QuavoVex
{
/// <summary>
/// Sprite object.
/// Use this to show Sprites in the field.
/// </summary>
[AddComponentMenu("2D Toolkit/Sprite/tk2dFilledSprite")]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class tk2dFilledSprite : tk2dBaseSprite
{
    
    private Mesh mesh;
    
    private Vector3[] meshVertices;
    // system mirror of what gets pushed into mesh
    
    private Vector3[] meshNormals;
    // system mirror of what gets pushed into mesh

    private Vector4[] meshTangents;
    // system mirror of what gets pushed into mesh

    private Color32[] meshColors;

    public enum FillDirection
    {
        Horizontal,
        Vertical
    }

    public FillDirection fillDirection;

    public bool isFillInverted = false;
    
    /// <summary>
    /// Fraction of the sprite shown along fillDirection: 1 shows all of it, 0.25 a quarter.
    /// Positions and UVs are cut by the same fraction, so the texture is cropped, not squeezed. Not
    /// clamped here.
    /// </summary>
    public float fillValue = 1;

    void Awake()
    {
        base.Awake();

        // Create mesh, independently on everything else
        mesh = new Mesh();
        // The mesh is rewritten on many updates. DontSave keeps this generated mesh out of saved
        // scenes.
        mesh.MarkDynamic();
        mesh.hideFlags = HideFlags.DontSave;
        GetComponent<MeshFilter>().mesh = mesh;
        
        if (Collection)
        {
            // reset spriteId if outside bounds
            // this is when the sprite collection data is corrupt
            if (_spriteId < 0 || _spriteId >= Collection.Count)
            {
                _spriteId = 0;
            }
            
            Build();
        }
    }

    /// <summary>
    /// Adds a component to GameObject go, already configured to display sprite from the SpriteCollection.
    /// </summary>
    /// <param name="go">
    /// Gameobject to which the component should be added.
    /// </param>
    /// <param name="spriteCollection">
    /// Sprite collection that should be used for this sprite.
    /// </param>
    /// <param name="spriteId">
    /// SpriteId from the sprite collection.
    /// </param>
    public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId)
    {
        return AddComponent<tk2dSprite>(go, spriteCollection, spriteId);
    }
    /// <summary>
    /// Adds a component to GameObject go, already configured to display sprite from the SpriteCollection.
    /// </summary>
    /// <param name="go">
    /// Gameobject to which the component should be added.
    /// </param>
    /// <param name="spriteCollection">
    /// Sprite collection that should be used for this sprite.
    /// </param>
    /// <param name="spriteName">
    /// SpriteName from the sprite collection.
    /// </param>
    public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, string spriteName)
    {
        return AddComponent<tk2dSprite>(go, spriteCollection, spriteName);
    }

    /// <summary>
    /// Creates a new sprite game object from a region of the given texture.
    /// </summary>
    public static GameObject CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
    {
        return CreateFromTexture<tk2dSprite>(texture, size, region, anchor);
    }

    /// <summary>
    /// This component creates the mesh with new Mesh, so it has to destroy it explicitly.
    /// </summary>
    protected void OnDestroy()
    {
        if (mesh)
        {
            Destroy(mesh);
        }
        if (meshColliderMesh)
        {
            Destroy(meshColliderMesh);
        }
    }



    /// <summary>
    /// Builds the sprite object. This is controlled by tk2dSpriteCollection and referenced from the properties tab if you want to manually update it.
    /// </summary>
    public override void Build()
    {
        var sprite = collectionInst.spriteDefinitions[spriteId];

        // Colors are sized with the vertices so both arrays match in length. Normals and tangents
        // stay empty when the definition has none.
        meshVertices = new Vector3[sprite.positions.Length];
        meshColors = new Color32[sprite.positions.Length];
        meshNormals = new Vector3[0];
        meshTangents = new Vector4[0];
        if (sprite.normals != null && sprite.normals.Length > 0)
        {
            meshNormals = new Vector3[sprite.normals.Length];
        }
        if (sprite.tangents != null && sprite.tangents.Length > 0)
        {
            meshTangents = new Vector4[sprite.tangents.Length];
        }
        
        SetPositions(meshVertices, meshNormals, meshTangents);
        SetColors(meshColors);
        
        if (mesh == null)
        {
            mesh = new Mesh();
            mesh.MarkDynamic();
            mesh.hideFlags = HideFlags.DontSave;
            GetComponent<MeshFilter>().mesh = mesh;
        }
        else
        {
            // Clearing before the new vertices are set keeps old triangle indices from pointing
            // past a smaller vertex array.
            mesh.Clear();
        }

        mesh.vertices = meshVertices;
        mesh.normals = meshNormals;
        mesh.tangents = meshTangents;
        mesh.colors32 = meshColors;
        mesh.uv = sprite.uvs;
        // Must run after vertices and uv are set, because it reads mesh.vertexCount and reloads
        // the definition's UVs.
        FixUVs();
        mesh.triangles = sprite.indices;

        mesh.bounds = AdjustedMeshBounds( GetBounds(), renderLayer );

        UpdateMaterial();

        CreateCollider();
    }

    protected override void UpdateGeometry() { UpdateGeometryImpl(); }
    protected override void UpdateColors() { UpdateColorsImpl(); }
    protected override void UpdateVertices() { UpdateVerticesImpl(); }

    protected void UpdateColorsImpl()
    {
        if (mesh == null)
            return; // sprite isn't initialized yet.

        if (meshColors == null || meshColors.Length == 0)
        {
            return; // sprite is not setup properly
        }

        SetColors(meshColors);
        mesh.colors32 = meshColors;
    }

    protected void UpdateVerticesImpl()
    {
        // Rewrites positions in place without resizing meshVertices or touching triangles. A
        // sprite with a different vertex count needs UpdateGeometryImpl.
        var sprite = collectionInst.spriteDefinitions[spriteId];

        // able to catch unknown bugs where this is null sometimes
        if (mesh == null)
            return; // sprite isn't initialized yet.

        if (meshVertices == null || meshVertices.Length == 0)
        {
            return; // sprite is not setup properly
        }

        // this could be from a different SpriteCollection, or vertex normals and tangents were added / removed
        if (sprite.normals.Length != meshNormals.Length)
        {
            meshNormals = (sprite.normals != null && sprite.normals.Length > 0)?(new Vector3[sprite.normals.Length]):(new Vector3[0]);
        }
        if (sprite.tangents.Length != meshTangents.Length)
        {
            meshTangents = (sprite.tangents != null && sprite.tangents.Length > 0)?(new Vector4[sprite.tangents.Length]):(new Vector4[0]);
        }

        SetPositions(meshVertices, meshNormals, meshTangents);
        mesh.vertices = meshVertices;
        mesh.normals = meshNormals;
        mesh.tangents = meshTangents;
        mesh.uv = sprite.uvs;
        FixUVs();
        //update bounds to prevent its disapearing after rotation or other movement
        mesh.bounds = AdjustedMeshBounds( GetBounds(), renderLayer );
    }

    protected void UpdateGeometryImpl()
    {
        // able to catch unknown bugs where this is null sometimes
        if (mesh == null)
            return; // sprite isn't initialized yet.

        var sprite = collectionInst.spriteDefinitions[spriteId];
        if (meshVertices == null || meshVertices.Length != sprite.positions.Length)
        {
            // this could be from a different SpriteCollection
            meshVertices = new Vector3[sprite.positions.Length];
            // Colors are resized together with vertices so mesh.colors32 keeps one entry per
            // vertex.
            meshColors = new Color32[sprite.positions.Length];
        }

        if (meshNormals == null || (sprite.normals != null && meshNormals.Length != sprite.normals.Length))
        {
            meshNormals = new Vector3[sprite.normals.Length];
        }
        else if (sprite.normals == null)
        {
            meshNormals = new Vector3[0];
        }

        if (meshTangents == null || (sprite.tangents != null && meshTangents.Length != sprite.tangents.Length))
        {
            meshTangents = new Vector4[sprite.tangents.Length];
        }
        else if (sprite.tangents == null)
        {
            meshTangents = new Vector4[0];
        }

        SetPositions(meshVertices, meshNormals, meshTangents);
        SetColors(meshColors);

        mesh.Clear();
        mesh.vertices = meshVertices;
        mesh.normals = meshNormals;
        mesh.tangents = meshTangents;
        mesh.colors32 = meshColors;
        mesh.uv = sprite.uvs;
        FixUVs();
        mesh.bounds = AdjustedMeshBounds( GetBounds(), renderLayer );
        mesh.triangles = sprite.indices;
    }


    protected override void UpdateMaterial()
    {
        Renderer ourRenderer = GetComponent<Renderer>();
        // Checking sharedMaterial first means the material is reassigned only when the sprite's
        // material differs.
        if (ourRenderer.sharedMaterial != collectionInst.spriteDefinitions[spriteId].materialInst)
            ourRenderer.material = collectionInst.spriteDefinitions[spriteId].materialInst;
    }

    protected override int GetCurrentVertexCount()
    {
        if (meshVertices == null)
            return 0;
        return meshVertices.Length;
    }

    /// <summary>
    /// Forces build. Only use when you know what you're doing, improper use will cause errors / rendering to stop
    /// </summary>
    public override void ForceBuild()
    {
        base.ForceBuild();
        GetComponent<MeshFilter>().mesh = mesh;
    }

    /// <summary>
    /// Reshapes the bounds of the sprite.
    /// dMin and dMax specify how much to adjust the bounds by, in local space of the sprite.
    /// </summary>
    public override void ReshapeBounds(Vector3 dMin, Vector3 dMax)
    {
        // If a shrink would make an axis thinner than 0.1 texel, that axis keeps its scale and its
        // min edge stays put.
        float kMinSize = 0.1f; // in pixels
        tk2dSpriteDefinition def = CurrentSprite;

        Vector3 s = new Vector3(Mathf.Abs(_scale.x),
                                Mathf.Abs(_scale.y),
                                Mathf.Abs(_scale.z));

        Vector3 oldFMin = Vector3.Scale(def.untrimmedBoundsData[0], _scale) - 0.5f * Vector3.Scale(def.untrimmedBoundsData[1], s);
        Vector3 oldFSize = Vector3.Scale(def.untrimmedBoundsData[1], s);
        // This becomes the new scale per axis. For example, width 100 at scale 1 grown by dMax.x
        // 20 gives (100 + 20) / 100 = 1.2.
        Vector3 fSize = oldFSize + dMax - dMin;
        fSize.x /= def.untrimmedBoundsData[1].x;
        fSize.y /= def.untrimmedBoundsData[1].y;

        // Adjust scale to avoid squishing the sprite beyond a specific texel size
        if (def.untrimmedBoundsData[1].x * fSize.x < def.texelSize.x * kMinSize)
        {
            if (fSize.x < s.x)
            {
                dMin.x = 0.0f;
                fSize.x = s.x;
            }
        }
        if (def.untrimmedBoundsData[1].y * fSize.y < def.texelSize.y * kMinSize)
        {
            if (fSize.y < s.y)
            {
                dMin.y = 0.0f;
                fSize.y = s.y;
            }
        }

        // Ratio of new to old scale, 1.2 in the example. A zero axis gives 0 instead of a division
        // by zero.
        Vector2 scale = new Vector2(Mathf.Approximately(s.x, 0.0f) ? 0.0f : fSize.x / s.x,
                                    Mathf.Approximately(s.y, 0.0f) ? 0.0f : fSize.y / s.y);

        Vector3 fMin = new Vector3(oldFMin.x * scale.x, oldFMin.y * scale.y);
        // Moves the sprite so its min corner lands at old min plus dMin. The shift is in local
        // space, hence TransformPoint.
        Vector3 shift = (dMin + oldFMin - fMin);
        shift.z = 0.0f;
        transform.position = transform.TransformPoint(shift);
        this.scale = new Vector3(_scale.x * scale.x,
                                 _scale.y * scale.y,
                                 _scale.z);
    }

    protected void FixUVs()
    {
        // Only 4-vertex quads are trimmed; other meshes keep the UVs already assigned.
        if (mesh.vertexCount != 4) return;

        // Starting from the definition's UVs means repeated calls never trim an already trimmed
        // quad.
        mesh.uv = collectionInst.spriteDefinitions[spriteId].uvs;
        // mesh.uv returns a copy, so the edits go to a local array that is assigned back at the
        // end.
        Vector2[] uv = new Vector2[mesh.uv.Length];
        for (int index = 0; index < uv.Length; index++)
            uv[index] = mesh.uv[index];

        int[] indices = getIndices();   
        
		// Moves the second vertex of each pair toward the first by (1 - fillValue). With 0.25 it
		// moves 75% of the way, leaving the quarter next to indices[0] and indices[2].
		uv[indices[1]] -= (mesh.uv[indices[1]] - mesh.uv[indices[0]]) * (1 - fillValue);
		uv[indices[3]] -= (mesh.uv[indices[3]] - mesh.uv[indices[2]]) * (1 - fillValue);

        mesh.uv = uv;
    }

    private void swap(ref int a, ref int b)
    {
        int c = a;
        a = b;
        b = c;
    }
    
    /// <summary>
    /// Returns two pairs, [0]-[1] and [2]-[3]; the first of each pair stays fixed. Horizontal pairs
    /// vertices 0-1 and 2-3, Vertical pairs 0-2 and 1-3. Inverting swaps each pair, so the fill
    /// starts from the other side.
    /// </summary>
    private int[] getIndices ()
    {
        int[] straight = new int[4];
		
        if (fillDirection == FillDirection.Horizontal)
        {
		    straight[0] = 0;
		    straight[1] = 1;
		    straight[2] = 2;
		    straight[3] = 3;
        }
        else if (fillDirection == FillDirection.Vertical)
        {
            straight[0] = 0;
		    straight[1] = 2;
		    straight[2] = 1;
		    straight[3] = 3;
        }

        if (isFillInverted)
        {
		    swap(ref straight[0], ref straight[1]);
		    swap(ref straight[2], ref straight[3]);
        }
        
        return straight;
    }

    protected override void SetPositions(Vector3[] positions, Vector3[] normals, Vector4[] tangents)
    {
        var sprite = collectionInst.spriteDefinitions[spriteId];

        int count = GetNumVertices() ;
        for (int i = 0; i < count; ++i)
        {
            positions[i].x = sprite.positions[i].x * _scale.x;
            positions[i].y = sprite.positions[i].y * _scale.y;
            positions[i].z = sprite.positions[i].z * _scale.z;
        }

        // Same pairs and fraction as FixUVs, so geometry and texture shrink together.
        if (count == 4)
        {
            int[] indices = getIndices();

		    positions[indices[1]] -= (positions[indices[1]] - positions[indices[0]]) * (1 - fillValue);
		    positions[indices[3]] -= (positions[indices[3]] - positions[indices[2]]) * (1 - fillValue);
        }

        int normalsItems = sprite.normals.Length;
        // Normals are copied only when the lengths match the definition, otherwise left unchanged.
        // Tangents below follow the same rule.
        if (normals.Length == normalsItems)
        {
            for (int i = 0; i < normalsItems; ++i)
            {
                normals[i] = sprite.normals[i];
            }
        }
        int tangentsItems = sprite.tangents.Length;
        if (tangents.Length == tangentsItems)
        {
            for (int i = 0; i < tangentsItems; ++i)
            {
                tangents[i] = sprite.tangents[i];
            }
        }
    }
	
	/// <summary>
	/// Context-menu helper that puts a sphere, named by its index, at each current mesh vertex.
	/// This shows the vertex order getIndices depends on.
	/// </summary>
	[ContextMenu("TEMP")]
	public void temp()
	{
		for (int i = 0; i < mesh.vertices.Length; i++) {
			Vector3 v = mesh.vertices[i];
			
			GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			go.transform.parent = transform;
			go.transform.localPosition = v;
			go.transform.localScale = Vector3.one*20;
			go.name = i.ToString();
		}
	}
}
}
