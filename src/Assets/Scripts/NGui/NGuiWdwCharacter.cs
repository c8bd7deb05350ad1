/*
 * Drives the character window: it fills stat labels from the owning local player, keeps a grid of
 * buff icons in step with that player's buffs, sums armor protection per body part and armor type
 * into label tables, and shows a baked-mesh preview of an UMA avatar. Awake caches labels, wires
 * buttons, clones the preview camera set for non-primary UIs, builds the first buff icons and
 * registers for buff and world-change callbacks. OnEnable refreshes the numbers, and Update prunes
 * and adds icons and rebuilds the preview on request. The Dress and Undress buttons move items
 * between the bag, the first eight inventory slots and the equipment slots.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (UIPanel))]
public class NGuiWdwCharacter : MonoBehaviour, IEntityBuffsChanged, INGuiButtonOnClick, INGuiButtonOnHover
{
    public Transform lblPlayerName;
    public Transform lblLivesLostValue;
    public Transform lblPlayerKillsValue;
    public Transform lblZombieKillsValue;
    public Transform lblTotalScoreValue;
    public Transform lblLevelValue;
    public Transform sprLevelPercentage;
    public Transform lblWellnessValue;
    public Transform sprWellnessPercentage;
    public Transform lblKnownRecipes;
    public Transform Preview2D;
    public Transform Preview3D;

    /// <summary>
    /// Each grid is identified by its Slot and Layer; GetInvGridFromSlotID finds one by matching id
    /// % 8 to Slot and id / 8 to Layer.
    /// </summary>
    public NGuiInvGridEquipment[] EquipmentSlots;
	/// <summary>
	/// Each per-body-part array is indexed by armor type (0..9 cast to EnumArmorTypes); indices
	/// past its length and null entries are skipped.
	/// </summary>
	public UILabel[] uiLblHeadValues;
	public UILabel[] uiLblEyesValues;
	public UILabel[] uiLblFaceValues;
	public UILabel[] uiLblChestValues;
	public UILabel[] uiLblHandsValues;
	public UILabel[] uiLblLegsValues;
	public UILabel[] uiLblFeetValues;
	/// <summary>
	/// Indexed by armor type; each entry shows the sum of that type's displayed body-part totals
	/// divided by 10 and truncated.
	/// </summary>
	public UILabel[] uiLblOverallValues;

    public UIGrid buffGrid;													// Grid for actice buffs
    
    public Transform btnUndress;
    public Transform btnFavorite;
    public Transform btnDress;
    public Transform btnProtection;
    public Transform btnClothing;
    public Transform wdwProtection;               // sub window protection
    public Transform wdwClothing;                     // sub window clothing
	
	private UILabel textPlayerName;
	private UILabel textLivesLostValue;
	private UILabel textPlayerKillsValue;
	private UILabel textZombieKillsValue;
	private UILabel textTotalScoreValue;
	private UILabel textLvlValue;
	private UISprite spriteLvlPrecentage;
	private UILabel textWellnessValue;
	private UISprite spriteWellnessPercentage;
	private UILabel textKnownRecipesValue;


    private GUIWindowManager windowManager;

    /// <summary>
    /// Set by Awake's default, by UpdatePreview and by regaining focus; MakePreview clears it, so
    /// the avatar is re-dirtied once per request.
    /// </summary>
    bool updateUMAPreview = true;
    bool gameHasFocus = true;


    private GameManager gm;

	private EntityPlayer entityPlayer;
	
	private UIPanel panel;
	
	// Buffs
	private List<Buff> statsBuffList;
	/// <summary>
	/// Icon components, kept beside statsBuffList; Update, EntityBuffAdded and EntityBuffRemoved
	/// add to and remove from both.
	/// </summary>
	private List<NguiBuffIcon> buffsList;

    /// <summary>
    /// For a non-primary UI, Awake replaces this with a clone, which OnDestroy destroys.
    /// </summary>
    public Transform UMACameraSet;
    private LocalPlayerUI ownerUI;
    /// <summary>
    /// The baked mesh currently parented under the preview pivot; replaced on each character
    /// update.
    /// </summary>
    private Transform previewObj;

    protected void Awake()
    {
        windowManager = GetComponentInParent<GUIWindowManager>();
        ownerUI = GetComponentInParent<LocalPlayerUI>(); 
        // A non-primary UI gets its own copy of the camera set, shifted along x by (playerIndex +
        // 1) * 50, so playerIndex 1 puts it at x = 100.
        if (!ownerUI.isPrimaryUI)
        {
            if (UMACameraSet != null)
            {
                UMACameraSet = (Instantiate(UMACameraSet.gameObject, UMACameraSet.position, UMACameraSet.rotation) as GameObject).transform;
                Vector3 pos = UMACameraSet.position;
                pos.x = (ownerUI.playerIndex + 1) * 50;
                UMACameraSet.position = pos;
                Transform obj = UMACameraSet.FindChild("uPreviewRenderBase");
                UmaPreviewCameraControls comp = base.GetComponentInChildren<UmaPreviewCameraControls>(true);
                comp.previewBase = obj;
                Camera cam = UMACameraSet.GetComponentInChildren<Camera>();
                if (cam != null)
                {
                    // A new RenderTexture with the same size, depth and format keeps the clone
                    // from drawing into the original camera's texture; Preview2D then displays it.
                    cam.targetTexture = new RenderTexture(cam.targetTexture.width, cam.targetTexture.height, cam.targetTexture.depth, cam.targetTexture.format);
                    UITexture ut = Preview2D != null ? Preview2D.GetComponent<UITexture>() : null;
                    if (ut != null)
                    {
                        ut.mainTexture = cam.targetTexture;
                    }
                }
            }
        }
        
        gm = (GameManager)FindObjectOfType(typeof(GameManager));
        if (lblPlayerName != null)
        {
            textPlayerName = lblPlayerName.GetComponent<UILabel>();
            textPlayerName.text = ownerUI.entityPlayer.EntityName.ToUpper();
        }
        if (lblLivesLostValue != null)
        {
            textLivesLostValue = lblLivesLostValue.GetComponent<UILabel>();
            textLivesLostValue.text = ownerUI.entityPlayer.Died.ToString();
        }
        if (lblPlayerKillsValue != null)
        {
            textPlayerKillsValue = lblPlayerKillsValue.GetComponent<UILabel>();
            textPlayerKillsValue.text = ownerUI.entityPlayer.KilledPlayers.ToString();
        }
        if (lblZombieKillsValue != null)
        {
            textZombieKillsValue = lblZombieKillsValue.GetComponent<UILabel>();
            textZombieKillsValue.text = ownerUI.entityPlayer.KilledZombies.ToString();
        }
        if (lblTotalScoreValue != null)
        {
            textTotalScoreValue = lblTotalScoreValue.GetComponent<UILabel>();
            textTotalScoreValue.text = ownerUI.entityPlayer.Score.ToString();
        }
        if (lblKnownRecipes != null)
        {
            textKnownRecipesValue = lblKnownRecipes.GetComponent<UILabel>();
            textKnownRecipesValue.text = GetKnownRecipeCount().ToString();
        }
        // These buttons send clicks to NGuiButtonOnClick; protection and clothing also send hovers
        // to NGuiButtonOnHover for highlighting.
        if (btnUndress)
        {
            btnUndress.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
        }
        if (btnDress)
        {
            btnDress.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
        }
        if (btnFavorite)
        {
            btnFavorite.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
        }

        if (btnProtection)
        {
            btnProtection.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
            btnProtection.GetComponent<NGuiButtonOnClickHandler>().OnHoverDelegate = this;
        }
        if (btnClothing)
        {
            btnClothing.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
            btnClothing.GetComponent<NGuiButtonOnClickHandler>().OnHoverDelegate = this;
        }



        // Level and wellness components are only cached here; OnEnable fills them.
        if (lblLevelValue != null)
        {
            textLvlValue = lblLevelValue.GetComponent<UILabel>();            
        }
        if (sprLevelPercentage != null)
        {
            spriteLvlPrecentage = sprLevelPercentage.GetComponent<UISprite>();
        }



        if (lblWellnessValue != null)
        {
            textWellnessValue = lblWellnessValue.GetComponent<UILabel>();
        }
        if (sprWellnessPercentage != null)
        {
            spriteWellnessPercentage = sprWellnessPercentage.GetComponent<UISprite>();
        }

        if (Preview2D != null)
        {
            Transform PreviewButLet;
            // For a non-UMA model, the preview child is named by the last "/" segment of the
            // texture pref; with no "/" LastIndexOf gives -1 and the whole string is used.
            if (!ownerUI.entityPlayer.emodel.GetType().Equals(typeof(EModelUMA)))
            {
                string prefsValue = GamePrefs.GetString(EnumGamePrefs.OptionsPlayerModelTexture);
                string modelNum = prefsValue.Substring(prefsValue.LastIndexOf("/") + 1);
                PreviewButLet = Preview2D.FindChild(modelNum);
                
            }
            else
            {
                PreviewButLet = Preview2D.FindChild("PlayerPreviewMale");
            }
            if (PreviewButLet != null)
            {
                PreviewButLet.gameObject.SetActive(true);
            }
        }
        if (ownerUI.entityPlayer != null)
        {
            // Paired with RemoveBuffChangedDelegate in OnDestroy.
            ownerUI.entityPlayer.Stats.AddBuffChangedDelegate(this);
        }
        buffsList = new List<NguiBuffIcon>();
        statsBuffList = new List<Buff>();
        if (buffGrid != null)
        {

            List<Buff> buffs = ownerUI.entityPlayer.Stats.Buffs;
            for (int i = 0; i < buffs.Count; i++)
            {
                // Overridden buffs and buffs without an icon or description get no icon.
                if (buffs[i].IsOverriden || buffs[i].Icon == null || buffs[i].Description == null)
                {
                    continue;
                }
                // Child 0 of the grid is the template cloned for each icon, so it must exist; its
                // collider is set to 32 units per side.
                Transform t = Instantiate(buffGrid.transform.GetChild(0));
                NguiBuffIcon bi = t.GetComponent<NguiBuffIcon>();
                bi.buff = buffs[i];
                UISprite us = t.GetComponent<UISprite>();
                us.spriteName = buffs[i].Icon;
                
                buffsList.Add(bi);
                statsBuffList.Add(buffs[i]);
                // After reparenting, local position and scale are reset so the clone sits in the
                // grid; Reposition then lays the icons out.
                t.parent = buffGrid.transform;
                t.transform.localPosition = Vector3.zero;
                t.transform.localScale = Vector3.one;
                t.GetComponent<BoxCollider>().size = Vector3.one * 32;
                t.gameObject.SetActive(true);
            }            
            buffGrid.Reposition();
        }
		
        // Protection is the default tab; hideAllSubWindows dereferences both tab buttons and both
        // sub windows, so all four must be assigned.
        hideAllSubWindows();
        showSubWindow(wdwProtection, btnProtection);
        for (int i = 0; i < EquipmentSlots.Length; i++)
        {
            EquipmentSlots[i].SetParentWindow(this);
        }

        // Removed again in OnDestroy.
        GameManager.Instance.OnWorldChanged += OnWorldChanged;
        panel = GetComponent<UIPanel>();
    }

    /// <summary>
    /// A null world clears the buff grid and destroys every icon in buffsList.
    /// </summary>
    private void OnWorldChanged(World world)
    {
        if (world == null)
        {
            if (buffGrid != null)
            {
                buffGrid.GetChildList().Clear();
            }
            if (buffsList != null)
            {
                foreach (var buffIcon in buffsList)
                {
                    Destroy(buffIcon.gameObject);
                }
                buffsList.Clear();
            }
        }
    }

    /// <summary>
    /// Unsubscribes both callbacks; a non-primary UI also destroys its RenderTexture and the cloned
    /// camera set made in Awake.
    /// </summary>
    private void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnWorldChanged -= OnWorldChanged;
        }
        if (ownerUI.entityPlayer != null)
        {
            ownerUI.entityPlayer.Stats.RemoveBuffChangedDelegate(this);
        }
        if (!ownerUI.isPrimaryUI)
        {
            if (UMACameraSet != null)
            {
                Camera cam = UMACameraSet.GetComponentInChildren<Camera>();
                if (cam != null)
                {
                    // The RenderTexture made with new is a separate object, so it is destroyed on
                    // its own before the camera set.
                    Destroy(cam.targetTexture);
                }
                Destroy(UMACameraSet.gameObject);
            }
        }
    }

    public void NGuiButtonOnHover(Transform _t, bool _isOver)
    {
        HighlightButton(_t, _isOver);
    }

    protected void HighlightButton(Transform _t, bool _isOver)
    {
        // Needs a child named "NGuiBtnHighlight" on the button, or this throws.
        _t.FindChild("NGuiBtnHighlight").gameObject.SetActive(_isOver);
    }


    protected void OnEnable()
    {
        // entityPlayer is taken from the owner UI when null; OnDisable nulls it, so every enable
        // fetches it again.
        if (!ownerUI.isPrimaryUI || entityPlayer == null)
        {
            if (entityPlayer == null)
            {
                entityPlayer = ownerUI.entityPlayer;
            }
        }
        // Every cached label and sprite is used without a null check, so all of them must be
        // assigned.
        textLivesLostValue.text = entityPlayer.Died.ToString();
        textPlayerKillsValue.text = entityPlayer.KilledPlayers.ToString();
        textZombieKillsValue.text = entityPlayer.KilledZombies.ToString();
        textTotalScoreValue.text = entityPlayer.Score.ToString();
        textKnownRecipesValue.text = GetKnownRecipeCount().ToString();
        textLvlValue.text = entityPlayer.GetLevel().ToString();
        spriteLvlPrecentage.fillAmount = entityPlayer.GetLevelProgressPercentage();
        textWellnessValue.text = entityPlayer.Stats.Wellness.Value.ToCultureInvariantString() + "/" + entityPlayer.Stats.Wellness.Max.ToCultureInvariantString();
        // Fill is value over max, e.g. 75 of 100 wellness gives 0.75.
        spriteWellnessPercentage.fillAmount = entityPlayer.Stats.Wellness.Value / entityPlayer.Stats.Wellness.Max;

        hideAllSubWindows();
        showSubWindow(wdwProtection, btnProtection);
        // Only non-primary UIs listen for local player changes, so their camera set can be moved
        // when the player index changes; OnDisable unsubscribes.
        if (!ownerUI.isPrimaryUI)
        {
            LocalPlayerManager.OnLocalPlayersChanged += OnPlayersChanged;
        }
    }

    protected void OnDisable()
    {        
        entityPlayer = null;
        if (!ownerUI.isPrimaryUI)
        {
            LocalPlayerManager.OnLocalPlayersChanged -= OnPlayersChanged;
        }
    }

    /// <summary>
    /// Recomputes the camera set's x offset from the current playerIndex, as in Awake.
    /// </summary>
    private void OnPlayersChanged()
    {
        if (!ownerUI.isPrimaryUI)
        {
            if (UMACameraSet != null)
            {
                Vector3 pos = UMACameraSet.position;
                pos.x = (ownerUI.playerIndex + 1) * 50;
                UMACameraSet.position = pos;
            }
        }
    }
    protected void Update()
    {
        // A panel with alpha 0 is hidden, so no work is done for it.
        if (panel.alpha == 0)
        {
            return;
        }
        CalcDisplayProtectionValues();
        // Expired icons are collected first and removed in a second loop, so removing does not
        // shift indices during the scan.
        List<NguiBuffIcon> toRemoveList = new List<NguiBuffIcon>();
        for (int i = 0; i < buffsList.Count; i++)
        {
            if (buffsList[i].buff.Expired)
            {
                toRemoveList.Add(buffsList[i]);
            }
        }
        for (int i = 0; i < toRemoveList.Count; i++)
        {
            Destroy(toRemoveList[i].gameObject);
            buffsList.Remove(toRemoveList[i]);
            statsBuffList.Remove(toRemoveList[i].buff);
        }

        // Adds icons for any shown-worthy buff that has none yet, using the same filter as Awake.
        if (buffGrid != null)
        {
            List<Buff> buffs = ownerUI.entityPlayer.Stats.Buffs;
            for (int i = 0; i < buffs.Count; i++)
            {
                if (buffs[i].IsOverriden || buffs[i].Icon == null || buffs[i].Description == null)
                {
                    continue;
                }
                if (!statsBuffList.Contains(buffs[i]))
                {
                    Transform t = Instantiate(buffGrid.transform.GetChild(0));
                    NguiBuffIcon bi = t.GetComponent<NguiBuffIcon>();
                    UISprite us = t.GetComponent<UISprite>();
                    us.spriteName = buffs[i].Icon;
                    bi.buff = buffs[i];
                    buffsList.Add(bi);
                    t.parent = buffGrid.transform;
                    t.transform.localPosition = Vector3.zero;
                    t.transform.localScale = Vector3.one;
                    t.GetComponent<BoxCollider>().size = Vector3.one * 32;
                    t.gameObject.SetActive(true);
                    statsBuffList.Add(buffs[i]);
                }
            }            
            buffGrid.Reposition();
        }

        if (entityPlayer != null)
        {
            if (entityPlayer.emodel.GetType().Equals(typeof(EModelUMA)))
            {
                EModelUMA umaEModel = entityPlayer.emodel as EModelUMA;
                if (updateUMAPreview)
                {
                    // The preview is only rebuilt when requested and the avatar has no pending
                    // mesh, shape or texture change.
                    if (!umaEModel.umaDynamicAvatar.umaData.isMeshDirty && !umaEModel.umaDynamicAvatar.umaData.isShapeDirty && !umaEModel.umaDynamicAvatar.umaData.isTextureDirty)
                    {
                        MakePreview();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The count of CraftingManager.AlreadyCraftedList.
    /// </summary>
    protected int GetKnownRecipeCount()
    {
        return CraftingManager.AlreadyCraftedList.Count;
    }

    /// <summary>
    /// For each armor type i (10) and body part j (8), sums percent protection over layers k = 0..3
    /// at slot id k * 8 + j; for chest (j = 3) that is ids 3, 11, 19, 27. j = 7 resolves to
    /// uiLblOverallValues, so that label is written here and replaced at the end of the i loop.
    /// </summary>
    protected void CalcDisplayProtectionValues()
    {
        for (int i = 0; i < 10; i++)
        {
            float overallValue = 0;
            for (int j = 0; j < 8; j++)
            {
                int totalValue = 0;
                for (int k = 0; k < 4; k++)
                {
                    NGuiInvGridEquipment invGridComp = GetInvGridFromSlotID(k * 8 + j);
                    if (invGridComp != null)
                    {
                        totalValue += invGridComp.GetPercentProtectionValue((EnumArmorTypes)i);
                    }
                }
                UILabel[] iList = GetLabelListFromSlotID(j);
                if (i < iList.Length)
                {
                    if (iList[i] != null)
                    {
                        iList[i].text = totalValue.ToString();
                        // Only totals that were shown are added to the overall value.
                        overallValue += totalValue;
                    }
                }
            }
            if (i < uiLblOverallValues.Length)
            {
                // Totals of 20, 10 and 5 give 35 / 10 = 3.5, shown as 3.
                uiLblOverallValues[i].text = ((int)(overallValue / 10)).ToString();
            }
        }
    }

    /// <summary>
    /// Buff callback: builds an icon like Update does, but skips only overridden and icon-less
    /// buffs; adding to statsBuffList keeps Update from adding a second one. buffGrid must be
    /// assigned.
    /// </summary>
    public void EntityBuffAdded(Buff _buff)
    {
        if (_buff.IsOverriden || _buff.Icon == null)
        {
            return;
        }
        Transform t = Instantiate(buffGrid.transform.GetChild(0));
        NguiBuffIcon bi = t.GetComponent<NguiBuffIcon>();
        UISprite us = t.GetComponent<UISprite>();
        us.spriteName = _buff.Icon;
        bi.buff = _buff;
        buffsList.Add(bi);
        t.parent = buffGrid.transform;
        t.transform.localPosition = Vector3.zero;
        t.transform.localScale = Vector3.one;
        t.GetComponent<BoxCollider>().size = Vector3.one * 32;
        t.gameObject.SetActive(true);
        statsBuffList.Add(_buff);
        buffGrid.Reposition();
    }

    /// <summary>
    /// Finds the icon by buff reference; a buff with no icon is ignored.
    /// </summary>
    public void EntityBuffRemoved(Buff _buff)
    {
        NguiBuffIcon nuic = buffsList.Find(a => a.buff == _buff);
        if (nuic != null)
        {
            Destroy(nuic.gameObject);
            buffsList.Remove(nuic);
            statsBuffList.Remove(nuic.buff);
            buffGrid.Reposition();
        }
    }

    /// <summary>
    /// Ids 0..6 map to head, eyes, face, chest, hands, legs and feet; any other id returns the
    /// overall labels.
    /// </summary>
    protected UILabel[] GetLabelListFromSlotID(int _id)
    {
        if (_id == 0)
            return uiLblHeadValues;
        else if (_id == 1)
            return uiLblEyesValues;
        else if (_id == 2)
            return uiLblFaceValues;
        else if (_id == 3)
            return uiLblChestValues;
        else if (_id == 4)
            return uiLblHandsValues;
        else if (_id == 5)
            return uiLblLegsValues;
        else if (_id == 6)
            return uiLblFeetValues;
        else
            return uiLblOverallValues;
    }

    /// <summary>
    /// Linear search; e.g. id 11 matches Slot 3 on Layer 1. Returns null when no grid has that
    /// pair.
    /// </summary>
    protected NGuiInvGridEquipment GetInvGridFromSlotID(int _id)
    {
        for (int i = 0; i < EquipmentSlots.Length; i++)
        {
            if (_id % 8 == (int)EquipmentSlots[i].Slot && _id / 8 == (int)EquipmentSlots[i].Layer)
            {
                return EquipmentSlots[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Unity calls this on focus changes; a preview rebuild is requested only when focus comes back
    /// after being lost.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        if (!gameHasFocus)
        {
            if (focus) //game gets focus again after beeing in background
            {
                updateUMAPreview = true;
            }
        }
        gameHasFocus = focus;
    }

    /// <summary>
    /// Registers for the avatar's update callback, marks it dirty on all three flags so UMA
    /// rebuilds it, and clears the request flag; umaData_OnCharacterUpdated then bakes the preview.
    /// </summary>
    public void MakePreview()
    {
        if (entityPlayer == null)
        {
            return;
        }
        if (entityPlayer.emodel == null)
        {
            return;
        }
        if (entityPlayer.emodel.GetType().Equals(typeof(EModelUMA)))
        {
            (entityPlayer.emodel as EModelUMA).AddOnCharacterUpdatedListener(this);
            (entityPlayer.emodel as EModelUMA).umaDynamicAvatar.umaData.Dirty(true, true, true);
            updateUMAPreview = false;
        }
    }

    /// <summary>
    /// Bakes the skinned mesh into a static mesh, copies its materials and shadow settings, puts it
    /// on layer 19 under the preview pivot rotated -90 degrees on x, and unsubscribes so each
    /// request bakes once.
    /// </summary>
    public void umaData_OnCharacterUpdated(UMA.UMAData obj)
    {
        Transform pivot = UMACameraSet.FindChild("uPreviewRenderBase");
        if (pivot.childCount > 0)
        {
            // DestroyImmediate removes the old bake before the new one is parented; this assumes
            // any pivot child is previewObj.
            DestroyImmediate(previewObj.gameObject);
        }
        Mesh bakedMesh = new Mesh();

        obj.myRenderer.BakeMesh(bakedMesh);
        var newObj1 = new GameObject("BakedMesh");
        MeshFilter mf1 = (MeshFilter)newObj1.AddComponent(typeof(MeshFilter));
        MeshRenderer mr1 = (MeshRenderer)newObj1.AddComponent(typeof(MeshRenderer));
        mf1.mesh = bakedMesh;

        mr1.materials = obj.myRenderer.materials;
        mr1.material = obj.myRenderer.material;
        mr1.castShadows = obj.myRenderer.shadowCastingMode == UnityEngine.Rendering.ShadowCastingMode.On;
        mr1.receiveShadows = obj.myRenderer.receiveShadows;
        SetLayerRecursively(newObj1, 19);
        previewObj = newObj1.transform;
        previewObj.parent = pivot;
        previewObj.localPosition = Vector3.zero;
        previewObj.localEulerAngles = new Vector3(-90, 0, 0);
        obj.OnCharacterUpdated -= umaData_OnCharacterUpdated;
    }

    /// <summary>
    /// Only sets the flag; Update rebuilds once the avatar is not dirty.
    /// </summary>
    public void UpdatePreview()
    {
        updateUMAPreview = true;
    }

    protected void SetLayerRecursively(GameObject go, int layerNumber)
    {
        // GetComponentsInChildren includes the root and inactive children.
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }

    /// <summary>
    /// Buttons are matched by reference; Dress first undresses, so every slot is emptied into the
    /// bag before favorites are pulled back.
    /// </summary>
    public void NGuiButtonOnClick(Transform _t)
    {
        if (_t == btnUndress)
        {
            undress();
            UpdatePreview();
        }
        else if (_t == btnDress)
        {
            undress();
            dress();
            UpdatePreview();
        }
        else if (_t == btnFavorite)
        {
            EntityPlayerLocal epl = ownerUI.entityPlayer;
            // The favorite set is a clone of the current equipment.
            epl.favoriteEquipment = epl.equipment.Clone();
        }
        else if (_t == btnProtection)
        {
            hideAllSubWindows();
            showSubWindow(wdwProtection, btnProtection);
            // The active tab takes its button's hover color and the other goes white.
            btnProtection.GetComponent<UISprite>().color = btnProtection.GetComponent<UIButton>().hover;
            btnClothing.GetComponent<UISprite>().color = Color.white;
        }
        else if (_t == btnClothing)
        {
            hideAllSubWindows();
            showSubWindow(wdwClothing, btnClothing);
            btnClothing.GetComponent<UISprite>().color = btnClothing.GetComponent<UIButton>().hover;
            btnProtection.GetComponent<UISprite>().color = Color.white;
        }
    }

    /// <summary>
    /// True if any favorite slot holds an item; stops at the first found.
    /// </summary>
    protected bool hasEquipmentInFavorites()
    {
        EntityPlayerLocal epl = ownerUI.entityPlayer;
        int slotCount = epl.favoriteEquipment.GetSlotCount();
        bool returnValue = false;
        for (int i = 0; i < slotCount; i++)
        {
            if (!epl.favoriteEquipment.GetSlotItem(i).IsEmpty())
            {
                returnValue = true;
                break;
            }
        }
        return returnValue;
    }

    /// <summary>
    /// For each favorite slot i and UI slot j, looks for an item of the favorite's type whose UI
    /// slot name matches j (case-insensitive), first in the bag, then in inventory slots 0..7. A
    /// match is placed in the UI slot and in equipment slot i, and its source is emptied. Nothing
    /// happens when favorites are empty.
    /// </summary>
    protected void dress()
    {
        EntityPlayerLocal epl = ownerUI.entityPlayer;
        int slotCount = epl.favoriteEquipment.GetSlotCount();
        // Bag changes go to this array and are written back once at the end.
        ItemStack[] bagItems = epl.bag.GetSlots();
        bool hasEquipment = hasEquipmentInFavorites();
        if (!hasEquipment)
        {
            return;
        }

        for (int i = 0; i < slotCount; i++)
        {
            for (int j = 0; j < EquipmentSlots.Length; j++)
            {
                bool match = false;
                for (int k = 0; k < bagItems.Length; k++)
                {
                    if (bagItems[k].itemValue.type == epl.favoriteEquipment.GetSlotItem(i).type)
                    {
                        if (EquipmentSlots[j].UISlotName.ToLower() == NGuiInvGridEquipment.GetUISlot(bagItems[k].itemValue.type).ToLower())
                        {
                            EquipmentSlots[j].SetItemInSlot(0, bagItems[k]);
                            EquipmentSlots[j].OnItemAdded(0, bagItems[k]);
                            epl.equipment.SetSlotItem(i, bagItems[k].itemValue, true);
                            // Emptied so the same stack cannot match again.
                            bagItems[k] = new ItemStack(ItemValue.None, 0);
                            match = true;
                            break;
                        }
                    }
                }
                if (!match)
                {
                    // Only the first eight inventory slots are searched.
                    for (int k = 0; k < 8; k++)
                    {
                        if (epl.inventory.GetItem(k).itemValue.type == epl.favoriteEquipment.GetSlotItem(i).type)
                        {
                            if (EquipmentSlots[j].UISlotName.ToLower() == NGuiInvGridEquipment.GetUISlot(epl.inventory.GetItem(k).itemValue.type).ToLower())
                            {
                                EquipmentSlots[j].SetItemInSlot(0, epl.inventory.GetItem(k));
                                EquipmentSlots[j].OnItemAdded(0, epl.inventory.GetItem(k));
                                epl.equipment.SetSlotItem(i, epl.inventory.GetItem(k).itemValue, true);
                                epl.inventory.SetItem(k, ItemStack.Empty.Clone());
                                break;
                            }
                        }
                    }
                }
            }
        }
        epl.bag.SetSlots(bagItems);
        //remove "zombie"- items from slot
        for (int i = 0; i < EquipmentSlots.Length; i++)
        {
            EquipmentSlots[i].UpdateContent();
        }
    }

    /// <summary>
    /// Each slot puts its item in the bag before being cleared, so the item is kept.
    /// </summary>
    protected void undress()
    {
        for (int i = 0; i < EquipmentSlots.Length; i++)
        {
            EquipmentSlots[i].PutCurrentEquipmentInBag();
            EquipmentSlots[i].OnItemRemoved(0);
            EquipmentSlots[i].ClearItemStack();
        }
    }

    /// <summary>
    /// Hides sub windows by panel alpha, not by deactivating them.
    /// </summary>
    protected void hideAllSubWindows()
    {
        btnProtection.FindChild("NGuiBtnHighlight").gameObject.SetActive(false);
        wdwProtection.GetComponent<UIPanel>().alpha = 0;
        btnClothing.FindChild("NGuiBtnHighlight").gameObject.SetActive(false);
        wdwClothing.GetComponent<UIPanel>().alpha = 0;
    }

    protected void showSubWindow(Transform _wdwToShow, Transform _btnToHighlight)
    {
        _btnToHighlight.FindChild("NGuiBtnHighlight").gameObject.SetActive(true);
        _wdwToShow.GetComponent<UIPanel>().alpha = 1;
    }
}
