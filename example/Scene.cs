/*
 * Builds in code the UI hierarchy that Host drives. It makes a "UIRoot" object holding the window
 * manager, player UI, XUi, UI camera and game manager, and under it NGUI windows assembled from
 * named children with widgets, window scripts and plain registered windows. XUi window groups come
 * last: each controller is created by reflection, given a child object under its parent's view and
 * recorded in Controllers by that object, so Host can find it from a path. Root stays inactive
 * until every NGUI window exists, and the fields declared here are the state that Host.cs reads
 * and changes.
 */
using System.Collections.Generic;
using UnityEngine;

// The host's part: the scene as the game's prefabs would hold it, built in code.
public partial class Host
{
    /// <summary>
    /// Everything under it is what Snapshot walks and what Find resolves through Root's Transform.
    /// </summary>
    public GameObject Root;

    public GUIWindowManager WindowManager;

    public LocalPlayerUI PlayerUI;

    public XUi Xui;

    public UICamera UiCamera;

    public NGuiWdwInfoPopup InfoPopup;

    /// <summary>
    /// Initialized inline so the Host constructor can subscribe to it.
    /// </summary>
    public ToolTipEvent ToolTip = new ToolTipEvent();

    public EntityPlayerLocal Player;

    /// <summary>
    /// A separate root object created in BuildCharacter, which Find and Snapshot handle apart from
    /// Root.
    /// </summary>
    public Transform UMACameraSet;

    /// <summary>
    /// Keyed by the GameObject made for each controller's view, and read by "press", "drag",
    /// "scroll" and Describe.
    /// </summary>
    public readonly Dictionary<GameObject, XUiController> Controllers = new Dictionary<GameObject, XUiController>();

    /// <summary>
    /// Index-aligned with the player's bag slots and filled in CreatePlayer.
    /// </summary>
    public readonly List<XUiC_ItemStack> BagSlotControllers = new List<XUiC_ItemStack>();

    /// <summary>
    /// The order fixes which protection row goes to which field in BuildCharacter: index 0 to the
    /// head values and index 7 to the overall values.
    /// </summary>
    private static readonly string[] BodyParts = new string[] { "Head", "Eyes", "Face", "Chest", "Hands", "Legs", "Feet", "Overall" };

    private void BuildScene()
    {
        this.Root = new GameObject("UIRoot");
        // Unity doesn't call Awake on components of an inactive object, so the root components
        // added below wake only once Root is activated, after every NGUI window beneath it has
        // been built.
        this.Root.SetActive(false);
        this.WindowManager = this.Root.AddComponent<GUIWindowManager>();
        this.Root.AddComponent<NGUIWindowManager>();
        this.PlayerUI = this.Root.AddComponent<LocalPlayerUI>();
        this.Xui = this.Root.AddComponent<XUi>();
        this.UiCamera = this.Root.AddComponent<UICamera>();
        this.PlayerUI.uiCamera = this.UiCamera;
        this.PlayerUI.entityPlayer = this.Player;
        this.Root.AddComponent<MainMenuMono>();
        this.Root.AddComponent<GameManager>();
        this.Root.AddComponent<UIRoot>();

        Transform root = this.Root.transform;
        this.BuildCheckingVersion(Window(root, "CheckingVersion"));
        Window(root, "TitleMenu");
        this.BuildNewGame(Window(root, "NewGame"));
        Window(root, "OptionsSelect");
        this.BuildOptionsAudio(Window(root, "OptionsAudio"));
        this.BuildOptionsGraphics(Window(root, "OptionsGraphics"));
        this.BuildCharacter(Window(root, "Character"));
        this.BuildInfoPopup(Window(root, "InfoPopup"));
        this.Root.SetActive(true);

        // These windows are empty inactive children that are only registered with the window
        // manager. They are added after Root is activated.
        foreach (string name in new string[] { A.VX.HH(201619), A.VX.HH(201297), A.VX.HH(264645), A.VX.HH(261532), "backpack" })
        {
            this.WindowManager.Add(new NGUIWindow { Id = name, WindowTransform = Window(root, name).transform });
        }
        // The XUi groups are built after Root is active: the window selector first, then the
        // message box, archetypes and assemble groups.
        this.AddWindowGroup(this.WindowGroup<XUiC_WindowSelector>(XUiC_WindowSelector.WindowId));
        this.BuildMessageBox();
        this.BuildArchetypes();
        this.BuildAssemble();
    }

    /// <summary>
    /// The window starts inactive, so Snapshot omits it and Hit rejects its widgets until something
    /// activates it.
    /// </summary>
    private static GameObject Window(Transform _parent, string _name)
    {
        GameObject go = Child(_parent, _name);
        go.SetActive(false);
        return go;
    }

    private static GameObject Child(Transform _parent, string _name)
    {
        GameObject go = new GameObject(_name);
        go.transform.parent = _parent;
        return go;
    }

    /// <summary>
    /// The BoxCollider gives Hit a collider to check, and NGuiButtonOnClickHandler is one of the
    /// components that receive the "click" command's OnClick message.
    /// </summary>
    private static Transform Button(Transform _parent, string _name)
    {
        GameObject go = Child(_parent, _name);
        go.AddComponent<NGuiButtonOnClickHandler>();
        go.AddComponent<UISprite>();
        go.AddComponent<UIButton>();
        go.AddComponent<BoxCollider>();
        return go.transform;
    }

    private static UILabel Label(Transform _parent, string _name, string _text = "")
    {
        UILabel label = Child(_parent, _name).AddComponent<UILabel>();
        label.text = _text;
        return label;
    }

    /// <summary>
    /// The slider gets a collider and a thumb child with a sprite, so the thumb's path is the
    /// slider's path plus "/Thumb".
    /// </summary>
    private static UISlider Slider(Transform _parent, string _name)
    {
        GameObject go = Child(_parent, _name);
        go.AddComponent<BoxCollider>();
        UISlider slider = go.AddComponent<UISlider>();
        slider.thumb = Child(go.transform, "Thumb").transform;
        slider.thumb.gameObject.AddComponent<UISprite>();
        return slider;
    }

    /// <summary>
    /// A popup has no collider, so Hit only checks that it is active.
    /// </summary>
    private static UIPopupList Popup(Transform _parent, string _name)
    {
        return Child(_parent, _name).AddComponent<UIPopupList>();
    }

    private static UICheckbox Checkbox(Transform _parent, string _name)
    {
        GameObject go = Child(_parent, _name);
        go.AddComponent<BoxCollider>();
        go.AddComponent<UIButton>();
        return go.AddComponent<UICheckbox>();
    }

    private void BuildCheckingVersion(GameObject _window)
    {
        Transform t = _window.transform;
        Button(t, "BtnOK");
        Child(t, "HyperlinkURL").AddComponent<NGuiButtonWWW>();
        Label(t, "lblChangeLog", "Changes in this version");
        // The window component is added after its children are in place, as in the other window
        // builders.
        _window.AddComponent<NGuiWdwCheckingVersion>();
    }

    private void BuildNewGame(GameObject _window)
    {
        Transform t = _window.transform;
        Button(t, "StartButton");
        Button(t, "BackButton");
        Button(t, "DefaultsButton");
        Transform panel = Child(t, "OptionsPanel").transform;
        // The popup starts with two items and survival selected. "pick" can only choose among
        // these items.
        UIPopupList mode = Popup(Child(panel, "Page1").transform, "GameMode");
        mode.items.AddRange(new string[] { "GameModeSurvival", "GameModeCreative" });
        mode.value = "GameModeSurvival";
        Child(Child(panel, "Page2").transform, "ServerPassword").AddComponent<UIInput>();
        panel.gameObject.AddComponent<MonoGameOptionPanel>();
        Transform paging = Child(t, "Paging").transform;
        Button(paging, "PagePrevBtn");
        Button(paging, "PageNextBtn");
        _window.AddComponent<NGuiWdwNewGame>();
    }

    private void BuildOptionsAudio(GameObject _window)
    {
        Transform t = _window.transform;
        foreach (string name in new string[] { "CloseButton", "OkButton", "ApplyButton", "DefaultsButton" })
        {
            Button(t, name);
        }
        foreach (string name in new string[] { "Overall", "Ambient", "Music", "Mic", "Voice" })
        {
            Label(t, "Txt" + name + "Audio");
            Slider(t, "Sld" + name + "Audio");
        }
        Checkbox(t, "ChkVoiceChat");
        _window.AddComponent<NGuiWdwOptionsAudio>();
    }

    private void BuildOptionsGraphics(GameObject _window)
    {
        Transform t = _window.transform;
        foreach (int button in new int[] { 358078, 355534, 358089, 358106 })
        {
            Button(t, A.VX.HH(button));
        }
        // This button also carries a UIPopupList, so it can take both "click" and "pick".
        Button(t, A.VX.HH(359507)).gameObject.AddComponent<UIPopupList>();
        foreach (int label in new int[] { 359544, 359591, 359704, 359740, 359812, 359884, 359928, 360032, 360760 })
        {
            Label(t, A.VX.HH(label));
        }
        Label(t, A.VX.HH(359622), "xuiOptionsViewDistance");
        // The first label in the list above has its text replaced, so the name passed to Find must
        // be the one it was created with.
        t.Find(A.VX.HH(359544)).GetComponent<UILabel>().text = "Locked in game";
        foreach (int slider in new int[] { 359663, 359727, 359781, 359853, 359911, 359985, 360055 })
        {
            Slider(t, A.VX.HH(slider));
        }
        foreach (int popup in new int[] { 360179, 360206, 360223, 360234, 360255, 360290, 360331, 360372, 360401, 360434, 360461 })
        {
            Popup(t, A.VX.HH(popup));
        }
        foreach (int check in new int[] { 360513, 360540, 360553, 360578, 360617, 360632, 360659 })
        {
            Checkbox(t, A.VX.HH(check));
        }
        // The widgets below sit one level deeper, so their paths run through this child.
        Transform hud = Child(t, A.VX.HH(360084)).transform;
        Label(hud, A.VX.HH(360115));
        Slider(hud, A.VX.HH(360152));
        Popup(hud, A.VX.HH(360492));
        Checkbox(hud, A.VX.HH(360698));
        Checkbox(hud, A.VX.HH(360731));
        // Created as a root object outside UIRoot, so Snapshot never lists it. Engine reads its
        // AmplifyMotionEffect through Camera.main.
        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<AmplifyMotionEffect>();
        _window.AddComponent<NGuiWdwOptionsGraphics>();
    }

    /// <summary>
    /// Builds the character window's children and assigns each one directly to a field of the
    /// NGuiWdwCharacter component.
    /// </summary>
    private void BuildCharacter(GameObject _window)
    {
        Transform t = _window.transform;
        _window.AddComponent<UIPanel>();
        Transform stats = Child(t, "Stats").transform;
        NGuiWdwCharacter w = _window.AddComponent<NGuiWdwCharacter>();
        w.lblPlayerName = Label(stats, "lblPlayerName").transform;
        w.lblLivesLostValue = Label(stats, "lblLivesLostValue").transform;
        w.lblPlayerKillsValue = Label(stats, "lblPlayerKillsValue").transform;
        w.lblZombieKillsValue = Label(stats, "lblZombieKillsValue").transform;
        w.lblTotalScoreValue = Label(stats, "lblTotalScoreValue").transform;
        w.lblLevelValue = Label(stats, "lblLevelValue").transform;
        w.sprLevelPercentage = Child(stats, "sprLevelPercentage").AddComponent<UISprite>().transform;
        w.lblWellnessValue = Label(stats, "lblWellnessValue").transform;
        w.sprWellnessPercentage = Child(stats, "sprWellnessPercentage").AddComponent<UISprite>().transform;
        w.lblKnownRecipes = Label(stats, "lblKnownRecipes").transform;

        // The BuffIcon template is kept inactive, so neither Snapshot nor Hit sees it.
        w.buffGrid = Child(t, "Buffs").AddComponent<UIGrid>();
        GameObject template = Child(w.buffGrid.transform, "BuffIcon");
        template.AddComponent<UISprite>();
        template.AddComponent<NguiBuffIcon>();
        template.AddComponent<BoxCollider>();
        template.SetActive(false);

        Transform equipment = Child(t, "Equipment").transform;
        // There are six slots. "Shirt" uses the Chest slot on the Clothing layer, the same place
        // CreatePlayer puts the plaid shirt.
        w.EquipmentSlots = new NGuiInvGridEquipment[]
        {
            EquipmentSlot(equipment, "HeadArmor", EquipmentSlots.Head, EquipmentSlotLayers.Armor, "Head"),
            EquipmentSlot(equipment, "ChestArmor", EquipmentSlots.Chest, EquipmentSlotLayers.Armor, "Chest"),
            EquipmentSlot(equipment, "HandArmor", EquipmentSlots.Hands, EquipmentSlotLayers.Armor, "Hands"),
            EquipmentSlot(equipment, "LegArmor", EquipmentSlots.Legs, EquipmentSlotLayers.Armor, "Legs"),
            EquipmentSlot(equipment, "FootArmor", EquipmentSlots.Feet, EquipmentSlotLayers.Armor, "Feet"),
            EquipmentSlot(equipment, "Shirt", EquipmentSlots.Chest, EquipmentSlotLayers.Clothing, "Shirt")
        };

        Transform tabs = Child(t, "Tabs").transform;
        w.btnProtection = Button(tabs, "btnProtection");
        w.btnClothing = Button(tabs, "btnClothing");
        w.btnUndress = Button(tabs, "btnUndress");
        w.btnFavorite = Button(tabs, "btnFavorite");
        w.btnDress = Button(tabs, "btnDress");
        // Each tab button gets an inactive highlight child.
        foreach (Transform button in new Transform[] { w.btnProtection, w.btnClothing, w.btnUndress, w.btnFavorite, w.btnDress })
        {
            Child(button, "NGuiBtnHighlight").SetActive(false);
        }
        w.wdwProtection = Child(t, "wdwProtection").transform;
        w.wdwProtection.gameObject.AddComponent<UIPanel>();
        w.wdwClothing = Child(t, "wdwClothing").transform;
        w.wdwClothing.gameObject.AddComponent<UIPanel>();
        // This makes a grid of eight body-part rows with ten labels each, named after
        // EnumArmorTypes values 0 to 9, so paths look like "Character/wdwProtection/Head/"
        // followed by an armour type name.
        UILabel[][] rows = new UILabel[BodyParts.Length][];
        for (int part = 0; part < BodyParts.Length; part++)
        {
            Transform row = Child(w.wdwProtection, BodyParts[part]).transform;
            rows[part] = new UILabel[10];
            for (int type = 0; type < 10; type++)
            {
                rows[part][type] = Label(row, ((EnumArmorTypes)type).ToString());
            }
        }
        w.uiLblHeadValues = rows[0];
        w.uiLblEyesValues = rows[1];
        w.uiLblFaceValues = rows[2];
        w.uiLblChestValues = rows[3];
        w.uiLblHandsValues = rows[4];
        w.uiLblLegsValues = rows[5];
        w.uiLblFeetValues = rows[6];
        w.uiLblOverallValues = rows[7];

        w.Preview2D = Child(t, "Preview2D").transform;
        w.Preview2D.gameObject.AddComponent<UITexture>();
        // The three model children start inactive, so they appear in snapshots only once
        // activated.
        foreach (string model in new string[] { "PlayerPreviewMale", "PlayerMale", "PlayerFemale" })
        {
            Child(w.Preview2D, model).SetActive(false);
        }
        // The camera renders into a 256 by 512 texture with a 24-bit depth buffer.
        this.UMACameraSet = new GameObject("UMACameraSet").transform;
        Child(this.UMACameraSet, "uPreviewRenderBase");
        Child(this.UMACameraSet, "Camera").AddComponent<Camera>().targetTexture = new RenderTexture(256, 512, 24);
        w.UMACameraSet = this.UMACameraSet;
    }

    private static NGuiInvGridEquipment EquipmentSlot(Transform _parent, string _name, EquipmentSlots _slot, EquipmentSlotLayers _layer, string _uiSlot)
    {
        NGuiInvGridEquipment grid = Child(_parent, _name).AddComponent<NGuiInvGridEquipment>();
        grid.Slot = _slot;
        grid.Layer = _layer;
        grid.UISlotName = _uiSlot;
        return grid;
    }

    private void BuildInfoPopup(GameObject _window)
    {
        Transform t = _window.transform;
        _window.AddComponent<UIPanel>();
        this.InfoPopup = _window.AddComponent<NGuiWdwInfoPopup>();
        // Gives the popup a quarter-second alpha tween.
        _window.AddComponent<TweenAlpha>().duration = 0.25f;
        this.InfoPopup.uiHeader = Label(t, "Header");
        this.InfoPopup.uiContent = Label(t, "Content");
        this.InfoPopup.uiBackground = Child(t, "Background").AddComponent<UISprite>();
        this.InfoPopup.uiDivider = Child(t, "Divider").AddComponent<UISprite>();
        this.InfoPopup.uiDivider.transform.localPosition = new Vector3(8f, -36f, 0f);
        this.InfoPopup.uiRoot = this.Root.GetComponent<UIRoot>();
    }

    // An XUi controller of the type named, as the game's XUi loader makes it, with its view under _parent.
    private T Controller<T>(XUiController _parent, string _id, XUiView _view = null) where T : XUiController
    {
        return (T)this.Controller(typeof(T).FullName, _parent, _id, _view);
    }

    /// <summary>
    /// Finds the controller type by full name in XUi's assembly and creates it, allowing a
    /// non-public constructor. A name that isn't found makes CreateInstance throw. A label or
    /// texture view gets the matching NGUI widget on its object. A child takes its parent's
    /// windowGroup at creation, so the group must be set on the parent before its children are
    /// made.
    /// </summary>
    private XUiController Controller(string _typeName, XUiController _parent, string _id, XUiView _view = null)
    {
        XUiController c = (XUiController)System.Activator.CreateInstance(typeof(XUi).Assembly.GetType(_typeName), true);
        c.xui = this.Xui;
        c.ViewComponent = _view ?? new XUiView();
        c.ViewComponent.ID = _id;
        // Controllers without a parent are placed directly under Root, like window groups.
        Transform parent = _parent == null ? this.Root.transform : _parent.ViewComponent.UiTransform;
        GameObject go = Child(parent, _id);
        c.ViewComponent.UiTransform = go.transform;
        if (c.ViewComponent is XUiV_Label)
        {
            go.AddComponent<UILabel>();
        }
        if (c.ViewComponent is XUiV_Texture)
        {
            go.AddComponent<UITexture>();
        }
        if (_parent != null)
        {
            c.Parent = _parent;
            c.windowGroup = _parent.windowGroup;
            _parent.Children.Add(c);
        }
        this.Controllers[go] = c;
        return c;
    }

    /// <summary>
    /// Without a binding name the label view gets no binding at all.
    /// </summary>
    private XUiV_Label LabelView(string _binding = null)
    {
        return new XUiV_Label { Binding = _binding == null ? null : new BindingItem { FieldName = _binding } };
    }

    /// <summary>
    /// The window group is set before any children are created so they inherit it, and the group's
    /// object starts inactive like an NGUI window.
    /// </summary>
    private XUiController WindowGroup<T>(string _id) where T : XUiController
    {
        XUiController c = this.Controller<T>(null, _id);
        c.windowGroup = new XUiWindowGroup { Id = _id, Controller = c };
        c.ViewComponent.UiTransform.gameObject.SetActive(false);
        return c;
    }

    /// <summary>
    /// Init runs only after all the group's controllers exist. The group is then registered with
    /// both XUi and the window manager.
    /// </summary>
    private void AddWindowGroup(XUiController _group)
    {
        _group.Init();
        this.Xui.WindowGroups.Add(_group.windowGroup);
        this.WindowManager.Add(_group.windowGroup);
    }

    private void BuildMessageBox()
    {
        XUiController box = this.WindowGroup<XUiC_MessageBoxWindowGroup>(XUiC_MessageBoxWindowGroup.ID);
        this.Controller<XUiController>(box, "title", this.LabelView());
        this.Controller<XUiController>(box, "text", this.LabelView());
        this.AddWindowGroup(box);
    }

    private void BuildArchetypes()
    {
        XUiController group = this.WindowGroup<XUiC_ArchetypesWindowGroup>("archetypes");
        // This controller is created from a type-name string rather than a generic argument.
        XUiController preview = this.Controller("A.ArchetypePreviewWindowVariant", group, "preview");
        this.Controller<XUiController>(preview, A.VX.HH(264189), new XUiV_Texture { Size = new Vector2(256f, 512f) });
        this.Controller<XUiController>(preview, A.VX.HH(264216));
        this.Controller<XUiController>(preview, A.VX.HH(264243));
        foreach (XUiController selector in new XUiController[]
        {
            this.Controller<XUiC_SlotSelector>(group, "slotSelector"),
            this.Controller<XUiC_LayerSelector>(group, "layerSelector"),
            this.Controller<XUiC_Selector>(group, A.VX.HH(264264))
        })
        {
            this.Controller<XUiController>(selector, "back");
            this.Controller<XUiController>(selector, "forward");
        }
        XUiController picker = this.Controller<XUiC_ColorPicker>(group, "colorPicker");
        // Each swatch is a child controller named by its red, green, blue and alpha values.
        foreach (string swatch in new string[] { "255,255,255,255", "200,30,30,255", "30,160,60,255", "40,60,200,255" })
        {
            this.Controller<XUiController>(picker, swatch);
        }
        this.Controller<XUiController>(group, A.VX.HH(264295), this.LabelView());
        this.Controller<XUiController>(group, A.VX.HH(264312), this.LabelView());
        this.AddWindowGroup(group);
    }

    private void BuildAssemble()
    {
        XUiController group = this.WindowGroup<XUiC_AssembleWindowGroup>(XUiC_AssembleWindowGroup.ID);
        XUiController header = this.Controller<XUiC_WindowNonPagingHeader>(group, "header");
        this.Controller<XUiController>(header, "lblWindowName", this.LabelView());
        XUiController window = this.Controller<XUiC_AssembleWindow>(group, "window");
        this.Controller<XUiController>(window, A.VX.HH(264407), new XUiV_Texture { Size = new Vector2(200f, 200f) });
        this.Controller<XUiController>(window, A.VX.HH(264430));
        // Each label controller is named "lbl" plus its binding name and is bound to that same
        // name.
        foreach (int binding in new int[] { 264453, 264470, 264487, 264520, 264551, 264574 })
        {
            this.Controller<XUiController>(window, "lbl" + A.VX.HH(binding), this.LabelView(A.VX.HH(binding)));
        }
        XUiController parts = this.Controller<XUiC_ItemPartStackGrid>(group, "parts");
        // Creates four part slots, named "slot0" to "slot3".
        for (int i = 0; i < 4; i++)
        {
            this.Controller<XUiController>(parts, "slot" + i, this.LabelView());
        }
        this.AddWindowGroup(group);
    }
}
