// Stand-in for the NGUI widget kit: widgets, labels, sprites, panels, tweens, sliders, popup lists, checkboxes,
// buttons, grids, inputs and the UI camera's input state. Own code written from the scripts' calls; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    private int widgetWidth = 100;

    private int widgetHeight = 20;

    public float alpha = 1f;

    public Color color = Color.white;

    public virtual int width
    {
        get { return this.widgetWidth; }
        set { this.widgetWidth = value; }
    }

    public virtual int height
    {
        get { return this.widgetHeight; }
        set { this.widgetHeight = value; }
    }
}

public class UILabel : UIWidget
{
    // A label is as wide as its longest line and as high as its lines.
    public const int CharWidth = 8;

    public const int LineHeight = 16;

    public string text = string.Empty;

    public Font trueTypeFont;

    /// <summary>
    /// An NGUI label's width and height are widget dimensions that can be set. Here a set stores a
    /// value these getters never read, and the size follows the text alone: the lines "ab" and
    /// "cde" give 3 × 8 = 24 wide and 2 × 16 = 32 high.
    /// </summary>
    public override int width
    {
        get
        {
            int longest = 0;
            foreach (string line in (this.text ?? string.Empty).Split('\n'))
            {
                longest = Math.Max(longest, line.Length);
            }
            return longest * CharWidth;
        }
    }

    public override int height
    {
        get { return string.IsNullOrEmpty(this.text) ? 0 : this.text.Split('\n').Length * LineHeight; }
    }
}

public class UISprite : UIWidget
{
    public string spriteName;

    public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    public float pixelSizeAdjustment
    {
        get { return (float)this.manualHeight / Screen.height; }
    }
}

public class TweenAlpha : MonoBehaviour
{
    public float from;

    public float to = 1f;

    public float duration = 0.3f;

    private float startTime;

    private bool forward = true;

    public void ResetToBeginning()
    {
        this.startTime = Time.realtimeSinceStartup;
        this.Apply(this.forward ? this.from : this.to);
    }

    public void Play(bool _forward)
    {
        this.forward = _forward;
        this.startTime = Time.realtimeSinceStartup;
        this.enabled = true;
    }

    protected void Update()
    {
        float f = Mathf.Clamp01((Time.realtimeSinceStartup - this.startTime) / this.duration);
        this.Apply(this.forward ? this.from + (this.to - this.from) * f : this.to + (this.from - this.to) * f);
        if (f >= 1f)
        {
            this.enabled = false;
        }
    }

    /// <summary>
    /// Only a UIPanel on the same object is faded. NGUI's TweenAlpha also fades a widget, which
    /// this stub leaves unchanged.
    /// </summary>
    private void Apply(float _alpha)
    {
        UIPanel panel = this.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.alpha = _alpha;
        }
    }
}

public class UICamera : MonoBehaviour
{
    public enum MouseButton
    {
        LeftButton,
        RightButton,
        MiddleButton
    }

    // Input state, set by the host.
    public GameObject hoveredObject;

    public Vector2 mousePosition;

    public bool[] mouseButtons = new bool[3];

    public Vector2 GetMousePosition()
    {
        return this.mousePosition;
    }

    public bool GetMouseButton(MouseButton _button)
    {
        return this.mouseButtons[(int)_button];
    }
}

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback callback;

    public EventDelegate(Callback _callback)
    {
        this.callback = _callback;
    }

    public static void Add(List<EventDelegate> _list, Callback _callback)
    {
        _list.Add(new EventDelegate(_callback));
    }

    public static bool Remove(List<EventDelegate> _list, Callback _callback)
    {
        return _list.RemoveAll(d => d.callback == _callback) > 0;
    }

    public static void Execute(List<EventDelegate> _list)
    {
        foreach (EventDelegate d in _list.ToArray())
        {
            d.callback();
        }
    }
}

public class UIProgressBar : UIWidget
{
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    public Transform thumb;

    public int numberOfSteps;

    private float barValue;

    // Kept in 0-1 and, with more than one step, snapped to the steps; a change runs onChange.
    public float value
    {
        get
        {
            return this.barValue;
        }
        set
        {
            float v = Mathf.Clamp01(value);
            if (this.numberOfSteps > 1)
            {
                v = (float)Math.Round(v * (this.numberOfSteps - 1)) / (this.numberOfSteps - 1);
            }
            if (v == this.barValue)
            {
                return;
            }
            // Only the stored value and onChange are touched here. NGUI's bar also redraws its
            // foreground and moves its thumb, which this stub leaves as they are.
            this.barValue = v;
            UIProgressBar before = current;
            current = this;
            EventDelegate.Execute(this.onChange);
            current = before;
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIPopupList : UIWidget
{
    public List<string> items = new List<string>();

    public List<EventDelegate> onChange = new List<EventDelegate>();

    private string selection;

    public string value
    {
        get
        {
            return this.selection;
        }
        set
        {
            if (this.selection != value)
            {
                this.selection = value;
                EventDelegate.Execute(this.onChange);
            }
        }
    }
}

public class UICheckbox : UIWidget
{
    public delegate void OnStateChange(bool _state);

    public OnStateChange onStateChange;

    private bool state;

    public bool isChecked
    {
        get
        {
            return this.state;
        }
        set
        {
            if (this.state != value)
            {
                this.state = value;
                if (this.onStateChange != null)
                {
                    this.onStateChange(value);
                }
            }
        }
    }
}

public class UIButton : MonoBehaviour
{
    public Color hover = new Color(0.88f, 0.78f, 0.45f, 1f);
}

public class UIInput : UIWidget
{
    public string value = string.Empty;
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 36f;

    // Lays the active children out in a row, one cell apart.
    public void Reposition()
    {
        List<Transform> list = this.GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            list[i].localPosition = new Vector3(i * this.cellWidth, 0f, 0f);
        }
    }

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform child in this.transform)
        {
            if (child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }
        return list;
    }
}
