/*
 * Checks how the filled sprite builds its mesh. For each fill direction and inversion, the 1 x 0.2
 * quad and its uvs are cut to the fill, and later changes to fill, scale, direction or alpha
 * rebuild the cut. ReshapeBounds moves and rescales the sprite but keeps it above a minimum size.
 * The static creators make sprites, and temp marks each vertex with a sphere. Each test gets its
 * sprite from Scenes on an engine that SceneTest has just restarted.
 */
using System.Linq;
using QuavoVex;
using UnityEngine;
using Xunit;
using static QuavoVex.tk2dFilledSprite.FillDirection;

public class FilledSpriteTests : SceneTest
{
	// The quad is 1 x 0.2 units, uvs to (0.78125, 0.625); vertices 0 lower-left, 1 lower-right, 2 upper-left, 3 upper-right.
	static string Cut(Mesh mesh) => string.Join(" ", mesh.vertices.Select(v => $"{v.x + 0f:0.###},{v.y + 0f:0.###}")) + " | " + string.Join(" ", mesh.uv.Select(v => $"{v.x + 0f:0.###},{v.y + 0f:0.###}"));

	/// <summary>
	/// Worked cuts for a fill of 0.25: horizontal keeps x 0..0.25 and u 0..0.195 (0.25 x 0.78125);
	/// vertical keeps y 0..0.05 and v 0..0.156. An inverted fill keeps the far end instead, for
	/// example x 0.75..1.
	/// </summary>
	[Theory]
	[InlineData(Horizontal, false, "0,0 0.25,0 0,0.2 0.25,0.2 | 0,0 0.195,0 0,0.625 0.195,0.625")]
	[InlineData(Vertical, false, "0,0 1,0 0,0.05 1,0.05 | 0,0 0.781,0 0,0.156 0.781,0.156")]
	[InlineData(Horizontal, true, "0.75,0 1,0 0.75,0.2 1,0.2 | 0.586,0 0.781,0 0.586,0.625 0.781,0.625")]
	[InlineData(Vertical, true, "0,0.15 1,0.15 0,0.2 1,0.2 | 0,0.469 0.781,0.469 0,0.625 0.781,0.625")]
	public void BuildingCutsTheQuadToTheFill(tk2dFilledSprite.FillDirection direction, bool inverted, string cut)
	{
		tk2dFilledSprite bar = Scenes.FilledSprite(0.25f, direction, inverted);
		Mesh mesh = bar.GetComponent<MeshFilter>().mesh;
		Assert.Equal(cut, Cut(mesh));
		// The same two triangles, 0-3-1 and 2-3-0, come out whatever the cut.
		Assert.Equal(new[] { 0, 3, 1, 2, 3, 0 }, mesh.triangles);
		Assert.All(mesh.colors32, c => Assert.Equal(255, c.g));
		// The bounds keep the full 1-unit width even when only a quarter of the quad is drawn.
		Assert.Equal(1f, mesh.bounds.size.x, 3);
		Assert.Same(bar.CurrentSprite.materialInst, bar.GetComponent<Renderer>().sharedMaterial);
	}

	[Fact]
	public void UpdatingGivesTheNewCut()
	{
		tk2dFilledSprite bar = Scenes.FilledSprite(0.25f);
		Mesh mesh = bar.GetComponent<MeshFilter>().mesh;
		// A fill of 0.5 at scale 2 gives x 0..1 (0.5 x 1 x 2) and u 0..0.391 (0.5 x 0.78125). Each
		// assignment rebuilds the mesh without a ForceBuild.
		bar.fillValue = 0.5f;
		bar.scale = new Vector3(2, 1, 1);
		Assert.Equal("0,0 1,0 0,0.2 1,0.2 | 0,0 0.391,0 0,0.625 0.391,0.625", Cut(mesh));
		bar.fillDirection = Vertical;
		// Assigning spriteId rebuilds the mesh with the vertical fill: 0.5 of the 0.2 height is
		// 0.1, and the width is 2 from the scale.
		bar.spriteId = 0;
		Assert.StartsWith("0,0 2,0 0,0.1 2,0.1 ", Cut(mesh));
		bar.fillValue = 1;
		bar.ForceBuild();
		Assert.StartsWith("0,0 2,0 0,0.2 2,0.2 ", Cut(mesh));
		bar.alpha = 0;
		Assert.Equal(0, mesh.colors32[2].a);
	}

	[Fact]
	public void ReshapeBoundsMovesAndScalesButNotBelowTheMinimumSize()
	{
		tk2dFilledSprite bar = Scenes.FilledSprite(1);
		// The min edge moves 0.5 left and both edges move 0.1 up. The width goes from 1 to 1.5, so
		// scale x is 1.5; the height is unchanged, so scale y stays 1. The position follows the
		// min corner to (-0.5, 0.1).
		bar.ReshapeBounds(new Vector3(-0.5f, 0.1f), new Vector3(0, 0.1f));
		Assert.Equal(1.5f, bar.scale.x, 3);
		Assert.Equal(1f, bar.scale.y, 3);
		Assert.Equal(-0.5f, bar.transform.position.x, 3);
		Assert.Equal(0.1f, bar.transform.position.y, 3);
		// Pulling the max edge 1.5 left would leave a width of 0. The scale stays at 1.5 rather
		// than shrinking.
		bar.ReshapeBounds(new Vector3(0, 0), new Vector3(-1.5f, 0));
		Assert.Equal(1.5f, bar.scale.x, 3);
	}

	[Fact]
	public void AddComponentAndCreateFromTextureMakeASprite()
	{
		tk2dSpriteCollectionData collection = Scenes.FilledSprite(1).Collection;
		Assert.Equal(0, tk2dFilledSprite.AddComponent(new GameObject(), collection, 0).spriteId);
		Assert.Same(collection, tk2dFilledSprite.AddComponent(new GameObject(), collection, "progress").Collection);
		// The rect is 32 x 16 px from x 16, with its anchor at (16, 0). It spans -0.16..0.16 by
		// 0..0.16 units. The top-right uv is (16 + 32) / 64 = 0.75 across and 16 / 32 = 0.5 up.
		GameObject go = tk2dFilledSprite.CreateFromTexture(new Texture { name = "icon", width = 64, height = 32 }, new tk2dSpriteCollectionSize(), new Rect(16, 0, 32, 16), new Vector2(16, 0));
		tk2dSpriteDefinition sprite = go.GetComponent<tk2dSprite>().CurrentSprite;
		Assert.Equal(new Vector3(-0.16f, 0), sprite.positions[0]);
		Assert.Equal(new Vector3(0.16f, 0.16f), sprite.positions[3]);
		Assert.Equal(new Vector2(0.75f, 0.5f), sprite.uvs[3]);
	}

	[Fact]
	public void TempPutsASphereOnEveryVertex()
	{
		tk2dFilledSprite bar = Scenes.FilledSprite(0.5f);
		bar.temp();
		// The spheres are found as the children of the sprite, named by vertex index. Sphere 3
		// sits on the upper-right vertex, (0.5, 0.2) at a fill of 0.5.
		Transform[] spheres = Object.FindObjectsOfType<Transform>().Where(t => t.parent == bar.transform).ToArray();
		Assert.Equal(new[] { "0", "1", "2", "3" }, spheres.Select(t => t.name));
		Assert.Equal(new Vector3(0.5f, 0.2f), spheres[3].localPosition);
		Assert.Equal(new Vector3(20, 20, 20), spheres[3].localScale);
	}
}
