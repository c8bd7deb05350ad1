/*
 * Simulates the host around the game's UI so text commands can drive it. The constructor loads
 * preferences and archetypes, registers sample items, builds a local player and the whole scene,
 * wires the tooltip event to the info popup, applies the saved options and runs one frame. Run
 * splits a command line, snapshots every active object's description, performs one UI action such
 * as a click, slider move, popup pick or XUi drag, advances a frame and reports the snapshot
 * differences. The lines it returns are marked "+" for added, blank for changed and "-" for
 * removed. "show" and "engine" answer directly, without a frame or a diff, and any exception
 * becomes a single "error:" line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using UMA;
using UnityEngine;

// The host's part (Unity's, in the game): starts the game, runs the engine's frames and turns the commands read
// into the input the scripts would get, answering each with what changed on screen.
public partial class Host
{
    /// <summary>
    /// The order matters: CreateItems registers the ids that CreatePlayer equips and bags, and
    /// CreatePlayer must run before BuildScene, which hands this.Player to the LocalPlayerUI.
    /// ApplyAllOptions reads a component on this.Root, so it can only follow BuildScene.
    /// </summary>
    public Host()
    {
        GamePrefs.Instance.Load();
        WorldStaticData.Cleanup(A.VX.HH(254497));
        ArchetypesFromXml.Load(new XmlFile(Utils.GetGameDir(A.VX.HH(78124)), A.VX.HH(263864)), Archetype.ArchetypeBundle.None);
        this.CreateItems();
        this.CreatePlayer();
        this.BuildScene();
        this.ToolTip.EventHandler += this.ShowToolTip;
        GameOptionsManager.ApplyAllOptions(this.Root.GetComponent<NGUIWindowManager>());
        // Advances one frame before any command arrives, just as Run does after each action.
        Lifecycle.Frame();
    }

    // What a caller of the tooltip event hands on: the header and content of the info popup.
    private void ShowToolTip(object _parameter)
    {
        // The parameter comes from the "tooltip" command as rest.Split('|'), so "tooltip
        // Title|Body" shows header "Title" and content "Body". Text without a '|' yields one
        // element, and texts[1] then throws, which Run reports as an error line.
        string[] texts = (string[])_parameter;
        this.InfoPopup.Show(texts[0], texts[1]);
    }

    /// <summary>
    /// Registers the item in ItemClass.list under _id, replacing any item already there, and
    /// returns it so callers can set more fields. Protection falls by 5% of the base per index:
    /// with 0.2, index 0 gets 0.2, index 1 gets 0.19 and index 2 gets 0.18. Items made without a
    /// protection value get all zeros.
    /// </summary>
    private static ItemClass Item(int _id, string _name, string _localizedName, string _uiSlot = null, float _protection = 0f)
    {
        ItemClass item = new ItemClass { Id = _id, Name = _name, localizedName = _localizedName, UISlot = _uiSlot };
        for (int i = 0; i < item.Protection.Length; i++)
        {
            item.Protection[i] = _protection * (1f - i * 0.05f);
        }
        ItemClass.list[_id] = item;
        return item;
    }

    /// <summary>
    /// Ids 1 to 6 are wearables with a UI slot and protection, and ids 10 to 14 are weapons and
    /// pistol parts. CreatePlayer refers to these exact ids.
    /// </summary>
    private void CreateItems()
    {
        Item(1, "ironHelmet", "Iron Helmet", "Head", 0.2f);
        Item(2, "leatherJacket", "Leather Jacket", "Chest", 0.15f);
        Item(3, "leatherGloves", "Leather Gloves", "Hands", 0.05f);
        Item(4, "ironBoots", "Iron Boots", "Feet", 0.1f);
        Item(5, "leatherPants", "Leather Pants", "Legs", 0.1f);
        Item(6, "shirtPlaid", "Plaid Shirt", "Shirt", 0.02f);
        Item(10, "gunPistol", "Pistol").MeshFile = "Items/Weapons/Pistol";
        Item(11, "partsPistolBarrel", "Pistol Barrel");
        Item(12, "partsPistolGrip", "Pistol Grip");
        Item(13, "partsPistolTrigger", "Pistol Trigger");
        ItemClass rifle = Item(14, "gunHuntingRifle", "Hunting Rifle");
        rifle.MeshFile = "Items/Weapons/HuntingRifle";
        rifle.CustomIcon = new DataItem<string>("gunHuntingRifleEngraved");
        // Replaces the crafted list outright rather than adding to it.
        CraftingManager.AlreadyCraftedList = new List<string> { "woodFrame", "stoneAxe", "bandage", "campfire", "bow", "arrow" };
    }

    /// <summary>
    /// Builds the player entity with fixed statistics and three buffs, attaches a UMA model object,
    /// equips armour and a shirt, and fills the first four bag slots and one inventory slot.
    /// </summary>
    private void CreatePlayer()
    {
        GameObject player = new GameObject("Player");
        this.Player = player.AddComponent<EntityPlayerLocal>();
        this.Player.EntityName = "Survivor";
        this.Player.Died = 3;
        this.Player.KilledPlayers = 1;
        this.Player.KilledZombies = 57;
        this.Player.Score = 412;
        this.Player.Experience = 4250;
        this.Player.Stats.Wellness.Value = 85f;
        this.Player.Stats.Wellness.Max = 100f;
        this.Player.Stats.AddBuff(new Buff("WellFed", "ui_game_symbol_fed", "Well fed", 3600f));
        this.Player.Stats.AddBuff(new Buff("Drunk", "ui_game_symbol_drunk", "Drunk", 3600f) { IsOverriden = true });
        this.Player.Stats.AddBuff(new Buff("Wet", null, "Wet", 3600f));
        GameObject model = new GameObject("Model");
        model.transform.parent = player.transform;
        EModelUMA emodel = model.AddComponent<EModelUMA>();
        emodel.umaDynamicAvatar = model.AddComponent<UMADynamicAvatar>();
        emodel.umaDynamicAvatar.umaData = model.AddComponent<UMAData>();
        emodel.umaDynamicAvatar.umaData.myRenderer = model.AddComponent<SkinnedMeshRenderer>();
        emodel.umaDynamicAvatar.umaData.myRenderer.sharedMesh.vertexCount = 12000;
        this.Player.emodel = emodel;
        // Equipment indices take a block of eight per layer, so the index is layer * 8 + slot. The
        // shirt goes in the Chest slot of the Clothing layer, which the "Shirt" slot in
        // BuildCharacter also uses.
        this.Player.equipment.SetSlotItem((int)EquipmentSlotLayers.Armor * 8 + (int)EquipmentSlots.Head, new ItemValue(1), true);
        this.Player.equipment.SetSlotItem((int)EquipmentSlotLayers.Armor * 8 + (int)EquipmentSlots.Chest, new ItemValue(2), true);
        this.Player.equipment.SetSlotItem((int)EquipmentSlotLayers.Clothing * 8 + (int)EquipmentSlots.Chest, new ItemValue(6), true);
        ItemValue pistol = new ItemValue(10) { Quality = 250, MaxUseTimes = 400, UseTimes = 100 };
        pistol.Parts = new ItemValue[] { new ItemValue(11), new ItemValue(12), new ItemValue(13) };
        ItemValue rifle = new ItemValue(14) { Quality = 520, MaxUseTimes = 600, UseTimes = 450 };
        rifle.Parts = new ItemValue[] { new ItemValue(11) };
        // The bag's slot array is fetched, slots 0 to 3 are filled and the array is written back
        // with SetSlots. Slots past 3 keep whatever GetSlots returned.
        ItemStack[] bag = this.Player.bag.GetSlots();
        bag[0] = new ItemStack(new ItemValue(3), 1);
        bag[1] = new ItemStack(new ItemValue(4), 1);
        bag[2] = new ItemStack(pistol, 1);
        bag[3] = new ItemStack(rifle, 1);
        this.Player.bag.SetSlots(bag);
        this.Player.inventory.SetItem(0, new ItemStack(new ItemValue(5), 1));
        // Adds one XUiC_ItemStack per bag slot at the same index, so "assemble n" can pair bag
        // slot n with controller n.
        for (int i = 0; i < bag.Length; i++)
        {
            this.BagSlotControllers.Add(new XUiC_ItemStack());
        }
    }

    /// <summary>
    /// A count of zero or less runs no frame.
    /// </summary>
    public void Frames(int _count)
    {
        for (int i = 0; i < _count; i++)
        {
            Lifecycle.Frame();
        }
    }

    // Lets time pass as the engine would, a frame every 30 ms.
    public void Wait(float _seconds)
    {
        // The deadline is checked before each sleep, so zero or a negative time runs no frame and
        // any positive time runs at least one. It can overshoot by up to one 30 ms sleep: 0.1 s
        // gives three or four frames.
        float end = Time.realtimeSinceStartup + _seconds;
        while (Time.realtimeSinceStartup < end)
        {
            Thread.Sleep(30);
            Lifecycle.Frame();
        }
    }

    /// <summary>
    /// UMACameraSet is its own root object and not under Root, so paths that start with its name
    /// resolve from it. "UMACameraSet/Camera" becomes Find("Camera") on the set, and the bare name
    /// returns the set itself. Any other path goes to Root's Transform.Find, which returns null
    /// when nothing matches.
    /// </summary>
    public Transform Find(string _path)
    {
        if (_path == this.UMACameraSet.name || _path.StartsWith(this.UMACameraSet.name + "/"))
        {
            return _path == this.UMACameraSet.name ? this.UMACameraSet : this.UMACameraSet.Find(_path.Substring(this.UMACameraSet.name.Length + 1));
        }
        return this.Root.transform.Find(_path);
    }

    /// <summary>
    /// Turns a missing path into an ArgumentException, which Run reports as "error: no such path:
    /// ...".
    /// </summary>
    private Transform Path(string _path)
    {
        Transform t = this.Find(_path);
        if (t == null)
        {
            throw new ArgumentException("no such path: " + _path);
        }
        return t;
    }

    // What a player could hit: an object active in the hierarchy whose collider, if it has one, is on.
    private Transform Hit(string _path)
    {
        Transform t = this.Path(_path);
        BoxCollider collider = t.GetComponent<BoxCollider>();
        // activeInHierarchy also requires every parent to be active, so a widget inside a closed
        // window can't be hit. An object with no BoxCollider passes on activeness alone.
        if (!t.gameObject.activeInHierarchy || (collider != null && !collider.enabled))
        {
            throw new ArgumentException("can't be hit: " + _path);
        }
        return t;
    }

    /// <summary>
    /// Returns the name unchanged so it can be passed straight to Open or Close, and fails for
    /// names the window manager doesn't know.
    /// </summary>
    private string KnownWindow(string _name)
    {
        if (this.WindowManager.GetWindow(_name) == null)
        {
            throw new ArgumentException("no such window: " + _name);
        }
        return _name;
    }

    // What the engine and the renderer stand-ins now hold.
    private string Engine()
    {
        // Camera.main is expected to be the "Main Camera" object that BuildOptionsGraphics creates
        // with an AmplifyMotionEffect.
        AmplifyMotionEffect motionBlur = Camera.main.GetComponent<AmplifyMotionEffect>();
        // The invariant culture makes floats print with a '.' whatever the machine's locale.
        return string.Format(CultureInfo.InvariantCulture, "screen={0}x{1} fullscreen={2} vsync={3} volume={4} reflectionQuality={5} reflectionShadows={6} waterQuality={7} particleLimit={8} motionBlur={9}",
            Screen.width, Screen.height, Screen.fullScreen, QualitySettings.vSyncCount, AudioListener.volume, PlayerReflectionProbe.Quality, PlayerReflectionProbe.Shadows,
            MeshDescription.WaterQuality, WaterSplashCubes.particleLimiter, motionBlur.QualityLevel);
    }

    private static float Number(string _s)
    {
        // Invariant parsing means "0.5" reads the same on every locale. Malformed text throws
        // FormatException, which becomes an error line in Run.
        return float.Parse(_s, CultureInfo.InvariantCulture);
    }

    // Runs one command and answers with what it shows or what changed on screen.
    public List<string> Run(string _line)
    {
        // Words are split on single spaces, and rest is everything after the command word and its
        // one space. For "pick Panel/Quality Very High", words[1] is "Panel/Quality" and the entry
        // becomes "Very High", taken from rest so that it keeps its spaces. An empty line gives an
        // empty command word, which falls to the default case.
        string[] words = _line.Trim().Split(' ');
        string rest = _line.Trim().Length > words[0].Length ? _line.Trim().Substring(words[0].Length + 1) : string.Empty;
        List<string> output = new List<string>();
        try
        {
            // Taken before the action so the diff after the frame holds everything that action and
            // frame changed.
            Dictionary<string, string> before = this.Snapshot();
            switch (words[0])
            {
                // "show" returns early and never reaches the frame or the diff.
                case "show":
                    output.Add(this.Show(this.Path(rest)));
                    return output;
                case "pref":
                    output.Add(this.Pref(words));
                    break;
                case "open":
                    this.WindowManager.Open(this.KnownWindow(rest), true, false, false);
                    break;
                case "close":
                    this.WindowManager.Close(this.KnownWindow(rest));
                    break;
                case "click":
                    // SendMessage calls OnClick on every component of the object that defines it,
                    // as an NGUI click would.
                    this.Hit(rest).gameObject.SendMessage("OnClick");
                    break;
                case "hover":
                    // hoveredObject is set before OnHover is sent, so handlers that read
                    // UICamera.hoveredObject see the new state. Any word other than "on" counts as
                    // off and clears it.
                    Transform hovered = this.Hit(words[1]);
                    this.UiCamera.hoveredObject = words[2] == "on" ? hovered.gameObject : null;
                    hovered.gameObject.SendMessage("OnHover", words[2] == "on");
                    break;
                case "slide":
                    this.Hit(words[1]).GetComponent<UISlider>().value = Number(words[2]);
                    break;
                case "pick":
                    UIPopupList popup = this.Hit(words[1]).GetComponent<UIPopupList>();
                    string entry = rest.Substring(words[1].Length + 1);
                    // The entry must match one of the popup's items exactly, including case and
                    // spaces.
                    if (!popup.items.Contains(entry))
                    {
                        throw new ArgumentException("no such entry: " + entry);
                    }
                    popup.value = entry;
                    break;
                case "tick":
                    // Any word other than "on" unchecks the box.
                    this.Hit(words[1]).GetComponent<UICheckbox>().isChecked = words[2] == "on";
                    break;
                case "type":
                    this.Hit(words[1]).GetComponent<UIInput>().value = rest.Substring(words[1].Length + 1);
                    break;
                case "press":
                    this.XuiController(rest).Pressed();
                    break;
                case "drag":
                    // Command shape: "drag path dx dy button". Button 1 is used for "right" and
                    // button 0 for anything else. The finally block releases the button even when
                    // Dragged throws, so it doesn't stay held into later commands.
                    int button = words[4] == "right" ? 1 : 0;
                    this.UiCamera.mouseButtons[button] = true;
                    try
                    {
                        this.XuiController(words[1]).Dragged(new OnDragEventArgs { MousePositionDelta = new Vector2(Number(words[2]), Number(words[3])) });
                    }
                    finally
                    {
                        this.UiCamera.mouseButtons[button] = false;
                    }
                    break;
                case "scroll":
                    this.XuiController(words[1]).Scrolled(new OnScrollEventArgs { Delta = Number(words[2]) });
                    break;
                case "frame":
                    // Without a count it runs one frame. The count is parsed with the current
                    // culture, while decimal arguments elsewhere use Number.
                    this.Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
                    break;
                case "wait":
                    this.Wait(Number(words[1]));
                    break;
                case "mouse":
                    this.UiCamera.mousePosition = new Vector2(Number(words[1]), Number(words[2]));
                    break;
                case "engine":
                    output.Add(this.Engine());
                    return output;
                case "world":
                    // "on" installs a fresh World and any other word clears it.
                    GameManager.Instance.World = words[1] == "on" ? new World() : null;
                    break;
                case "tooltip":
                    this.ToolTip.Parameter = rest.Split('|');
                    this.ToolTip.HandleEvent();
                    break;
                case "buff":
                    // The icon name is built from the lower-cased buff name: "buff Sick 60" gives
                    // icon "ui_game_symbol_sick" and a duration of 60.
                    this.Player.Stats.AddBuff(new Buff(words[1], "ui_game_symbol_" + words[1].ToLowerInvariant(), words[1], Number(words[2])));
                    break;
                case "assemble":
                    // An out-of-range slot throws here, before anything is closed.
                    int slot = int.Parse(words[1]);
                    // The group is closed before its current item changes and reopened afterwards,
                    // so it opens with the new item and the matching bag controller already set.
                    this.WindowManager.Close(XUiC_AssembleWindowGroup.ID);
                    this.Xui.AssembleItem.CurrentItem = this.Player.bag.GetSlots()[slot];
                    this.Xui.AssembleItem.CurrentItemStackController = this.BagSlotControllers[slot];
                    this.WindowManager.Open(XUiC_AssembleWindowGroup.ID, true, false, false);
                    break;
                default:
                    throw new ArgumentException("unknown command: " + words[0]);
            }
            // "frame" and "wait" have already run their own frames. Every other action gets
            // exactly one frame, so changes made in updates also appear in the diff.
            if (words[0] != "frame" && words[0] != "wait")
            {
                Lifecycle.Frame();
            }
            output.AddRange(Diff(before, this.Snapshot()));
        }
        catch (Exception e)
        {
            // Any exception, from parsing, a lookup or the game code, ends the command here. No
            // diff is produced, so changes made before the throw aren't listed, though a line
            // already added by "pref" stays in the output.
            output.Add("error: " + e.Message);
        }
        return output;
    }

    /// <summary>
    /// The path must be hittable and must be an object that Controller in Scene.cs registered in
    /// Controllers.
    /// </summary>
    private XUiController XuiController(string _path)
    {
        XUiController c;
        if (!this.Controllers.TryGetValue(this.Hit(_path).gameObject, out c))
        {
            throw new ArgumentException("no XUi controller at " + _path);
        }
        return c;
    }

    /// <summary>
    /// "pref Name" only reads the value, and "pref Name value" first sets it. The enum name must
    /// match exactly or Enum.Parse throws. The value's type comes from the preference's default:
    /// int, float and bool are parsed, and any other type gets all remaining words joined by single
    /// spaces, so "pref X a b" stores "a b".
    /// </summary>
    private string Pref(string[] _words)
    {
        EnumGamePrefs pref = (EnumGamePrefs)Enum.Parse(typeof(EnumGamePrefs), _words[1]);
        if (_words.Length > 2)
        {
            object type = GamePrefs.GetDefault(pref);
            if (type is int)
            {
                GamePrefs.Set(pref, int.Parse(_words[2], CultureInfo.InvariantCulture));
            }
            else if (type is float)
            {
                GamePrefs.Set(pref, Number(_words[2]));
            }
            else if (type is bool)
            {
                GamePrefs.Set(pref, bool.Parse(_words[2]));
            }
            else
            {
                GamePrefs.Set(pref, string.Join(" ", _words, 2, _words.Length - 2));
            }
        }
        return pref + " = " + GamePrefs.GetString(pref);
    }

    // What each active object shows, by path.
    private Dictionary<string, string> Snapshot()
    {
        // Walks Root's children, not Root itself, so paths such as "Character/Stats/lblPlayerName"
        // match what Find accepts. UMACameraSet is added separately because it lives outside Root.
        Dictionary<string, string> shown = new Dictionary<string, string>();
        foreach (Transform t in this.Root.transform)
        {
            this.Collect(t, t.name, shown);
        }
        this.Collect(this.UMACameraSet, this.UMACameraSet.name, shown);
        return shown;
    }

    /// <summary>
    /// An object that isn't activeSelf is skipped with its whole subtree, so closing a window shows
    /// up as "-" lines for every path under it.
    /// </summary>
    private void Collect(Transform _t, string _path, Dictionary<string, string> _shown)
    {
        if (!_t.gameObject.activeSelf)
        {
            return;
        }
        _shown[_path] = this.Describe(_t, false);
        Dictionary<string, int> seen = new Dictionary<string, int>();
        foreach (Transform child in _t)
        {
            int count;
            // Sibling names are numbered by occurrence. The first "BuffIcon" keeps its plain path,
            // the second becomes "BuffIcon[1]" and the third "BuffIcon[2]", so duplicates don't
            // overwrite each other in the dictionary.
            seen[child.name] = count = seen.TryGetValue(child.name, out count) ? count + 1 : 0;
            this.Collect(child, _path + "/" + child.name + (count > 0 ? "[" + count + "]" : string.Empty), _shown);
        }
    }

    /// <summary>
    /// Yields additions and changes in the order of _after, then removals in the order of _before.
    /// An added path with an empty description is listed without the colon. The sequence is lazy
    /// and is consumed by AddRange inside Run's try block.
    /// </summary>
    private static IEnumerable<string> Diff(Dictionary<string, string> _before, Dictionary<string, string> _after)
    {
        foreach (KeyValuePair<string, string> pair in _after)
        {
            string old;
            if (!_before.TryGetValue(pair.Key, out old))
            {
                yield return "+ " + pair.Key + (pair.Value.Length > 0 ? ": " + pair.Value : string.Empty);
            }
            else if (old != pair.Value)
            {
                yield return "  " + pair.Key + ": " + pair.Value;
            }
        }
        foreach (string path in _before.Keys)
        {
            if (!_after.ContainsKey(path))
            {
                yield return "- " + path;
            }
        }
    }

    // What an XUi controller shows that no widget holds: the picked colour, the preview's state.
    private static string DescribeController(XUiController _controller)
    {
        // The colour picker is checked first, and the preview reports only while something is
        // being previewed. A previewed object that isn't an Archetype is written with its own
        // string form. The zoom keeps at most two decimals: 1.5 prints "1.5" and 2.0 prints "2".
        XUiC_ColorPicker picker = _controller as XUiC_ColorPicker;
        if (picker != null)
        {
            return "color=" + picker.SelectedColor + " ";
        }
        XUiC_ArchetypePreviewWindow preview = _controller as XUiC_ArchetypePreviewWindow;
        if (preview != null && preview.archetypePreview.Previewed != null)
        {
            Archetype archetype = preview.archetypePreview.Previewed as Archetype;
            Camera camera = preview.archetypePreview.RenderCamera;
            return "preview=" + (archetype != null ? archetype.Name : preview.archetypePreview.Previewed) + (preview.archetypePreview.PreviewedWithClothing ? " clothed" : " unclothed")
                + " zoom=" + camera.orthographicSize.ToString("0.##", CultureInfo.InvariantCulture) + " camera=" + camera.transform.localPosition + " ";
        }
        return string.Empty;
    }

    private string Show(Transform _t)
    {
        // Unlike the snapshot, this reports objects that are inactive and always uses the full
        // description.
        return (_t.gameObject.activeInHierarchy ? "active" : "inactive") + " " + this.Describe(_t, true);
    }

    /// <summary>
    /// The brief form used for snapshots omits values that usually sit at their defaults, so diffs
    /// list only meaningful changes. The full form for "show" adds popup items, sprite, alpha, size
    /// and position unconditionally. Each part ends with a space and the final Trim removes the
    /// last one.
    /// </summary>
    private string Describe(Transform _t, bool _full)
    {
        StringBuilder sb = new StringBuilder();
        XUiController controller;
        if (this.Controllers.TryGetValue(_t.gameObject, out controller))
        {
            sb.Append(DescribeController(controller));
        }
        UILabel label = _t.GetComponent<UILabel>();
        if (label != null)
        {
            // Newlines are escaped so that each description stays on one output line.
            sb.Append("\"" + label.text.Replace("\n", "\\n") + "\" ");
        }
        UIProgressBar bar = _t.GetComponent<UIProgressBar>();
        if (bar != null)
        {
            sb.Append("value=" + bar.value.ToString("0.###", CultureInfo.InvariantCulture) + " ");
        }
        UIPopupList popup = _t.GetComponent<UIPopupList>();
        if (popup != null)
        {
            sb.Append("value=" + popup.value + " ");
            if (_full)
            {
                sb.Append("items=[" + string.Join(", ", popup.items) + "] ");
            }
        }
        UICheckbox check = _t.GetComponent<UICheckbox>();
        if (check != null)
        {
            sb.Append(check.isChecked ? "checked " : "unchecked ");
        }
        UIInput input = _t.GetComponent<UIInput>();
        if (input != null)
        {
            sb.Append("input=\"" + input.value + "\" ");
        }
        UISprite sprite = _t.GetComponent<UISprite>();
        // In brief form a sprite is listed only if it has a name, a fill other than 1, a colour
        // other than white or is disabled.
        if (sprite != null && (sprite.spriteName != null || sprite.fillAmount != 1f || sprite.color != Color.white || !sprite.enabled || _full))
        {
            sb.Append("sprite=" + sprite.spriteName + " fill=" + sprite.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) + " color=" + sprite.color + (sprite.enabled ? " " : " off "));
        }
        // UILabel and UISprite are UIWidgets too, so the alpha and size parts also apply to them.
        UIWidget widget = _t.GetComponent<UIWidget>();
        if (widget != null && (widget.alpha != 1f || _full))
        {
            sb.Append("alpha=" + widget.alpha.ToString("0.##", CultureInfo.InvariantCulture) + " ");
        }
        if (widget != null && _full)
        {
            sb.Append("size=" + widget.width + "x" + widget.height + " ");
        }
        UIPanel panel = _t.GetComponent<UIPanel>();
        if (panel != null)
        {
            sb.Append("alpha=" + panel.alpha.ToString("0.##", CultureInfo.InvariantCulture) + " ");
        }
        UITexture texture = _t.GetComponent<UITexture>();
        if (texture != null && texture.mainTexture != null)
        {
            sb.Append("texture=" + texture.mainTexture.width + "x" + texture.mainTexture.height + " ");
        }
        BoxCollider collider = _t.GetComponent<BoxCollider>();
        if (collider != null && !collider.enabled)
        {
            sb.Append("collider off ");
        }
        if (_t.gameObject.layer != 0)
        {
            sb.Append("layer=" + _t.gameObject.layer + " ");
        }
        if (_full)
        {
            sb.Append("at " + _t.localPosition);
        }
        return sb.ToString().Trim();
    }
}
