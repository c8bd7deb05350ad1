/*
 * Renders an archetype character into a texture through ArchetypePreviewUtility and lets the user
 * pan, orbit and zoom that view. Init builds the utility at the texture's size and keeps its
 * render hierarchy inactive. OnOpen generates a preview for the current profile and activates the
 * hierarchy, and OnClose cleans up and deactivates it. Drag, scroll, focus and ReloadData store
 * the camera and light transforms and the zoom in fields. UpdateSelectedArchetype, which the
 * archetypes window group calls after an edit, reapplies those fields so regenerating the model
 * keeps the user's view. Update regenerates the model when the profile name changes and keeps
 * reapplying the stored zoom while it is nonzero.
 */
using System;
using System.IO;
using A;
using UMA;
using UnityEngine;
using Object = UnityEngine.Object;

public class XUiC_ArchetypePreviewWindow : XUiController
{
    private XUiV_Texture previewTexture;

    private XUiController clothingToggle;

    public ArchetypePreviewUtility archetypePreview;

    private XUiC_ArchetypesWindowGroup archetypesWindowGroup;

    private bool isDirty;

    private string currentProfileName;

    private float defaultOrthographicSize;

    private Vector3 storedPosition;

    /// <summary>
    /// Orthographic size the camera is held at. A value of 0 means none is stored: that is its
    /// initial value and the value OnClose sets, and Update then leaves the camera's size alone.
    /// </summary>
    private float zoom;

    /// <summary>
    /// Along with the three fields below, this holds the camera and light local transforms captured
    /// after every pan, orbit, focus or reload; UpdateSelectedArchetype writes them back after
    /// GeneratePreview.
    /// </summary>
    private Vector3 cameraPosition;

    private Quaternion cameraRotation;

    private Vector3 lightPosition;

    private Quaternion lightRotation;

    public override void Init()
    {
        base.Init();
        // The texture view is cast and used without a null check, unlike the two buttons below,
        // and its Size sets the size of the preview utility.
        this.previewTexture = (XUiV_Texture)GetChildById(VX.HH(0x407FD)).ViewComponent;
        previewTexture.UpdateData();
        this.clothingToggle = GetChildById(VX.HH(0x40818));
        if (this.clothingToggle != null)
        {
            this.clothingToggle.OnPress += this.OnToggleClothing;
        }
        XUiController reloadButton = GetChildById(VX.HH(0x40833));
        if (reloadButton != null)
        {
            reloadButton.OnPress += this.OnReload;
        }
        // The "as" cast gives null when the parent group is some other controller; ReloadData then
        // skips capturing the view and regenerating.
        this.archetypesWindowGroup = (windowGroup.Controller as XUiC_ArchetypesWindowGroup);
        this.archetypePreview = new ArchetypePreviewUtility(previewTexture.Size);
        this.previewTexture.Texture = this.archetypePreview.RenderTexture;
        // Records the camera's orthographic size as it is right after the utility is built.
        this.defaultOrthographicSize = this.archetypePreview.RenderCamera.orthographicSize;
        // The render hierarchy stays inactive until OnOpen activates it.
        this.archetypePreview.RenderTextureSystem.ParentGO.SetActive(false);
    }

    private void OnReload(XUiController xuiController, OnPressEventArgs onPressEventArgs)
    {
        ReloadData();
    }

    public void ReloadData()
    {
        // Clears the loaded archetype data and loads the base archetype file, then loads each
        // optional bundle file that exists in the game directory, tagged with its bundle. The base
        // file always loads before the bundle files.
        WorldStaticData.Cleanup(VX.HH(0x3E221));
        ArchetypesFromXml.Load(new XmlFile(Utils.GetGameDir(VX.HH(0x1312C)), VX.HH(0x406B8)), Archetype.ArchetypeBundle.None);
        if (File.Exists(Utils.GetGameDir(VX.HH(0x1312C)) + VX.HH(0x406D5)))
        {
            ArchetypesFromXml.Load(new XmlFile(Utils.GetGameDir(VX.HH(0x1312C)), VX.HH(0x406F6)), Archetype.ArchetypeBundle.Preorder);
        }
        if (File.Exists(Utils.GetGameDir(VX.HH(0x1312C)) + VX.HH(0x40715)))
        {
            ArchetypesFromXml.Load(new XmlFile(Utils.GetGameDir(VX.HH(0x1312C)), VX.HH(0x40736)), Archetype.ArchetypeBundle.DLC1);
        }
        if (File.Exists(Utils.GetGameDir(VX.HH(0x1312C)) + VX.HH(0x40755)))
        {
            ArchetypesFromXml.Load(new XmlFile(Utils.GetGameDir(VX.HH(0x1312C)), VX.HH(0x40776)), Archetype.ArchetypeBundle.DLC2);
        }
        if (File.Exists(Utils.GetGameDir(VX.HH(0x1312C)) + VX.HH(0x40795)))
        {
            ArchetypesFromXml.Load(new XmlFile(Utils.GetGameDir(VX.HH(0x1312C)), VX.HH(0x407B6)), Archetype.ArchetypeBundle.DLC3);
        }
        // Rebinds the selection by Name to the freshly loaded archetype and takes a Clone() of it.
        xui.selectedArchetype = Archetypes.Instance.GetArchetype(xui.selectedArchetype.Name).Clone();
        windowGroup.Controller.SetAllChildrenDirty();
        if (this.archetypesWindowGroup != null)
        {
            // The view is captured before RegeneratePreview, because RegeneratePreview calls back
            // into UpdateSelectedArchetype, which writes these fields onto the camera and light.
            this.cameraPosition = this.archetypePreview.RenderCamera.transform.localPosition;
            this.cameraRotation = this.archetypePreview.RenderCamera.transform.localRotation;
            this.lightPosition = this.archetypePreview.RenderTextureSystem.LightGO.transform.localPosition;
            this.lightRotation = this.archetypePreview.RenderTextureSystem.LightGO.transform.localRotation;
            this.zoom = this.archetypePreview.RenderCamera.orthographicSize;
            // Clamps zoom to the range 0.1 to 1, the same range scrolling allows. For example, a
            // camera size of 5 becomes 1 and a size of 0.05 becomes 0.1.
            this.zoom = Mathf.Max(this.zoom, 0.1f);
            this.zoom = Mathf.Min(this.zoom, 1f);
            this.archetypesWindowGroup.RegeneratePreview();
        }
    }

    private void OnToggleClothing(XUiController xuiController, OnPressEventArgs onPressEventArgs)
    {
        if (this.archetypePreview != null)
        {
            // ShowClothing also decides whether the window group's colour and label lookups search
            // the preview slots or only the base slots. This regeneration does not restore the
            // stored camera and light.
            this.archetypePreview.ShowClothing = !this.archetypePreview.ShowClothing;
            this.archetypePreview.GeneratePreview(this.xui.selectedArchetype);
        }
    }

    public override void Update(float _dt)
    {
        base.Update(_dt);
        string profileName = ProfileSDF.CurrentProfileName();
        // Regenerates only when the profile name differs from the last one seen. OnOpen records
        // the name, so opening the window does not trigger a second generation here.
        if (profileName != this.currentProfileName)
        {
            this.archetypePreview.GeneratePreview(profileName);
            this.previewTexture.Texture = this.archetypePreview.RenderTexture;
            this.currentProfileName = profileName;
        }
        // Reapplying the stored zoom every frame undoes any other change to the camera's size
        // while zoom is nonzero.
        if (this.zoom != 0f && this.archetypePreview.RenderCamera.orthographicSize != this.zoom)
        {
            this.archetypePreview.RenderCamera.orthographicSize = this.zoom;
        }
    }

    protected override void OnDragged(OnDragEventArgs _e)
    {
        base.OnDragged(_e);
        float x = _e.MousePositionDelta.x;
        float y = _e.MousePositionDelta.y;
        // Dragging has no effect until the utility has a RotateTable. Left and right buttons are
        // checked separately, so both can apply in one drag.
        if (this.archetypePreview.RotateTable != null)
        {
            if (this.xui.playerUI.uiCamera.GetMouseButton(UICamera.MouseButton.LeftButton))
            {
                // Pans the camera 0.001 units per pixel against the mouse. For example, a delta of
                // (100, -50) moves it by (-0.1, 0.05).
                this.archetypePreview.RenderCamera.transform.localPosition -= new Vector3(x * 0.001f, y * 0.001f, 0f);
            }
            if (this.xui.playerUI.uiCamera.GetMouseButton(UICamera.MouseButton.RightButton))
            {
                // Orbits the camera and the light together by x degrees about the world up axis
                // through targetPosition, so the lighting stays fixed relative to the view.
                this.archetypePreview.RenderCamera.transform.RotateAround(this.archetypePreview.targetPosition, Vector3.up, x);
                this.archetypePreview.RenderTextureSystem.LightGO.transform.RotateAround(this.archetypePreview.targetPosition, Vector3.up, x);
            }
            this.cameraPosition = this.archetypePreview.RenderCamera.transform.localPosition;
            this.cameraRotation = this.archetypePreview.RenderCamera.transform.localRotation;
            this.lightPosition = this.archetypePreview.RenderTextureSystem.LightGO.transform.localPosition;
            this.lightRotation = this.archetypePreview.RenderTextureSystem.LightGO.transform.localRotation;
        }
    }

    /// <summary>
    /// Aims the camera at a named child of the preview target, sets a close orthographic size of
    /// 0.3 and stores the resulting camera and light transforms.
    /// </summary>
    private void FocusClose()
    {
        Transform transform = this.archetypePreview.TargetTransform.FindInChilds(VX.HH(0x17BE7));
        this.archetypePreview.RenderCamera.transform.LookAt(transform);
        this.archetypePreview.RenderCamera.orthographicSize = 0.3f;
        this.cameraPosition = this.archetypePreview.RenderCamera.transform.localPosition;
        this.cameraRotation = this.archetypePreview.RenderCamera.transform.localRotation;
        this.lightPosition = this.archetypePreview.RenderTextureSystem.LightGO.transform.localPosition;
        this.lightRotation = this.archetypePreview.RenderTextureSystem.LightGO.transform.localRotation;
    }

    /// <summary>
    /// Like FocusClose, but it looks at a different named child and uses the widest size, 1.
    /// </summary>
    private void FocusWide()
    {
        Transform transform = this.archetypePreview.TargetTransform.FindInChilds(VX.HH(0x199F7));
        this.archetypePreview.RenderCamera.transform.LookAt(transform);
        this.archetypePreview.RenderCamera.orthographicSize = 1f;
        this.cameraPosition = this.archetypePreview.RenderCamera.transform.localPosition;
        this.cameraRotation = this.archetypePreview.RenderCamera.transform.localRotation;
        this.lightPosition = this.archetypePreview.RenderTextureSystem.LightGO.transform.localPosition;
        this.lightRotation = this.archetypePreview.RenderTextureSystem.LightGO.transform.localRotation;
    }

    protected override void OnScrolled(OnScrollEventArgs _e)
    {
        base.OnScrolled(_e);
        // A delta of zero or more zooms in by shrinking the size by 0.05, and a negative delta
        // zooms out. The result is clamped to the range 0.1 to 1; for example, zooming in from
        // 0.12 gives 0.07, which is raised to 0.1.
        this.archetypePreview.RenderCamera.orthographicSize += (_e.Delta >= 0f) ? -0.05f : 0.05f;
        this.archetypePreview.RenderCamera.orthographicSize = Mathf.Max(this.archetypePreview.RenderCamera.orthographicSize, 0.1f);
        this.archetypePreview.RenderCamera.orthographicSize = Mathf.Min(this.archetypePreview.RenderCamera.orthographicSize, 1f);
        this.zoom = this.archetypePreview.RenderCamera.orthographicSize;
    }

    /// <summary>
    /// Writes one humanoid DNA value by index and flags the avatar's UMA data as shape-dirty so the
    /// shape is rebuilt.
    /// </summary>
    public void UpdateDna(int index, float value)
    {
        UMADnaHumanoid dna = this.archetypePreview.umaDynamicAvatar.umaData.GetDna<UMADnaHumanoid>();
        dna.SetValue(index, value);
        this.archetypePreview.umaDynamicAvatar.umaData.isShapeDirty = true;
        this.archetypePreview.umaDynamicAvatar.umaData.Dirty();
    }

    public void UpdateSelectedArchetype()
    {
        XUiC_ArchetypesWindowGroup archetypesGroup = windowGroup.Controller as XUiC_ArchetypesWindowGroup;
        // Runs only inside an archetypes window group. It regenerates the preview from the
        // selected archetype, then restores the stored zoom and the camera and light transforms.
        if (archetypesGroup != null)
        {
            this.archetypePreview.GeneratePreview(this.xui.selectedArchetype);
            this.archetypePreview.RenderCamera.orthographicSize = this.zoom;
            this.archetypePreview.RenderCamera.transform.localPosition = this.cameraPosition;
            this.archetypePreview.RenderCamera.transform.localRotation = this.cameraRotation;
            this.archetypePreview.RenderTextureSystem.LightGO.transform.localPosition = this.lightPosition;
            this.archetypePreview.RenderTextureSystem.LightGO.transform.localRotation = this.lightRotation;
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();
        // Stores the profile name before generating, so Update sees no change on the next frame.
        this.currentProfileName = ProfileSDF.CurrentProfileName();
        this.archetypePreview.GeneratePreview(this.currentProfileName);
        this.previewTexture.Texture = this.archetypePreview.RenderTexture;
        this.archetypePreview.RenderTextureSystem.ParentGO.SetActive(true);
    }

    public override void OnClose()
    {
        base.OnClose();
        this.archetypePreview.Cleanup();
        this.archetypePreview.RenderTextureSystem.ParentGO.SetActive(false);
        // Resetting zoom to 0 stops Update from forcing the camera size until a reload or scroll
        // stores a new zoom.
        this.zoom = 0f;
    }

    public override void Cleanup()
    {
        base.Cleanup();
        // Cleanup can run without Init having created the utility, hence the null check.
        if (this.archetypePreview != null)
        {
            this.archetypePreview.Cleanup();
        }
    }

    public override bool AlwaysUpdate()
    {
        return windowGroup.isShowing;
    }
}
