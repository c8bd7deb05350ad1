/*
 * Shows a delayed tooltip box, made of a header and a content label, beside the mouse. Show fills
 * the labels, sizes and places the box, and schedules a fade-in that Update starts through ShowNow
 * once the delay passes. While the popup is active, Update re-places and resizes it every frame.
 * Update hides it through HideNow when nothing is hovered under the UI camera, or when a
 * GameManager was found and no modal window is open.
 */
using System;
using UnityEngine;

public class NGuiWdwInfoPopup : SingletonMonoBehaviour<NGuiWdwInfoPopup>
{
    /// <summary>
    /// Delay in real seconds between Show and the fade-in; a Show at realtime 10.0 starts fading at
    /// 10.6 if the popup was not hidden meanwhile.
    /// </summary>
    private const float TimeToDisplay = 0.6f;

    public UILabel uiHeader;

    public UILabel uiContent;

    public UISprite uiBackground;

    public UISprite uiDivider;

    public UIRoot uiRoot;

    private float cachedPixelRatio;

    private int cachedScreenHeight;

    /// <summary>
    /// When set, Show gives the content label the header's font instead of its own.
    /// </summary>
    public bool UseHeaderFontForContent;

    private bool isActive;

    private bool isWaitingToShow;

    private float timeToShow;

    private GameManager gameManager;

    private Font trueTypeFontHeader;

    private Font trueTypeFontContent;

    private GUIWindowManager wm;

    private LocalPlayerUI playerUI;

    public string Header
    {
        get
        {
            return (this.uiHeader != null) ? this.uiHeader.text : string.Empty;
        }
        set
        {
            if (this.uiHeader != null)
            {
                this.uiHeader.text = value;
                this.ResizeWindow();
                this.UpdatePosition();
            }
        }
    }

    public string Content
    {
        get
        {
            return (this.uiContent != null) ? this.uiContent.text : string.Empty;
        }
        set
        {
            if (this.uiContent != null)
            {
                this.uiContent.text = value;
                // Only one trailing newline is dropped, so "a\n\n" becomes "a\n".
                if (this.uiContent.text.EndsWith("\n"))
                {
                    this.uiContent.text = this.uiContent.text.Substring(0, this.uiContent.text.Length - 1);
                }
                this.ResizeWindow();
                this.UpdatePosition();
            }
        }
    }

    protected override void singletonAwake()
    {
        this.wm = base.GetComponentInParent<GUIWindowManager>();
        this.playerUI = base.GetComponentInParent<LocalPlayerUI>();
    }

    protected void Start()
    {
        base.GetComponent<UIPanel>().alpha = 0f;
        base.GetComponent<TweenAlpha>().enabled = false;
        // Show picks the content font from these cached fonts, so they must be read before the
        // first Show swaps uiContent's font.
        this.trueTypeFontHeader = this.uiHeader.trueTypeFont;
        this.trueTypeFontContent = this.uiContent.trueTypeFont;
    }

    protected void Update()
    {
        if (this.gameManager != null && this.wm != null)
        {
            if (!this.wm.IsModalWindowOpen())
            {
                this.HideNow();
            }
        }
        // Deactivating the object also stops Unity calling Update, so a hidden popup stays hidden
        // until Show reactivates it.
        if (this.playerUI.uiCamera.hoveredObject == null)
        {
            this.HideNow();
        }
        if (this.isWaitingToShow && Time.realtimeSinceStartup >= this.timeToShow)
        {
            this.ShowNow();
            this.isWaitingToShow = false;
        }
        if (this.isActive)
        {
            this.UpdatePosition();
            this.ResizeWindow();
        }
    }

    public void Show(string _header, string _content)
    {
        base.transform.gameObject.SetActive(true);
        this.gameManager = (UnityEngine.Object.FindObjectOfType(typeof(GameManager)) as GameManager);
        this.uiHeader.text = _header;
        this.uiContent.text = _content;
        this.uiContent.trueTypeFont = this.UseHeaderFontForContent ? this.trueTypeFontHeader : this.trueTypeFontContent;
        if (this.uiContent.text.EndsWith("\n"))
        {
            this.uiContent.text = this.uiContent.text.Substring(0, this.uiContent.text.Length - 1);
        }
        this.ResizeWindow();
        this.UpdatePosition();
        base.GetComponent<UIPanel>().alpha = 0f;
        this.isWaitingToShow = true;
        this.isActive = false;
        this.timeToShow = Time.realtimeSinceStartup + TimeToDisplay;
    }

    private void ShowNow()
    {
        this.isActive = true;
        TweenAlpha tween = base.GetComponent<TweenAlpha>();
        tween.enabled = true;
        tween.ResetToBeginning();
        tween.Play(true);
    }

    public void Hide()
    {
        this.uiHeader.text = string.Empty;
        this.uiContent.text = string.Empty;
        this.ResizeWindow();
        this.UpdatePosition();
        base.transform.gameObject.SetActive(false);
        this.isActive = false;
        this.isWaitingToShow = false;
    }

    public void HideNow()
    {
        this.uiHeader.text = string.Empty;
        this.uiContent.text = string.Empty;
        this.ResizeWindow();
        this.UpdatePosition();
        base.transform.gameObject.SetActive(false);
        this.isActive = false;
        this.isWaitingToShow = false;
    }

    protected void ResizeWindow()
    {
        // Default layout with a header puts the header at (136, -22) and the content at (8, -49);
        // the header x is re-centred at the end.
        this.uiHeader.transform.localPosition = new Vector3(136f, -22f, this.uiContent.transform.localPosition.z);
        this.uiContent.transform.localPosition = new Vector3(8f, -49f, this.uiContent.transform.localPosition.z);
        if (this.uiHeader.text == null || this.uiHeader.text.Length == 0 || this.uiHeader.text.Equals(string.Empty))
        {
            // Without a header the content moves up to (12, -8) to take the header's place.
            this.uiContent.transform.localPosition = new Vector3(12f, -8f, this.uiContent.transform.localPosition.z);
        }
        Vector3 localPosition = this.uiHeader.transform.localPosition;
        // Height is content height plus its downward offset plus 10: content 100 high at y -49
        // gives 100 + 49 + 10 = 159.
        int height = this.uiContent.height + (int)this.uiContent.transform.localPosition.y * -1 + 10;
        // Width follows the wider label: a 150-wide header over 120-wide content gives 182, while
        // 200-wide content at x 8 gives 200 + 16 + 4 = 220.
        int width = (this.uiContent.width <= this.uiHeader.width) ? (this.uiHeader.width + 32) : (this.uiContent.width + (int)this.uiContent.transform.localPosition.x * 2 + 4);
        if (this.uiHeader.text == null || this.uiHeader.text.Length == 0 || this.uiHeader.text.Equals(string.Empty))
        {
            // With no header the content sits at (12, -8), so height stays content height + 18,
            // and wider content of 200 gives 200 + 24 + 4 - 6 = 222.
            height += (int)this.uiContent.transform.localPosition.y + 8;
            width -= 6;
        }
        else if (this.uiContent.text == null || this.uiContent.text.Length == 0 || this.uiContent.text.Equals(string.Empty))
        {
            // Header only: the box hugs the header and the header moves to y -19.
            height = this.uiHeader.height + 10;
            width = this.uiHeader.width + 16;
            localPosition.y = -19f;
        }
        this.uiBackground.width = width;
        this.uiBackground.height = height;
        // The divider appears only when both labels have text, and spans the box minus its own x
        // inset on each side.
        this.uiDivider.gameObject.SetActive(this.uiHeader.text.Length > 0 && this.uiContent.text.Length > 0);
        this.uiDivider.width = width - (int)this.uiDivider.transform.localPosition.x * 2;
        localPosition.x = width * 0.5f;
        this.uiHeader.transform.localPosition = localPosition;
    }

    protected void UpdatePosition()
    {
        if (!base.transform.gameObject.activeSelf)
        {
            base.transform.localPosition = new Vector3(0f, -9000f, 0f);
        }
        else
        {
            Vector2 mousePosition = this.playerUI.uiCamera.GetMousePosition();
            // Mouse pixels become coordinates centred on the screen, offset 32 right and 32 down,
            // then scaled by the pixel ratio; the halved screen sizes use integer division.
            base.transform.localPosition = new Vector3((mousePosition.x - Screen.width / 2 + 32f) * this.GetPixelRatioFactor(), (mousePosition.y - Screen.height / 2 - 32f) * this.GetPixelRatioFactor(), -50f);
            float right = this.uiBackground.width + base.transform.localPosition.x;
            float bottom = base.transform.localPosition.y - this.uiBackground.height;
            // On a 1920-wide screen at ratio 1, mouse x 1800 gives x 872; a 200-wide box would end
            // at 1072, past 960, so it flips left by its width times the y scale.
            if (right > Screen.width / 2)
            {
                base.transform.localPosition = new Vector3(base.transform.localPosition.x - this.uiBackground.width * base.transform.localScale.y, base.transform.localPosition.y, base.transform.localPosition.z);
            }
            // Likewise, a box whose bottom falls below the lower edge is moved up by its height
            // times the y scale.
            if (bottom < -(Screen.height / 2))
            {
                base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y + this.uiBackground.height * base.transform.localScale.y, base.transform.localPosition.z);
            }
        }
    }

    public float GetPixelRatioFactor()
    {
        // UIRoot's pixelSizeAdjustment is re-read only on first use or after the screen height
        // changes.
        if (this.cachedPixelRatio == 0f || Screen.height != this.cachedScreenHeight)
        {
            this.cachedPixelRatio = this.uiRoot.pixelSizeAdjustment;
            this.cachedScreenHeight = Screen.height;
        }
        return this.cachedPixelRatio;
    }
}
