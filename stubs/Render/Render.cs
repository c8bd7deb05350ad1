// Stand-ins for the renderer parts the scripts call: reflection probe, water, motion blur, the weather simulation,
// and the preview render systems (camera, light and target objects; nothing is drawn, what is shown is recorded).
using UMA;
using UnityEngine;

public static class PlayerReflectionProbe
{
    public static int Quality;

    public static bool Shadows;

    public static void SetReflectionSettings(int _quality, bool _shadows)
    {
        Quality = _quality;
        Shadows = _shadows;
    }
}

public static class MeshDescription
{
    public static int WaterQuality;

    public static void SetWaterQuality(object _mesh, int _quality)
    {
        WaterQuality = _quality;
    }
}

public static class WaterSplashCubes
{
    public static float particleLimiter = 1f;
}

public class AmplifyMotionEffect : MonoBehaviour
{
    public int QualityLevel;

    public void SetQualityLevel(int _level)
    {
        this.QualityLevel = _level;
    }
}

public static class WeatherManager
{
    public static void InitForNewGame()
    {
    }
}

public class RenderTextureSystem
{
    public GameObject ParentGO;

    public GameObject CameraGO;

    public GameObject LightGO;

    public GameObject TargetGO;

    public RenderTexture RenderTexture;

    public void Create(string _name, GameObject _target, Vector3 _targetPosition, Vector3 _lightPosition, Vector2 _size, bool _orthographic, float _scale)
    {
        this.ParentGO = new GameObject(_name);
        this.CameraGO = new GameObject("Camera");
        this.CameraGO.transform.parent = this.ParentGO.transform;
        this.RenderTexture = new RenderTexture((int)_size.x, (int)_size.y, 24);
        this.CameraGO.AddComponent<Camera>().targetTexture = this.RenderTexture;
        this.LightGO = new GameObject("Light");
        this.LightGO.transform.parent = this.ParentGO.transform;
        this.LightGO.AddComponent<Light>();
        this.LightGO.transform.localPosition = _lightPosition;
        this.SetTarget(_target, _targetPosition, true, _scale);
    }

    // The target shown is a copy of the one given, under the render system, named as it.
    public void SetTarget(GameObject _target, Vector3 _position, bool _resetRotation, float _scale)
    {
        if (this.TargetGO != null)
        {
            Object.DestroyImmediate(this.TargetGO);
        }
        this.TargetGO = Object.Instantiate(_target);
        this.TargetGO.name = _target.name;
        this.TargetGO.transform.parent = this.ParentGO.transform;
        this.TargetGO.transform.localPosition = _position;
        this.TargetGO.transform.localScale = Vector3.one * _scale;
    }

    public void Cleanup()
    {
        if (this.ParentGO != null)
        {
            Object.Destroy(this.ParentGO);
        }
        this.ParentGO = null;
        this.TargetGO = null;
    }
}

public class ArchetypePreviewUtility
{
    public RenderTextureSystem RenderTextureSystem = new RenderTextureSystem();

    public bool ShowClothing = true;

    public Transform RotateTable;

    public Transform TargetTransform;

    public Vector3 targetPosition;

    public UMADynamicAvatar umaDynamicAvatar;

    // What the last preview showed: an archetype, or a profile's name; and whether with clothing.
    public object Previewed;

    public bool PreviewedWithClothing;

    public ArchetypePreviewUtility(Vector2 _size)
    {
        GameObject model = new GameObject("ArchetypeModel");
        new GameObject("Head").transform.parent = model.transform;
        new GameObject("Hips").transform.parent = model.transform;
        this.RenderTextureSystem.Create("ArchetypePreview", model, new Vector3(0f, 0f, 2f), new Vector3(1f, 1f, 0f), _size, true, 1f);
        Object.Destroy(model);
        this.RenderCamera.orthographicSize = 0.8f;
        this.RotateTable = this.RenderTextureSystem.TargetGO.transform;
        this.TargetTransform = this.RotateTable;
        this.targetPosition = this.TargetTransform.position;
        this.umaDynamicAvatar = this.RotateTable.gameObject.AddComponent<UMADynamicAvatar>();
        this.umaDynamicAvatar.umaData = this.RotateTable.gameObject.AddComponent<UMAData>();
    }

    public RenderTexture RenderTexture
    {
        get { return this.RenderTextureSystem.RenderTexture; }
    }

    public Camera RenderCamera
    {
        get { return this.RenderTextureSystem.CameraGO.GetComponent<Camera>(); }
    }

    public void GeneratePreview(object _archetype)
    {
        this.Previewed = _archetype;
        this.PreviewedWithClothing = this.ShowClothing;
        this.umaDynamicAvatar.umaData.Dirty(true, true, true);
    }

    public void GeneratePreview(string _profileName)
    {
        this.GeneratePreview((object)_profileName);
    }

    public void Cleanup()
    {
        this.Previewed = null;
    }
}
