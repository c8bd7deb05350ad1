/*
 * Hosts the item assembly screen. It passes the item being assembled to the assemble window and
 * the part grid, and it closes two other windows on open. On close it clears the shared assembly
 * state and, at the end of the frame, reopens the window selector. OnOpen assigns ItemStack before
 * base.OnOpen runs.
 */
using System.Collections;
using System.Collections.Generic;
using A;
using UnityEngine;

public class XUiC_AssembleWindowGroup : XUiController
{
	private XUiC_AssembleWindow assembleWindow;

	private XUiC_ItemPartStackGrid partGrid;

	private XUiC_WindowNonPagingHeader header;

	private ItemStack itemStack;

	public new static string ID = VX.HH(0x3F726);

	public ItemStack ItemStack
	{
		get
		{
			return this.itemStack;
		}
		// Pushes the stack to the window and the grid and loads the grid with the item's Parts, so
		// the value is dereferenced here.
		set
		{
			this.itemStack = value;
			this.assembleWindow.ItemStack = value;
			this.partGrid.CurrentItem = value;
			this.partGrid.SetParts(this.itemStack.itemValue.Parts);
			this.partGrid.AssembleWindow = this.assembleWindow;
		}
	}

	public override void Init()
	{
		base.Init();
		this.assembleWindow = (XUiC_AssembleWindow)GetChildByType<XUiC_AssembleWindow>();
		this.partGrid = (XUiC_ItemPartStackGrid)GetChildByType<XUiC_ItemPartStackGrid>();
		this.header = (XUiC_WindowNonPagingHeader)GetChildByType<XUiC_WindowNonPagingHeader>();
	}

	public override bool OpenBackpackOnOpen()
	{
		return true;
	}

	public override void OnOpen()
	{
		this.ItemStack = xui.AssembleItem.CurrentItem;
		base.OnOpen();
		GUIWindowManager windowManager = xui.playerUI.windowManager;
		if (this.header != null)
		{
			this.header.SetHeader(VX.HH(0x409B4));
		}
		if (windowManager.IsWindowOpen(VX.HH(0x31251)))
		{
			windowManager.Close(VX.HH(0x31251));
		}
		if (windowManager.IsWindowOpen(VX.HH(0x409C5)))
		{
			windowManager.Close(VX.HH(0x409C5));
		}
		xui.AssembleItem.CurrentItemStackController.Selected = true;
	}

	public override void OnClose()
	{
		base.OnClose();
		XUiM_AssembleItem assembleItem = xui.AssembleItem;
		assembleItem.CurrentItem = null;
		assembleItem.CurrentItemStackController = null;
		// A coroutine on the GameManager defers reopening the selector until the end of the frame.
		GameManager.Instance.StartCoroutine(this.showCraftingLater());
	}

	protected IEnumerator showCraftingLater()
	{
		yield return new WaitForEndOfFrame();
		// By then the UI or player may be gone, so each link is checked before the selector is
		// opened with OverrideClose set.
		if (this.xui != null && this.xui.playerUI != null && this.xui.playerUI.entityPlayer != null)
		{
			XUiC_WindowSelector.OpenSelectorAndWindow(this.xui.playerUI.entityPlayer, VX.HH(0x3FD9C));
			XUiC_WindowSelector windowSelector = this.xui.GetChildByType<XUiC_WindowSelector>() as XUiC_WindowSelector;
			windowSelector.OverrideClose = true;
		}
	}
}
