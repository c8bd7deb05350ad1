/*
 * Controls a window that shows one item stack: a rendered preview plus bound fields for icon,
 * name, quality colour, durability and quality. Setting ItemStack looks up the item class,
 * rebuilds the preview through a RenderTextureSystem and refreshes the bindings; UpdatePreview
 * sets isDirty, and the Update override in the other part of this class then puts the render
 * texture on the preview. The render system is built by Create on the first preview while ParentGO
 * is null and retargeted by SetTarget afterwards; OnClose hands it to Cleanup. Init finds the
 * preview and close button children that these steps use.
 */
using System;
using System.Collections.Generic;
using A;
using UnityEngine;

public partial class XUiC_AssembleWindow : XUiController
{
	public bool IsPreviewDirty
	{
		get
		{
			return this.isPreviewDirty;
		}
		set
		{
			this.isPreviewDirty = value;
			// Also sets isDirty, so on the next Update the preview is rebuilt and its texture
			// copied, after which both flags are cleared.
			this.isDirty = true;
		}
	}

	public ItemStack ItemStack
	{
		get
		{
			return this.itemStack;
		}
		set
		{
			// Keeps the given stack itself, not a clone; a null value throws in UpdatePreview.
			this.itemStack = value;
			this.UpdatePreview();
			this.RefreshBindings(false);
		}
	}

	private void UpdatePreview()
	{
		// An empty stack gives null without a lookup; a non-empty stack whose type has no
		// registered class also gives null.
		this.itemClass = (this.itemStack.IsEmpty() ? null : ItemClass.GetForId(this.itemStack.itemValue.type));
		// A non-empty stack with no class skips the preview entirely, so the previous model and
		// previewItemType stay, though isDirty is still set.
		if (this.itemClass != null || this.itemStack.IsEmpty())
		{
			if (!this.itemStack.IsEmpty())
			{
				if (this.itemClass.MeshFile != null)
				{
					GameObject itemModel = this.CreateItemModel();
					if (this.renderTextureSystem.ParentGO == null)
					{
						// Target 5 units ahead of the camera, light at 3; the texture is sized to
						// the preview widget.
						this.renderTextureSystem.Create(VX.HH(0x408C0), itemModel, new Vector3(0f, 0f, 5f), new Vector3(0f, 0f, 3f), this.itemPreview.Size, false, 1f);
					}
					else
					{
						this.renderTextureSystem.SetTarget(itemModel, new Vector3(0f, 0f, 5f), true, 1f);
					}
					this.previewItemType = this.itemStack.itemValue.type;
					// The model is destroyed right after being handed over, and Unity's Destroy
					// acts only at the end of the frame.
					UnityEngine.Object.Destroy(itemModel);
				}
			}
			else
			{
				if (this.renderTextureSystem.ParentGO == null)
				{
					this.renderTextureSystem.Create(VX.HH(0x408C0), new GameObject(), new Vector3(0f, 0f, 5f), new Vector3(0f, 0f, 3f), this.itemPreview.Size, false, 1f);
				}
				else
				{
					this.renderTextureSystem.SetTarget(new GameObject(), new Vector3(0f, 0f, 5f), true, 1f);
				}
				// -1 marks that no item is previewed.
				this.previewItemType = -1;
			}
		}
		// Set on every path, so the next Update copies the render texture to the preview.
		this.isDirty = true;
	}

	public override void Init()
	{
		base.Init();
		XUiController previewController = GetChildById(VX.HH(0x408D7));
		if (previewController != null)
		{
			// Only when the child exists; otherwise itemPreview stays null.
			this.itemPreview = (XUiV_Texture)previewController.ViewComponent;
		}
		this.closeButton = GetChildById(VX.HH(0x408EE));
		this.closeButton.OnPress += this.OnClosePressed;
	}

	private void OnClosePressed(XUiController _sender, EventArgs _e)
	{
		// Closes every open window of this player's UI, not just this one.
		xui.playerUI.windowManager.CloseAllOpenWindows(null);
	}

	public override bool GetBindingValue(ref string value, BindingItem binding)
	{
		bool hasItem = !this.itemStack.IsEmpty();
		string fieldName = binding.FieldName;
		if (fieldName != null)
		{
			int fieldIndex;
			// Built once and shared by all instances, mapping the six binding field names to cases
			// 0 to 5.
			if (bindingFieldIndices == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(VX.HH(0x40905), 0);
				dictionary.Add(VX.HH(0x40916), 1);
				dictionary.Add(VX.HH(0x40927), 2);
				dictionary.Add(VX.HH(0x40948), 3);
				dictionary.Add(VX.HH(0x40967), 4);
				dictionary.Add(VX.HH(0x4097E), 5);
				bindingFieldIndices = dictionary;
			}
			if (bindingFieldIndices.TryGetValue(fieldName, out fieldIndex))
			{
				switch (fieldIndex)
				{
				case 0:
					value = string.Empty;
					if (hasItem)
					{
						// The custom icon wins when set; with no item the icon is empty.
						if (this.itemClass != null && this.itemClass.CustomIcon != null)
						{
							value = this.itemClass.CustomIcon.Value;
						}
						else
						{
							value = this.itemClass.GetIconName();
						}
					}
					return true;
				case 1:
					value = (hasItem ? this.itemClass.localizedName : string.Empty);
					return true;
				case 2:
					value = VX.HH(0x404F5);
					if (hasItem)
					{
						Color32 qualityColor = QualityInfo.GetQualityColor(this.itemStack.itemValue.Quality);
						// The Color32 channels of the quality tier fill the format: quality 250
						// gives 199, 199, 44, 255.
						value = string.Format(VX.HH(0x38D78), qualityColor.r, qualityColor.g, qualityColor.b, qualityColor.a);
					}
					return true;
				case 3:
					// Remaining uses over maximum uses: 100 maximum and 25 used gives 75 / 100 =
					// 0.75.
					value = (hasItem ? ((this.itemStack.itemValue.MaxUseTimes - this.itemStack.itemValue.UseTimes) / (float)this.itemStack.itemValue.MaxUseTimes).ToCultureInvariantString() : VX.HH(0x5C27));
					return true;
				case 4:
					value = (hasItem ? this.itemStack.itemValue.Quality.ToString() : VX.HH(0x175E8));
					return true;
				case 5:
					value = Localization.Get(VX.HH(0x4099F), string.Empty);
					return true;
				}
			}
		}
		// False tells the caller this controller did not supply the field, as for unknown or null
		// names.
		return false;
	}

	public override void OnOpen()
	{
		base.OnOpen();
		// Rebuilds the preview for the current stack on each open.
		this.UpdatePreview();
	}

	public override void OnClose()
	{
		this.renderTextureSystem.Cleanup();
		base.OnClose();
	}

	private ItemClass itemClass;

	private ItemStack itemStack = ItemStack.Empty.Clone();

	private XUiController closeButton;

	private XUiV_Texture itemPreview;

	private RenderTextureSystem renderTextureSystem = new RenderTextureSystem();

	private int previewItemType = -1;

	private bool isDirty;

	private GameObject itemObject;

	private bool isPreviewDirty;

	private static Dictionary<string, int> bindingFieldIndices;
}
