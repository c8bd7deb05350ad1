using UnityEngine;

public partial class XUiC_AssembleWindow
{
	// The item's model for the preview; the art is missing, so a blank placeholder named after the mesh.
	private GameObject CreateItemModel()
	{
		return new GameObject(this.itemClass.MeshFile);
	}

	// Redoes a preview marked dirty, and puts what the render texture system shows on the preview.
	public override void Update(float _dt)
	{
		base.Update(_dt);
		if (this.IsPreviewDirty)
		{
			this.UpdatePreview();
		}
		// UpdatePreview always sets isDirty, so a redone preview gets its texture assigned and
		// both flags cleared in the same frame.
		if (this.isDirty)
		{
			this.itemPreview.Texture = this.renderTextureSystem.RenderTexture;
			this.isPreviewDirty = false;
			this.isDirty = false;
		}
	}
}
