/*
 * Drives the graphics options window. Awake finds the window's widgets, fills each popup from its
 * name table and hooks the slider and popup change handlers. OnEnable loads the current GamePrefs
 * and PlayerPrefs values into the widgets each time the window is shown. ApplyOptions writes
 * widget state back to GamePrefs, applies it and saves. The count fields taken in Awake mark where
 * each table's named choices end; the custom flags record a stored value beyond them, so
 * ApplyOptions leaves that pref alone unless the user picks a new entry. Button clicks arrive
 * through NGuiButtonOnClick, and each apply raises the static OnGraphicsChanged event.
 */
using UnityEngine;

/// <summary>
/// Receives clicks for its own buttons through INGuiButtonOnClick, because Awake sets itself as the
/// OnClickDelegate of each button it finds.
/// </summary>
public class NGuiWdwOptionsGraphics : MonoBehaviour, INGuiButtonOnClick
{
	/// <summary>
	/// Subscribers get no arguments, so they learn only that an apply finished and must read any
	/// new values from GamePrefs or the applied settings.
	/// </summary>
	public delegate void NGuiGraphicsOptionsChanged();

	/// <summary>
	/// Alpha given to the view distance slider and its labels while a world is loaded; with no
	/// world they use 1.
	/// </summary>
	private const float LockedAlpha = 0.35f;

	/// <summary>
	/// Two managers are used: the GUIWindowManager handles closing, the open-on-close link and
	/// resolution changes, and the NGUIWindowManager supplies the window transform and is passed to
	/// ApplyAllOptions.
	/// </summary>
	private GUIWindowManager windowManager;

	private NGUIWindowManager nguiWindowManager;

	private LocalPlayerUI playerUI;

	private Transform btnOk;

	private Transform btnCancel;

	private Transform btnApply;

	private Transform btnDefaults;

	private Transform btnPreset;

	private UISlider sliderViewDistance;

	private UISlider sliderFieldOfView;

	private UISlider sliderLODDistance;

	private UISlider sliderHudOpacity;

	private UISlider sliderBackgroundOpacity;

	private UISlider sliderForegroundOpacity;

	private UISlider sliderGamma;

	private UISlider sliderWaterParticles;

	private UILabel labelViewDistanceLocked;

	private UILabel labelViewDistanceValue;

	private UILabel labelViewDistanceTitle;

	private UILabel labelFieldOfViewValue;

	private UILabel labelLODDistanceValue;

	private UILabel labelTextureWarning;

	private UILabel labelHudOpacityValue;

	private UILabel labelBackgroundOpacityValue;

	private UILabel labelForegroundOpacityValue;

	private UILabel labelGammaValue;

	private UILabel labelWaterParticlesValue;

	private UIPopupList popupResolution;

	private UIPopupList popupVsync;

	private UIPopupList popupAA;

	private UIPopupList popupShadowDistance;

	private UIPopupList popupTextureQuality;

	private UIPopupList popupUMATextureQuality;

	private UIPopupList popupReflectionQuality;

	private UIPopupList popupTreeQuality;

	private UIPopupList popupGrassDistance;

	private UIPopupList popupMotionBlur;

	private UIPopupList popupHudSize;

	private UIPopupList popupWaterQuality;

	private UIPopupList popupGraphicsQuality;

	private UICheckbox checkFullscreen;

	private UICheckbox checkDOF;

	private UICheckbox checkSunShafts;

	private UICheckbox checkDeferredLighting;

	private UICheckbox checkSSAO;

	private UICheckbox checkObjectBlur;

	private UICheckbox checkShowCrosshair;

	private UICheckbox checkShowCompass;

	private UICheckbox checkReflectedShadows;

	/// <summary>
	/// Display names for each popup. An entry's index in its array is the number stored in the
	/// matching pref, and OnEnable may append one extra custom entry to the shadow, texture,
	/// reflection, tree, grass and motion blur tables.
	/// </summary>
	private string[] vsyncNames;

	private string[] aaNames;

	private string[] shadowDistanceNames;

	private string[] textureQualityNames;

	private string[] umaTextureQualityNames;

	private string[] reflectionQualityNames;

	private string[] treeQualityNames;

	private string[] grassDistanceNames;

	private string[] motionBlurNames;

	private string[] waterQualityNames;

	private string[] hudSizeNames;

	private string[] graphicsQualityNames;

	private int fieldOfView;

	private int viewDistance;

	private float backgroundOpacity;

	private float foregroundOpacity;

	private float lodDistance;

	private float hudOpacity;

	private float gamma;

	private float waterParticleLimiter;

	/// <summary>
	/// Length of each name table as Awake found it, before any custom entry is appended; a stored
	/// index at or above this counts as custom. Each holds -1 until Awake runs.
	/// </summary>
	private int vsyncCount;

	private int aaCount;

	private int shadowDistanceCount;

	private int textureQualityCount;

	private int umaTextureQualityCount;

	private int reflectionQualityCount;

	private int treeQualityCount;

	private int grassDistanceCount;

	private int motionBlurCount;

	private int waterQualityCount;

	private int hudSizeCount;

	private int graphicsQualityCount;

	/// <summary>
	/// True while that setting's stored pref lies outside its named entries and the user has not
	/// changed its control since OnEnable; ApplyOptions then skips writing that pref, so the stored
	/// value survives.
	/// </summary>
	private bool customShadowDistance;

	private bool customUMATextureQuality;

	private bool customReflectionQuality;

	private bool customMotionBlur;

	private bool customViewDistance;

	private bool customTreeQuality;

	private bool customGrassDistance;

	private bool customTextureQuality;

	/// <summary>
	/// Stored pref values kept by OnEnable, so that picking the appended custom entry writes back
	/// the original number rather than the entry's list index.
	/// </summary>
	private int customShadowDistanceValue;

	private int customTreeQualityValue;

	private int customGrassDistanceValue;

	private int customMotionBlurValue;

	private bool extraFlag;

	private string viewDistanceTitle;

	/// <summary>
	/// Static backing delegate, shared by every instance of this window; the event accessors below
	/// only add to it and remove from it.
	/// </summary>
	private static NGuiGraphicsOptionsChanged onGraphicsChanged;

	public static event NGuiGraphicsOptionsChanged OnGraphicsChanged
	{
		add
		{
			onGraphicsChanged += value;
		}
		remove
		{
			onGraphicsChanged -= value;
		}
	}

	/// <summary>
	/// Builds the name tables. The counts start at -1 and only get real lengths in Awake.
	/// </summary>
	public NGuiWdwOptionsGraphics()
	{
		vsyncNames = new string[3] { A.VX.HH(272180), A.VX.HH(272175), A.VX.HH(360889) };
		aaNames = new string[2] { A.VX.HH(272180), A.VX.HH(272175) };
		shadowDistanceNames = new string[3] { A.VX.HH(272180), A.VX.HH(360898), A.VX.HH(360907) };
		textureQualityNames = new string[4]
		{
			A.VX.HH(360914),
			A.VX.HH(360933),
			A.VX.HH(360952),
			A.VX.HH(360977)
		};
		umaTextureQualityNames = new string[4]
		{
			A.VX.HH(325075),
			A.VX.HH(325062),
			A.VX.HH(325055),
			A.VX.HH(361000)
		};
		reflectionQualityNames = new string[3] { A.VX.HH(272180), A.VX.HH(325055), A.VX.HH(325075) };
		treeQualityNames = new string[4]
		{
			A.VX.HH(325055),
			A.VX.HH(325062),
			A.VX.HH(325075),
			A.VX.HH(361013)
		};
		grassDistanceNames = new string[3] { A.VX.HH(360898), A.VX.HH(361024), A.VX.HH(360907) };
		motionBlurNames = new string[3] { A.VX.HH(272180), A.VX.HH(361037), A.VX.HH(361024) };
		waterQualityNames = new string[2] { A.VX.HH(325055), A.VX.HH(325075) };
		hudSizeNames = new string[3] { A.VX.HH(361050), A.VX.HH(361061), A.VX.HH(361074) };
		graphicsQualityNames = new string[4]
		{
			A.VX.HH(325055),
			A.VX.HH(361061),
			A.VX.HH(325075),
			A.VX.HH(361085)
		};
		vsyncCount = -1;
		aaCount = -1;
		shadowDistanceCount = -1;
		textureQualityCount = -1;
		umaTextureQualityCount = -1;
		reflectionQualityCount = -1;
		treeQualityCount = -1;
		grassDistanceCount = -1;
		motionBlurCount = -1;
		waterQualityCount = -1;
		hudSizeCount = -1;
		graphicsQualityCount = -1;
	}

	/// <summary>
	/// Resets the custom flags and takes the table lengths here, before OnEnable can append
	/// entries. This order matters: the counts must be taken before the first OnEnable so they hold
	/// the original lengths.
	/// </summary>
	protected void Awake()
	{
		customShadowDistance = false;
		customUMATextureQuality = false;
		customReflectionQuality = false;
		customMotionBlur = false;
		customViewDistance = false;
		customTreeQuality = false;
		customGrassDistance = false;
		customTextureQuality = false;
		vsyncCount = vsyncNames.Length;
		aaCount = aaNames.Length;
		shadowDistanceCount = shadowDistanceNames.Length;
		textureQualityCount = textureQualityNames.Length;
		umaTextureQualityCount = umaTextureQualityNames.Length;
		reflectionQualityCount = reflectionQualityNames.Length;
		treeQualityCount = treeQualityNames.Length;
		grassDistanceCount = grassDistanceNames.Length;
		motionBlurCount = motionBlurNames.Length;
		waterQualityCount = waterQualityNames.Length;
		hudSizeCount = hudSizeNames.Length;
		graphicsQualityCount = graphicsQualityNames.Length;
		windowManager = GetComponentInParent<GUIWindowManager>();
		nguiWindowManager = GetComponentInParent<NGUIWindowManager>();
		playerUI = GetComponentInParent<LocalPlayerUI>();
		// Closing this window makes the window manager open the options selection window.
		windowManager.GetWindow(EnumNGUIWindow.OptionsGraphics.ToString()).openWindowOnClose = EnumNGUIWindow.OptionsSelect.ToString();
		Transform window = nguiWindowManager.GetWindow(EnumNGUIWindow.OptionsGraphics);
		// The five buttons are optional and are wired only when Find returns them. The sliders,
		// labels, popups and checkboxes below are looked up without checks, so a missing child
		// throws here.
		btnOk = window.Find(A.VX.HH(358078));
		if (btnOk)
		{
			btnOk.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		btnCancel = window.Find(A.VX.HH(355534));
		if (btnCancel)
		{
			btnCancel.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		btnApply = window.Find(A.VX.HH(358089));
		if (btnApply)
		{
			btnApply.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		btnDefaults = window.Find(A.VX.HH(358106));
		if (btnDefaults)
		{
			btnDefaults.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		btnPreset = window.Find(A.VX.HH(359507));
		if (btnPreset)
		{
			btnPreset.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
		}
		labelViewDistanceLocked = window.Find(A.VX.HH(359544)).GetComponent<UILabel>();
		labelViewDistanceValue = window.Find(A.VX.HH(359591)).GetComponent<UILabel>();
		labelViewDistanceTitle = window.Find(A.VX.HH(359622)).GetComponent<UILabel>();
		sliderViewDistance = window.Find(A.VX.HH(359663)).GetComponent<UISlider>();
		EventDelegate.Add(sliderViewDistance.onChange, OnViewDistValueChanged);
		// Keeps the localized title so OnEnable can show it plain, or with a prefix while a world
		// is loaded.
		viewDistanceTitle = Localization.Get(labelViewDistanceTitle.text, string.Empty);
		// Eight steps give the eight whole view distances 5 through 12 used by OnEnable and
		// OnSliderViewDistanceChange.
		sliderViewDistance.numberOfSteps = 8;
		labelFieldOfViewValue = window.Find(A.VX.HH(359704)).GetComponent<UILabel>();
		sliderFieldOfView = window.Find(A.VX.HH(359727)).GetComponent<UISlider>();
		EventDelegate.Add(sliderFieldOfView.onChange, OnFOVValueChanged);
		labelBackgroundOpacityValue = window.Find(A.VX.HH(359740)).GetComponent<UILabel>();
		sliderBackgroundOpacity = window.Find(A.VX.HH(359781)).GetComponent<UISlider>();
		EventDelegate.Add(sliderBackgroundOpacity.onChange, OnGlobalOpacityBackgroundChanged);
		labelForegroundOpacityValue = window.Find(A.VX.HH(359812)).GetComponent<UILabel>();
		sliderForegroundOpacity = window.Find(A.VX.HH(359853)).GetComponent<UISlider>();
		EventDelegate.Add(sliderForegroundOpacity.onChange, OnGlobalOpacityForegroundChanged);
		labelGammaValue = window.Find(A.VX.HH(359884)).GetComponent<UILabel>();
		sliderGamma = window.Find(A.VX.HH(359911)).GetComponent<UISlider>();
		EventDelegate.Add(sliderGamma.onChange, OnGammaChanged);
		labelWaterParticlesValue = window.Find(A.VX.HH(359928)).GetComponent<UILabel>();
		sliderWaterParticles = window.Find(A.VX.HH(359985)).GetComponent<UISlider>();
		EventDelegate.Add(sliderWaterParticles.onChange, OnWaterParticleLimiterChanged);
		labelLODDistanceValue = window.Find(A.VX.HH(360032)).GetComponent<UILabel>();
		sliderLODDistance = window.Find(A.VX.HH(360055)).GetComponent<UISlider>();
		EventDelegate.Add(sliderLODDistance.onChange, OnLODDistValueChanged);
		// The HUD opacity, HUD size, crosshair and compass controls are found under this sub-panel
		// rather than directly under the window.
		Transform hudPanel = window.Find(A.VX.HH(360084));
		labelHudOpacityValue = hudPanel.Find(A.VX.HH(360115)).GetComponent<UILabel>();
		sliderHudOpacity = hudPanel.Find(A.VX.HH(360152)).GetComponent<UISlider>();
		EventDelegate.Add(sliderHudOpacity.onChange, OnHudOpacityValueChanged);
		// The resolution, vsync, AA, water quality, HUD size and graphics quality popups get no
		// onChange handler; their selection is read only when ApplyOptions or the preset button
		// runs.
		popupResolution = window.Find(A.VX.HH(360179)).GetComponent<UIPopupList>();
		popupVsync = window.Find(A.VX.HH(360206)).GetComponent<UIPopupList>();
		popupAA = window.Find(A.VX.HH(360223)).GetComponent<UIPopupList>();
		popupShadowDistance = window.Find(A.VX.HH(360234)).GetComponent<UIPopupList>();
		EventDelegate.Add(popupShadowDistance.onChange, OnShadowDistanceChange);
		popupTextureQuality = window.Find(A.VX.HH(360255)).GetComponent<UIPopupList>();
		EventDelegate.Add(popupTextureQuality.onChange, OnTextureQualityChange);
		popupUMATextureQuality = window.Find(A.VX.HH(360290)).GetComponent<UIPopupList>();
		EventDelegate.Add(popupUMATextureQuality.onChange, OnUMATextureQualityChanged);
		popupReflectionQuality = window.Find(A.VX.HH(360331)).GetComponent<UIPopupList>();
		EventDelegate.Add(popupReflectionQuality.onChange, OnReflectionQualityChange);
		popupTreeQuality = window.Find(A.VX.HH(360372)).GetComponent<UIPopupList>();
		EventDelegate.Add(popupTreeQuality.onChange, OnTreeQualityChange);
		popupGrassDistance = window.Find(A.VX.HH(360401)).GetComponent<UIPopupList>();
		EventDelegate.Add(popupGrassDistance.onChange, OnGrassDistanceChange);
		popupMotionBlur = window.Find(A.VX.HH(360434)).GetComponent<UIPopupList>();
		EventDelegate.Add(popupMotionBlur.onChange, OnMotionBlurChange);
		popupWaterQuality = window.Find(A.VX.HH(360461)).GetComponent<UIPopupList>();
		popupHudSize = hudPanel.Find(A.VX.HH(360492)).GetComponent<UIPopupList>();
		// Looked up with the same child name as btnPreset, so the preset button and this popup
		// share one transform.
		popupGraphicsQuality = window.Find(A.VX.HH(359507)).GetComponent<UIPopupList>();
		checkFullscreen = window.Find(A.VX.HH(360513)).GetComponent<UICheckbox>();
		checkDOF = window.Find(A.VX.HH(360540)).GetComponent<UICheckbox>();
		checkSunShafts = window.Find(A.VX.HH(360553)).GetComponent<UICheckbox>();
		checkDeferredLighting = window.Find(A.VX.HH(360578)).GetComponent<UICheckbox>();
		checkSSAO = window.Find(A.VX.HH(360617)).GetComponent<UICheckbox>();
		checkObjectBlur = window.Find(A.VX.HH(360632)).GetComponent<UICheckbox>();
		checkReflectedShadows = window.Find(A.VX.HH(360659)).GetComponent<UICheckbox>();
		checkShowCrosshair = hudPanel.Find(A.VX.HH(360698)).GetComponent<UICheckbox>();
		checkShowCompass = hudPanel.Find(A.VX.HH(360731)).GetComponent<UICheckbox>();
		// Lists resolutions from the end of Screen.resolutions backwards, skipping any below
		// Constants.cMinResolution. ApplyOptions reads this text back by splitting on 'x' and
		// parsing two integers, so the format built here and in OnEnable must stay in step with
		// that split.
		popupResolution.items.Clear();
		for (int i = Screen.resolutions.Length - 1; i >= 0; i--)
		{
			Resolution resolution = Screen.resolutions[i];
			if (resolution.width >= Constants.cMinResolution.x && resolution.height >= Constants.cMinResolution.y)
			{
				popupResolution.items.Add(resolution.width.ToString() + A.VX.HH(42765) + resolution.height.ToString());
			}
		}
		popupVsync.items.Clear();
		foreach (string item in vsyncNames)
		{
			popupVsync.items.Add(item);
		}
		popupAA.items.Clear();
		foreach (string item in aaNames)
		{
			popupAA.items.Add(item);
		}
		popupShadowDistance.items.Clear();
		foreach (string item in shadowDistanceNames)
		{
			popupShadowDistance.items.Add(item);
		}
		popupTextureQuality.items.Clear();
		foreach (string item in textureQualityNames)
		{
			popupTextureQuality.items.Add(item);
		}
		// The texture warning label is assigned only when its child is found.
		Transform warningTransform = window.Find(A.VX.HH(360760));
		if (warningTransform)
		{
			labelTextureWarning = warningTransform.GetComponent<UILabel>();
		}
		popupUMATextureQuality.items.Clear();
		foreach (string item in umaTextureQualityNames)
		{
			popupUMATextureQuality.items.Add(item);
		}
		popupReflectionQuality.items.Clear();
		for (int i = 0; i < reflectionQualityNames.Length; i++)
		{
			popupReflectionQuality.items.Add(reflectionQualityNames[i]);
		}
		popupTreeQuality.items.Clear();
		for (int i = 0; i < treeQualityNames.Length; i++)
		{
			popupTreeQuality.items.Add(treeQualityNames[i]);
		}
		popupGrassDistance.items.Clear();
		for (int i = 0; i < grassDistanceNames.Length; i++)
		{
			popupGrassDistance.items.Add(grassDistanceNames[i]);
		}
		popupMotionBlur.items.Clear();
		for (int i = 0; i < motionBlurNames.Length; i++)
		{
			popupMotionBlur.items.Add(motionBlurNames[i]);
		}
		popupGraphicsQuality.items.Clear();
		for (int i = 0; i < graphicsQualityNames.Length; i++)
		{
			popupGraphicsQuality.items.Add(graphicsQualityNames[i]);
		}
		popupWaterQuality.items.Clear();
		for (int i = 0; i < waterQualityNames.Length; i++)
		{
			popupWaterQuality.items.Add(waterQualityNames[i]);
		}
		popupHudSize.items.Clear();
		for (int i = 0; i < hudSizeNames.Length; i++)
		{
			popupHudSize.items.Add(hudSizeNames[i]);
		}
	}

	/// <summary>
	/// Runs each time the window is shown, and is also called directly by the defaults and preset
	/// buttons to reload every widget from the prefs.
	/// </summary>
	protected void OnEnable()
	{
		// The slider covers 5 to 12 over seven intervals. For example, a stored 8 gives (8 - 5) /
		// 7 ≈ 0.43. A stored 16 shows as 12 but sets customViewDistance, so ApplyOptions keeps 16
		// unless the slider is moved.
		viewDistance = Utils.FastMin(12, GamePrefs.GetInt(EnumGamePrefs.OptionsViewDistance));
		sliderViewDistance.value = (float)(viewDistance - 5) / 7f;
		customViewDistance = GamePrefs.GetInt(EnumGamePrefs.OptionsViewDistance) > 12 || GamePrefs.GetInt(EnumGamePrefs.OptionsViewDistance) < 5;
		fieldOfView = GamePrefs.GetInt(EnumGamePrefs.OptionsFieldOfView);
		// Normalizes the stored field of view into 0..1 between the camera's min and max, the
		// inverse of OnSliderFOVChange.
		sliderFieldOfView.value = ((float)fieldOfView - Constants.cMinCameraFieldOfView) / (Constants.cMaxCameraFieldOfView - Constants.cMinCameraFieldOfView);
		lodDistance = GamePrefs.GetFloat(EnumGamePrefs.OptionsLODDistance);
		sliderLODDistance.value = lodDistance;
		labelLODDistanceValue.text = string.Format(A.VX.HH(219160), (int)(sliderLODDistance.value * 100f));
		backgroundOpacity = GamePrefs.GetFloat(EnumGamePrefs.OptionsBackgroundGlobalOpacity);
		// Inverse of OnGlobalOpacityBackgroundChange: a stored value equal to the minimum puts the
		// slider at 0, and 1 puts it at 1. The label shows the real opacity as a whole percent.
		sliderBackgroundOpacity.value = (backgroundOpacity - Constants.cMinGlobalBackgroundOpacity) / (1f - Constants.cMinGlobalBackgroundOpacity);
		labelBackgroundOpacityValue.text = string.Format(A.VX.HH(219160), (int)(backgroundOpacity * 100f));
		foregroundOpacity = GamePrefs.GetFloat(EnumGamePrefs.OptionsForegroundGlobalOpacity);
		sliderForegroundOpacity.value = (foregroundOpacity - Constants.cMinGlobalForegroundOpacity) / (1f - Constants.cMinGlobalForegroundOpacity);
		labelForegroundOpacityValue.text = string.Format(A.VX.HH(219160), (int)(foregroundOpacity * 100f));
		gamma = GamePrefs.GetFloat(EnumGamePrefs.OptionsGamma);
		sliderGamma.value = gamma;
		// The gamma label shows slider × 200, so a slider at 0.5 reads 100.
		labelGammaValue.text = string.Format(A.VX.HH(219160), (int)(sliderGamma.value * 200f));
		waterParticleLimiter = GamePrefs.GetFloat(EnumGamePrefs.OptionsWaterParticleLimiter);
		sliderWaterParticles.value = waterParticleLimiter;
		labelWaterParticlesValue.text = string.Format(A.VX.HH(219160), (int)(sliderWaterParticles.value * 100f));
		hudOpacity = GamePrefs.GetFloat(EnumGamePrefs.OptionsHudOpacity);
		sliderHudOpacity.value = hudOpacity;
		labelHudOpacityValue.text = string.Format(A.VX.HH(219160), (int)(hudOpacity * 100f));
		// Prefers a saved PlayerPrefs width and height pair when both keys exist; otherwise it
		// takes the first qualifying entry of Screen.resolutions in forward order. If neither
		// yields text, the popup value stays null and ApplyOptions skips the resolution change.
		string resolutionText = null;
		if (PlayerPrefs.HasKey(A.VX.HH(330529)) && PlayerPrefs.HasKey(A.VX.HH(330590)))
		{
			resolutionText = PlayerPrefs.GetInt(A.VX.HH(330529)) + A.VX.HH(42765) + PlayerPrefs.GetInt(A.VX.HH(330590));
		}
		else
		{
			for (int i = 0; i < Screen.resolutions.Length; i++)
			{
				Resolution resolution = Screen.resolutions[i];
				if (resolution.width >= Constants.cMinResolution.x && resolution.height >= Constants.cMinResolution.y)
				{
					resolutionText = resolution.width + A.VX.HH(42765) + resolution.height;
					break;
				}
			}
		}
		popupResolution.value = resolutionText;
		// Fullscreen counts as on only when its key exists and holds a nonzero value.
		checkFullscreen.isChecked = PlayerPrefs.HasKey(A.VX.HH(324975)) && PlayerPrefs.GetInt(A.VX.HH(324975)) != 0;
		// An AA index beyond the table falls back to the first entry.
		popupAA.value = aaNames[(GamePrefs.GetInt(EnumGamePrefs.OptionsAA) >= aaNames.Length) ? 0 : GamePrefs.GetInt(EnumGamePrefs.OptionsAA)];
		// A stored shadow value above the table length but below 20 is raised to 20 and saved. For
		// example, with three names a stored 10 becomes 20 and is custom, a stored 1 selects the
		// second name, and a stored 3 is custom without change.
		int shadowDistance = GamePrefs.GetInt(EnumGamePrefs.OptionsShadowDistance);
		if (shadowDistance > shadowDistanceCount && shadowDistance < 20)
		{
			shadowDistance = 20;
			GamePrefs.Set(EnumGamePrefs.OptionsShadowDistance, 20);
		}
		customShadowDistance = shadowDistance >= shadowDistanceCount;
		if (!customShadowDistance)
		{
			popupShadowDistance.value = shadowDistanceNames[customShadowDistance ? 0 : GamePrefs.GetInt(EnumGamePrefs.OptionsShadowDistance)];
		}
		// The length check lets the custom entry be appended only once: after one OnEnable the
		// array is one longer than the count, so reopening the window does not append again. A
		// stored 25 yields four entries, the last built around 25, with 25 kept in
		// customShadowDistanceValue.
		if (customShadowDistance && shadowDistanceNames.Length == shadowDistanceCount)
		{
			customShadowDistanceValue = GamePrefs.GetInt(EnumGamePrefs.OptionsShadowDistance);
			popupShadowDistance.items.Clear();
			string[] names = new string[shadowDistanceNames.Length + 1];
			for (int i = 0; i < shadowDistanceNames.Length; i++)
			{
				names[i] = shadowDistanceNames[i];
			}
			names[shadowDistanceNames.Length] = A.VX.HH(360819) + GamePrefs.GetInt(EnumGamePrefs.OptionsShadowDistance) + A.VX.HH(276191);
			shadowDistanceNames = names;
			foreach (string item in shadowDistanceNames)
			{
				popupShadowDistance.items.Add(item);
			}
			popupShadowDistance.value = A.VX.HH(360819) + GamePrefs.GetInt(EnumGamePrefs.OptionsShadowDistance) + A.VX.HH(276191);
		}
		// Same pattern as shadow distance, but the appended label carries only the number and no
		// separate custom value is kept. On a 32-bit OS the warning is shown when index 0 is
		// stored.
		customTextureQuality = GamePrefs.GetInt(EnumGamePrefs.OptionsTextureQuality) >= textureQualityCount;
		if (!customTextureQuality)
		{
			popupTextureQuality.value = textureQualityNames[customTextureQuality ? 0 : GamePrefs.GetInt(EnumGamePrefs.OptionsTextureQuality)];
			labelTextureWarning.gameObject.SetActive(GamePrefs.GetInt(EnumGamePrefs.OptionsTextureQuality) == 0 && Constants.Is32BitOs);
		}
		if (customTextureQuality && textureQualityNames.Length == textureQualityCount)
		{
			popupTextureQuality.items.Clear();
			string[] names = new string[textureQualityNames.Length + 1];
			for (int j = 0; j < textureQualityNames.Length; j++)
			{
				names[j] = textureQualityNames[j];
			}
			names[textureQualityNames.Length] = A.VX.HH(360830) + GamePrefs.GetInt(EnumGamePrefs.OptionsTextureQuality);
			textureQualityNames = names;
			foreach (string item in textureQualityNames)
			{
				popupTextureQuality.items.Add(item);
			}
			popupTextureQuality.value = A.VX.HH(360830) + GamePrefs.GetInt(EnumGamePrefs.OptionsTextureQuality);
		}
		// Unlike the other tables, the UMA texture table never grows; a custom value simply
		// selects the last name.
		customUMATextureQuality = GamePrefs.GetInt(EnumGamePrefs.OptionsUMATextureQuality) >= umaTextureQualityCount;
		popupUMATextureQuality.value = umaTextureQualityNames[customUMATextureQuality ? (umaTextureQualityNames.Length - 1) : GamePrefs.GetInt(EnumGamePrefs.OptionsUMATextureQuality)];
		// Reflection quality follows the same append-once pattern, but its appended entry uses one
		// fixed label rather than the stored number.
		int reflectionQuality = GamePrefs.GetInt(EnumGamePrefs.OptionsReflectionQuality);
		customReflectionQuality = reflectionQuality >= reflectionQualityCount;
		if (!customReflectionQuality)
		{
			popupReflectionQuality.value = reflectionQualityNames[customReflectionQuality ? (reflectionQualityNames.Length - 1) : reflectionQuality];
		}
		if (customReflectionQuality && reflectionQualityNames.Length == reflectionQualityCount)
		{
			popupReflectionQuality.items.Clear();
			string[] names = new string[reflectionQualityNames.Length + 1];
			for (int i = 0; i < reflectionQualityNames.Length; i++)
			{
				names[i] = reflectionQualityNames[i];
			}
			names[reflectionQualityNames.Length] = A.VX.HH(360849);
			reflectionQualityNames = names;
			foreach (string item in reflectionQualityNames)
			{
				popupReflectionQuality.items.Add(item);
			}
			popupReflectionQuality.value = A.VX.HH(360849);
		}
		// Tree quality follows the shadow pattern without the raise to 20: a stored value at or
		// above the count appends one entry labelled with that number and keeps the value for
		// ApplyOptions.
		int treeQuality = GamePrefs.GetInt(EnumGamePrefs.OptionsTreeQuality);
		customTreeQuality = treeQuality >= treeQualityCount;
		if (!customTreeQuality)
		{
			popupTreeQuality.value = treeQualityNames[customTreeQuality ? (treeQualityNames.Length - 1) : treeQuality];
		}
		if (customTreeQuality && treeQualityNames.Length == treeQualityCount)
		{
			customTreeQualityValue = GamePrefs.GetInt(EnumGamePrefs.OptionsTreeQuality);
			popupTreeQuality.items.Clear();
			string[] names = new string[treeQualityNames.Length + 1];
			for (int i = 0; i < treeQualityNames.Length; i++)
			{
				names[i] = treeQualityNames[i];
			}
			names[treeQualityNames.Length] = A.VX.HH(360819) + GamePrefs.GetInt(EnumGamePrefs.OptionsTreeQuality);
			treeQualityNames = names;
			foreach (string item in treeQualityNames)
			{
				popupTreeQuality.items.Add(item);
			}
			popupTreeQuality.value = A.VX.HH(360819) + GamePrefs.GetInt(EnumGamePrefs.OptionsTreeQuality);
		}
		// Grass distance follows the same pattern, with the stored value kept in
		// customGrassDistanceValue.
		customGrassDistance = GamePrefs.GetInt(EnumGamePrefs.OptionsGrassDistance) >= grassDistanceCount;
		if (!customGrassDistance)
		{
			popupGrassDistance.value = grassDistanceNames[customGrassDistance ? (grassDistanceNames.Length - 1) : GamePrefs.GetInt(EnumGamePrefs.OptionsGrassDistance)];
		}
		if (customGrassDistance && grassDistanceNames.Length == grassDistanceCount)
		{
			customGrassDistanceValue = GamePrefs.GetInt(EnumGamePrefs.OptionsGrassDistance);
			popupGrassDistance.items.Clear();
			string[] names = new string[grassDistanceNames.Length + 1];
			for (int i = 0; i < grassDistanceNames.Length; i++)
			{
				names[i] = grassDistanceNames[i];
			}
			names[grassDistanceNames.Length] = A.VX.HH(360819) + GamePrefs.GetInt(EnumGamePrefs.OptionsGrassDistance) + A.VX.HH(276191);
			grassDistanceNames = names;
			foreach (string item in grassDistanceNames)
			{
				popupGrassDistance.items.Add(item);
			}
			popupGrassDistance.value = A.VX.HH(360819) + GamePrefs.GetInt(EnumGamePrefs.OptionsGrassDistance) + A.VX.HH(276191);
		}
		// Motion blur follows the same pattern with its own label suffix, and the stored value is
		// kept in customMotionBlurValue.
		customMotionBlur = GamePrefs.GetInt(EnumGamePrefs.OptionsMotionBlur) >= motionBlurCount;
		if (!customMotionBlur)
		{
			popupMotionBlur.value = motionBlurNames[customMotionBlur ? (motionBlurNames.Length - 1) : GamePrefs.GetInt(EnumGamePrefs.OptionsMotionBlur)];
		}
		if (customMotionBlur && motionBlurNames.Length == motionBlurCount)
		{
			customMotionBlurValue = GamePrefs.GetInt(EnumGamePrefs.OptionsMotionBlur);
			popupMotionBlur.items.Clear();
			string[] names = new string[motionBlurNames.Length + 1];
			for (int i = 0; i < motionBlurNames.Length; i++)
			{
				names[i] = motionBlurNames[i];
			}
			names[motionBlurNames.Length] = A.VX.HH(360819) + GamePrefs.GetInt(EnumGamePrefs.OptionsMotionBlur) + A.VX.HH(360872);
			motionBlurNames = names;
			foreach (string item in motionBlurNames)
			{
				popupMotionBlur.items.Add(item);
			}
			popupMotionBlur.value = A.VX.HH(360819) + GamePrefs.GetInt(EnumGamePrefs.OptionsMotionBlur) + A.VX.HH(360872);
		}
		// A stored quality at or past the four preset names, such as the 4 written by the change
		// handlers, displays as the last preset name.
		popupGraphicsQuality.value = graphicsQualityNames[(GamePrefs.GetInt(EnumGamePrefs.OptionsGraphicsQuality) >= graphicsQualityNames.Length) ? (graphicsQualityNames.Length - 1) : GamePrefs.GetInt(EnumGamePrefs.OptionsGraphicsQuality)];
		// Water quality indexes its table directly with the stored pref, without the range
		// fallback used for AA, vsync and HUD size.
		popupWaterQuality.value = waterQualityNames[GamePrefs.GetInt(EnumGamePrefs.OptionsWaterQuality)];
		checkDOF.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsDOF);
		checkReflectedShadows.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsReflectedShadows);
		checkSunShafts.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsSunShafts);
		popupHudSize.value = hudSizeNames[(GamePrefs.GetInt(EnumGamePrefs.OptionsHudSize) >= hudSizeNames.Length) ? 0 : GamePrefs.GetInt(EnumGamePrefs.OptionsHudSize)];
		checkShowCrosshair.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsShowCrosshair);
		checkShowCompass.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsShowCompass);
		// Deferred lighting is checked every time the window opens, whatever its stored pref.
		checkDeferredLighting.isChecked = true;
		checkSSAO.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsSSAO);
		checkObjectBlur.isChecked = GamePrefs.GetBool(EnumGamePrefs.OptionsObjectBlur);
		popupVsync.value = vsyncNames[GamePrefs.GetInt(EnumGamePrefs.OptionsVsync) >= vsyncNames.Length ? 0 : GamePrefs.GetInt(EnumGamePrefs.OptionsVsync)];
		// While a world is loaded, the view distance slider loses its collider and thumb sprite so
		// it cannot be dragged. It and its labels fade to LockedAlpha, the title gets a prefix,
		// and the locked notice is shown.
		bool notInGame = GameManager.Instance.World == null;
		float alpha = notInGame ? 1f : LockedAlpha;
		sliderViewDistance.transform.GetComponent<BoxCollider>().enabled = notInGame;
		sliderViewDistance.thumb.GetComponent<UISprite>().enabled = notInGame;
		sliderViewDistance.alpha = alpha;
		labelViewDistanceTitle.alpha = alpha;
		labelViewDistanceValue.alpha = alpha;
		labelViewDistanceTitle.text = notInGame ? viewDistanceTitle : (A.VX.HH(81181) + viewDistanceTitle);
		labelViewDistanceLocked.gameObject.SetActive(!notInGame);
	}

	/// <summary>
	/// The UI fires the handlers below; UIProgressBar.current is the slider that raised the change.
	/// </summary>
	public void OnViewDistValueChanged()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		OnSliderViewDistanceChange(UIProgressBar.current.value);
	}

	/// <summary>
	/// The popup handlers write 4 to the graphics quality pref at once, in GamePrefs before OK or
	/// Apply. They also clear the custom flag so ApplyOptions will store the user's new selection.
	/// </summary>
	public void OnMotionBlurChange()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		customMotionBlur = false;
	}

	public void OnGrassDistanceChange()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		customGrassDistance = false;
	}

	public void OnReflectionQualityChange()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		customReflectionQuality = false;
	}

	public void OnTextureQualityChange()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		customTextureQuality = false;
	}

	public void OnTreeQualityChange()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		customTreeQuality = false;
	}

	public void OnShadowDistanceChange()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		customShadowDistance = false;
	}

	public void OnCustomValueChanged()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
	}

	/// <summary>
	/// The opacity, gamma, water particle and HUD opacity handlers leave the graphics quality pref
	/// untouched.
	/// </summary>
	public void OnGlobalOpacityBackgroundChanged()
	{
		OnGlobalOpacityBackgroundChange(UIProgressBar.current.value);
	}

	public void OnGammaChanged()
	{
		OnGammaChange(UIProgressBar.current.value);
	}

	public void OnWaterParticleLimiterChanged()
	{
		OnWaterParticleLimiterChange(UIProgressBar.current.value);
	}

	public void OnGlobalOpacityForegroundChanged()
	{
		OnGlobalOpacityForegroundChange(UIProgressBar.current.value);
	}

	public void OnLODDistValueChanged()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		OnSliderLODDistChange(UIProgressBar.current.value);
	}

	public void OnHudOpacityValueChanged()
	{
		OnSliderHudOpacityChange(UIProgressBar.current.value);
	}

	public void OnFOVValueChanged()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		OnSliderFOVChange(UIProgressBar.current.value);
	}

	/// <summary>
	/// Rounds to the nearest step between 5 and 12. Slider 0 gives 5, 1 gives 12, and 3/7 gives
	/// (int)(3 + 0.5 + 5) = 8. Moving the slider ends any custom view distance.
	/// </summary>
	protected void OnSliderViewDistanceChange(float _v)
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		viewDistance = (int)(_v * 7f + 0.5f + 5f);
		labelViewDistanceValue.text = string.Empty + viewDistance;
		customViewDistance = false;
	}

	/// <summary>
	/// Written to GamePrefs immediately, so Cancel, which only closes the window, leaves the new
	/// gamma in place.
	/// </summary>
	protected void OnGammaChange(float _v)
	{
		gamma = _v;
		labelGammaValue.text = string.Format(A.VX.HH(219160), (int)(gamma * 200f));
		GamePrefs.Set(EnumGamePrefs.OptionsGamma, gamma);
	}

	/// <summary>
	/// Also pushed straight to WaterSplashCubes.particleLimiter, so splashes change while the
	/// window is open.
	/// </summary>
	protected void OnWaterParticleLimiterChange(float _v)
	{
		waterParticleLimiter = _v;
		labelWaterParticlesValue.text = string.Format(A.VX.HH(219160), (int)(waterParticleLimiter * 100f));
		GamePrefs.Set(EnumGamePrefs.OptionsWaterParticleLimiter, waterParticleLimiter);
		WaterSplashCubes.particleLimiter = waterParticleLimiter;
	}

	/// <summary>
	/// Maps slider 0..1 onto the range from the minimum opacity to 1. The value stays only in the
	/// field until ApplyOptions saves it and passes it to the xui.
	/// </summary>
	protected void OnGlobalOpacityBackgroundChange(float _v)
	{
		backgroundOpacity = Constants.cMinGlobalBackgroundOpacity + _v * (1f - Constants.cMinGlobalBackgroundOpacity);
		labelBackgroundOpacityValue.text = string.Format(A.VX.HH(219160), (int)(backgroundOpacity * 100f));
	}

	protected void OnGlobalOpacityForegroundChange(float _v)
	{
		foregroundOpacity = Constants.cMinGlobalForegroundOpacity + _v * (1f - Constants.cMinGlobalForegroundOpacity);
		labelForegroundOpacityValue.text = string.Format(A.VX.HH(219160), (int)(foregroundOpacity * 100f));
	}

	/// <summary>
	/// Values below 0.25 push the slider back to 0.25. For example, 0.1 gives lodDistance 0.25 and
	/// the label reads 25.
	/// </summary>
	protected void OnSliderLODDistChange(float _v)
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		if (_v < 0.25f)
		{
			sliderLODDistance.value = 0.25f;
		}
		lodDistance = Mathf.Clamp(_v, 0.25f, 1f);
		labelLODDistanceValue.text = string.Format(A.VX.HH(219160), (int)(lodDistance * 100f));
	}

	/// <summary>
	/// Clamped to 0..1 and written to GamePrefs immediately, like gamma.
	/// </summary>
	protected void OnSliderHudOpacityChange(float _v)
	{
		hudOpacity = Mathf.Clamp01(_v);
		labelHudOpacityValue.text = string.Format(A.VX.HH(219160), (int)(hudOpacity * 100f));
		GamePrefs.Set(EnumGamePrefs.OptionsHudOpacity, hudOpacity);
	}

	/// <summary>
	/// Truncates rather than rounds, so the minimum field of view plus the integer part of the
	/// scaled range is used.
	/// </summary>
	protected void OnSliderFOVChange(float _v)
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		fieldOfView = Constants.cMinCameraFieldOfView + (int)(_v * (Constants.cMaxCameraFieldOfView - Constants.cMinCameraFieldOfView));
		labelFieldOfViewValue.text = string.Empty + fieldOfView;
	}

	/// <summary>
	/// Writes only the graphics quality pref and leaves customTextureQuality as it is.
	/// </summary>
	public void OnTextureQualityChanged()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
	}

	/// <summary>
	/// The warning is shown when one of the first two UMA entries is selected on a 32-bit OS. Any
	/// other choice hides it, and a value matching no name leaves it as it was.
	/// </summary>
	public void OnUMATextureQualityChanged()
	{
		customUMATextureQuality = false;
		GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, 4);
		for (int i = 0; i < umaTextureQualityNames.Length; i++)
		{
			if (umaTextureQualityNames[i].Equals(popupUMATextureQuality.value))
			{
				labelTextureWarning.gameObject.SetActive(i < 2 && Constants.Is32BitOs);
				break;
			}
		}
	}

	public void TurnOffPauseScreenEffect()
	{
		GameManager.Instance.SetPauseWindowEffects(_isEnabled: false);
	}

	/// <summary>
	/// Every table lookup compares the popup's text with the names; a popup whose value matches no
	/// name leaves its pref unchanged. Prefs are all set before GameOptionsManager.ApplyAllOptions
	/// and Save, and the event is raised last.
	/// </summary>
	private void ApplyOptions()
	{
		if (!string.IsNullOrEmpty(popupResolution.value))
		{
			// int.Parse throws if the text does not split into two integer parts.
			string[] parts = popupResolution.value.Split('x');
			int width = int.Parse(parts[0].Trim());
			int height = int.Parse(parts[1].Trim());
			GameOptionsManager.SetResolution(windowManager, width, height, checkFullscreen.isChecked);
		}
		// The vsync index is stored and also given directly to QualitySettings.vSyncCount.
		for (int i = 0; i < vsyncNames.Length; i++)
		{
			if (vsyncNames[i].Equals(popupVsync.value))
			{
				GamePrefs.Set(EnumGamePrefs.OptionsVsync, i);
				QualitySettings.vSyncCount = i;
				break;
			}
		}
		for (int j = 0; j < aaNames.Length; j++)
		{
			if (aaNames[j].Equals(popupAA.value))
			{
				GamePrefs.Set(EnumGamePrefs.OptionsAA, j);
				break;
			}
		}
		// An index at or past the original count means the appended entry was picked, so the kept
		// custom value is written instead of the index.
		if (!customShadowDistance)
		{
			for (int k = 0; k < shadowDistanceNames.Length; k++)
			{
				if (shadowDistanceNames[k].Equals(popupShadowDistance.value))
				{
					if (k >= shadowDistanceCount)
					{
						GamePrefs.Set(EnumGamePrefs.OptionsShadowDistance, customShadowDistanceValue);
					}
					else
					{
						GamePrefs.Set(EnumGamePrefs.OptionsShadowDistance, k);
					}
					break;
				}
			}
		}
		// Texture quality stores the matched index itself, including the appended entry's index.
		if (!customTextureQuality)
		{
			for (int l = 0; l < textureQualityNames.Length; l++)
			{
				if (textureQualityNames[l].Equals(popupTextureQuality.value))
				{
					GamePrefs.Set(EnumGamePrefs.OptionsTextureQuality, l);
					break;
				}
			}
		}
		if (!customUMATextureQuality)
		{
			for (int m = 0; m < umaTextureQualityNames.Length; m++)
			{
				if (umaTextureQualityNames[m].Equals(popupUMATextureQuality.value))
				{
					GamePrefs.Set(EnumGamePrefs.OptionsUMATextureQuality, m);
					break;
				}
			}
		}
		if (!customReflectionQuality)
		{
			for (int n = 0; n < reflectionQualityNames.Length; n++)
			{
				if (reflectionQualityNames[n].Equals(popupReflectionQuality.value))
				{
					GamePrefs.Set(EnumGamePrefs.OptionsReflectionQuality, n);
					break;
				}
			}
		}
		// Applied after the reflection pref is settled, reading it back, so a kept custom value
		// reaches the probe settings unchanged.
		PlayerReflectionProbe.SetReflectionSettings(GamePrefs.GetInt(EnumGamePrefs.OptionsReflectionQuality), GamePrefs.GetBool(EnumGamePrefs.OptionsReflectedShadows));
		if (!customTreeQuality)
		{
			for (int t = 0; t < treeQualityNames.Length; t++)
			{
				if (treeQualityNames[t].Equals(popupTreeQuality.value))
				{
					if (t >= treeQualityCount)
					{
						GamePrefs.Set(EnumGamePrefs.OptionsTreeQuality, customTreeQualityValue);
					}
					else
					{
						GamePrefs.Set(EnumGamePrefs.OptionsTreeQuality, t);
					}
					break;
				}
			}
		}
		if (!customGrassDistance)
		{
			for (int g = 0; g < grassDistanceNames.Length; g++)
			{
				if (grassDistanceNames[g].Equals(popupGrassDistance.value))
				{
					if (g >= grassDistanceCount)
					{
						GamePrefs.Set(EnumGamePrefs.OptionsGrassDistance, customGrassDistanceValue);
					}
					else
					{
						GamePrefs.Set(EnumGamePrefs.OptionsGrassDistance, g);
					}
					break;
				}
			}
		}
		if (!customMotionBlur)
		{
			for (int b = 0; b < motionBlurNames.Length; b++)
			{
				if (motionBlurNames[b].Equals(popupMotionBlur.value))
				{
					if (b >= motionBlurCount)
					{
						GamePrefs.Set(EnumGamePrefs.OptionsMotionBlur, customMotionBlurValue);
					}
					else
					{
						GamePrefs.Set(EnumGamePrefs.OptionsMotionBlur, b);
					}
					break;
				}
			}
				// Runs only when motion blur is not custom, and updates the main camera's
				// AmplifyMotionEffect when both exist.
				if (Camera.main)
				{
					AmplifyMotionEffect motionEffect = Camera.main.GetComponent<AmplifyMotionEffect>();
					if (motionEffect != null)
					{
						motionEffect.SetQualityLevel(GamePrefs.GetInt(EnumGamePrefs.OptionsMotionBlur));
					}
				}
		}
		// Writes the preset popup's position. Because this runs after the change handlers, it
		// replaces the 4 they wrote.
		for (int q = 0; q < graphicsQualityNames.Length; q++)
		{
			if (graphicsQualityNames[q].Equals(popupGraphicsQuality.value))
			{
				GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, q);
				break;
			}
		}
		for (int w = 0; w < waterQualityNames.Length; w++)
		{
			if (waterQualityNames[w].Equals(popupWaterQuality.value))
			{
				GamePrefs.Set(EnumGamePrefs.OptionsWaterQuality, w);
				// Water quality is applied at once through MeshDescription as well as stored.
				MeshDescription.SetWaterQuality(null, w);
				break;
			}
		}
		// A custom view distance, outside 5..12 and not touched, stays as stored.
		if (!customViewDistance)
		{
			GamePrefs.Set(EnumGamePrefs.OptionsViewDistance, viewDistance);
		}
		GamePrefs.Set(EnumGamePrefs.OptionsFieldOfView, fieldOfView);
		GamePrefs.Set(EnumGamePrefs.OptionsLODDistance, lodDistance);
		// Bloom is always stored as on.
		GamePrefs.Set(EnumGamePrefs.OptionsBloom, _boolValue: true);
		GamePrefs.Set(EnumGamePrefs.OptionsDOF, checkDOF.isChecked);
		GamePrefs.Set(EnumGamePrefs.OptionsReflectedShadows, checkReflectedShadows.isChecked);
		GamePrefs.Set(EnumGamePrefs.OptionsSunShafts, checkSunShafts.isChecked);
		for (int h = 0; h < hudSizeNames.Length; h++)
		{
			if (hudSizeNames[h].Equals(popupHudSize.value))
			{
				GamePrefs.Set(EnumGamePrefs.OptionsHudSize, h);
				break;
			}
		}
		GamePrefs.Set(EnumGamePrefs.OptionsBackgroundGlobalOpacity, backgroundOpacity);
		GamePrefs.Set(EnumGamePrefs.OptionsForegroundGlobalOpacity, foregroundOpacity);
		GamePrefs.Set(EnumGamePrefs.OptionsHudOpacity, hudOpacity);
		GamePrefs.Set(EnumGamePrefs.OptionsShowCrosshair, checkShowCrosshair.isChecked);
		GamePrefs.Set(EnumGamePrefs.OptionsShowCompass, checkShowCompass.isChecked);
		GamePrefs.Set(EnumGamePrefs.OptionsDeferredLighting, checkDeferredLighting.isChecked);
		GamePrefs.Set(EnumGamePrefs.OptionsSSAO, checkSSAO.isChecked);
		GamePrefs.Set(EnumGamePrefs.OptionsObjectBlur, checkObjectBlur.isChecked);
		// All prefs above are in place before ApplyAllOptions reads them, and Save follows so the
		// applied values persist.
		GameOptionsManager.ApplyAllOptions(nguiWindowManager);
		GamePrefs.Instance.Save();
		// The xui opacities are refreshed from the saved prefs only when the player UI has an xui.
		if (playerUI.xui)
		{
			playerUI.xui.BackgroundGlobalOpacity = GamePrefs.GetFloat(EnumGamePrefs.OptionsBackgroundGlobalOpacity);
			playerUI.xui.ForegroundGlobalOpacity = GamePrefs.GetFloat(EnumGamePrefs.OptionsForegroundGlobalOpacity);
		}
		if (onGraphicsChanged != null)
		{
			onGraphicsChanged();
		}
	}

	/// <summary>
	/// Compares the clicked transform against each button. Because btnPreset shares its transform
	/// with the graphics quality popup, clicks on that popup take the preset path.
	/// </summary>
	public void NGuiButtonOnClick(Transform _t)
	{
		if (_t == btnOk)
		{
			ApplyOptions();
			windowManager.Close(EnumNGUIWindow.OptionsGraphics.ToString());
		}
		else if (_t == btnCancel)
		{
			// Cancel closes without ApplyOptions. Values the handlers already wrote, such as
			// gamma, HUD opacity, water particles and the graphics quality 4, stay in GamePrefs.
			windowManager.Close(EnumNGUIWindow.OptionsGraphics.ToString());
		}
		else if (_t == btnApply)
		{
			ApplyOptions();
		}
		else if (_t == btnDefaults)
		{
			// Resets the graphics prefs, reloads every widget from them by calling OnEnable
			// directly because the window stays open, then applies and saves the result.
			GameOptionsManager.ResetGameOptions(GameOptionsManager.ResetType.Graphics);
			OnEnable();
			ApplyOptions();
		}
		else if (_t == btnPreset)
		{
			// Stores the selected preset index, lets GameOptionsManager set the graphics quality
			// from it, then reloads the widgets. Nothing is saved until OK or Apply.
			for (int i = 0; i < graphicsQualityNames.Length; i++)
			{
				if (graphicsQualityNames[i].Equals(popupGraphicsQuality.value))
				{
					GamePrefs.Set(EnumGamePrefs.OptionsGraphicsQuality, i);
					break;
				}
			}
			GameOptionsManager.SetGraphicsQuality();
			OnEnable();
		}
	}
}
