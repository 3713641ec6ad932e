using System.Collections.Generic;

/// <summary>
/// The selection boxes (Commands.ChangeSelectedElements3 with boxes on): the selected elements
/// with their colours and the render offset, scheduled by Schedule and drawn by Draw. The elements'
/// bounds are not known to the overlay in this build (the element box computation,
/// BoundingBoxRefiner, is missing its part), so the batch it draws stays empty.
/// </summary>
public sealed class SelectionBoxPass
{
	private List<ResponseKey> keys = new List<ResponseKey>();

	private float lineWidth;

	private readonly PrimitiveBatch boxes = new PrimitiveBatch();

	public SelectionBoxPass()
	{
		boxes.SetTopology(BufferKind.LineList);
	}

	public void Schedule(List<ResponseKey> selected, List<uint> selectedColors, Vector3 renderOffset, float width)
	{
		keys = selected ?? new List<ResponseKey>();
		lineWidth = width;
	}

	/// <summary>Whether nothing is scheduled.</summary>
	public bool gzk() => keys.Count == 0;

	public void Draw(ShaderHelper.ShadingEffect effect, Extent extent)
	{
		effect.LineWidth = lineWidth;
		ShaderHelper.Render(boxes, effect, BufferKind.LineList);
	}
}
