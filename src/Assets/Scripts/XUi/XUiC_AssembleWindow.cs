using UnityEngine;

public partial class XUiC_AssembleWindow
{
    // The item's model for the preview; the art is missing, so a blank placeholder named after the mesh.
    private GameObject PBC()
    {
        return new GameObject(this.itemClass.MeshFile);
    }
}
