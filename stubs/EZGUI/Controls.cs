// Stand-in for the EZ GUI controls library: sprites, texts, buttons, toggle buttons, scroll lists
// and list items, as MonoBehaviours. A button holds the object and method name it calls when
// tapped (set by the host, as the editor would); a tap reaches it only while the control is
// enabled, shown and active. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public interface IUIObject
{
    bool controlIsEnabled { get; set; }
}

public struct POINTER_INFO
{
    public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, DRAG, RELEASE_OFF }
    public INPUT_EVENT evt;
    public Vector3 devicePos;
}

/// <summary>A drawable element: shown or hidden, with a colour (whose alpha the fades change) and a size.</summary>
public class SpriteRoot : MonoBehaviour
{
    public Color color = Color.white;
    public float width = 1f;
    public float height = 1f;
    bool hidden;
    public bool IsHidden() { return hidden; }
    public virtual void Hide(bool tf) { hidden = tf; }
}

public class PackedSprite : SpriteRoot { }

public class SimpleSprite : SpriteRoot { }

public class SpriteText : MonoBehaviour
{
    public Color color = Color.white;
    string text = string.Empty;
    public string Text { get { return text; } set { text = value ?? string.Empty; } }
}

public class UIButton : SpriteRoot, IUIObject
{
    /// <summary>Object that receives the tap message, and the message name.</summary>
    public GameObject tapTarget;
    public string tapMethod = string.Empty;
    public object Data;
    bool enabledControl = true;
    public virtual bool controlIsEnabled { get { return enabledControl; } set { enabledControl = value; } }

    /// <summary>The player taps the control: true when the tap reached it.</summary>
    public virtual bool Tap()
    {
        if (!controlIsEnabled || IsHidden() || !gameObject.activeInHierarchy || !enabled) return false;
        OnTapped();
        if (tapTarget != null && tapMethod.Length > 0) tapTarget.SendMessage(tapMethod, SendMessageOptions.DontRequireReceiver);
        return true;
    }
    protected virtual void OnTapped() { }
}

/// <summary>A button with numbered states; a tap moves it to the next state.</summary>
public class UIStateToggleBtn : UIButton
{
    public int stateCount = 3;
    int state;
    public int StateNum { get { return state; } }
    public void SetState(int s) { state = s; }
    protected override void OnTapped() { state = (state + 1) % stateCount; }
}

public class UIListItem : UIButton
{
    public string Text = string.Empty;
}

public class UIListItemContainer : UIListItem
{
    public SpriteText GetTextElement(string elementName)
    {
        return GetComponentsInChildren<SpriteText>().FirstOrDefault(t => t.gameObject.name == elementName);
    }
}

/// <summary>
/// A paged list: a swipe (host) calls the input delegate with DRAG and, once the list has come to
/// rest on its new page, the scroll-stopped delegate. Items are instantiated from prefabs into it.
/// </summary>
public class UIScrollList : MonoBehaviour, IUIObject
{
    public delegate void ValueChangedDelegate(ref POINTER_INFO ptr);
    public delegate void ScrollStoppedDelegate(IUIObject obj);
    public bool controlIsEnabled { get; set; } = true;
    public bool touchScroll = true;
    public bool _AutoScrollEnable;
    public int pageCount = 1;
    public float scrollTime = 0.3f;
    public readonly List<UIListItem> items = new List<UIListItem>();
    int page;
    float scrollLeft;
    ValueChangedDelegate inputDelegate;
    ScrollStoppedDelegate stoppedDelegate;

    public int Page { get { return page; } }
    public bool IsScrolling() { return scrollLeft > 0; }
    public void SetInputDelegate(ValueChangedDelegate d) { inputDelegate = d; }
    public void SetScrollStopedDelegate(ScrollStoppedDelegate d) { stoppedDelegate = d; }

    public void ScrollToPage(int p)
    {
        if (p < 0 || p >= pageCount || p == page) { page = System.Math.Max(0, System.Math.Min(p, pageCount - 1)); return; }
        page = p;
        scrollLeft = scrollTime;
    }
    public void ScrollListTo(float pos) { }

    /// <summary>The player swipes the list to a page: true when the swipe was taken.</summary>
    public bool Swipe(int toPage)
    {
        if (!controlIsEnabled || !touchScroll || !gameObject.activeInHierarchy) return false;
        POINTER_INFO ptr = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.DRAG };
        if (inputDelegate != null) inputDelegate(ref ptr);
        page = System.Math.Max(0, System.Math.Min(toPage, pageCount - 1));
        scrollLeft = scrollTime;
        return true;
    }

    void Update()
    {
        if (scrollLeft <= 0) return;
        scrollLeft -= Time.deltaTime;
        if (scrollLeft > 0) return;
        scrollLeft = 0;
        if (stoppedDelegate != null) stoppedDelegate(this);
    }

    public IUIObject CreateItem(GameObject prefab) { return CreateItem(prefab, null); }
    public IUIObject CreateItem(GameObject prefab, string text)
    {
        GameObject go = (GameObject)Instantiate(prefab);
        go.transform.parent = transform;
        UIListItem item = go.GetComponent<UIListItem>();
        if (text != null) item.Text = text;
        items.Add(item);
        return item;
    }
    public void SetSelectedItem(int index) { }
}
