// Stand-in for NGUI's widgets: UIRect, UIWidget, UISprite, UILabel, UITexture, UIPanel, UIAtlas,
// UIDrawCall, UIScrollView, UIButton, EventDelegate and NGUITools. Nothing is drawn: the widgets
// keep the state the renderer would draw from.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    [SerializeField] Color mColor = Color.white;
    [SerializeField] int mWidth = 100;
    [SerializeField] int mHeight = 100;

    // Set by the renderer once the widget is batched; none runs here, so it stays null unless set.
    [NonSerialized] public UIDrawCall drawCall;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }
}

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName = string.Empty;
    [SerializeField] UIAtlas mAtlas;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = string.Empty;

    public string text
    {
        get { return mText; }
        set { mText = value; }
    }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}

// A skin's sprite atlas; the placeholder atlases hold no sprites.
public class UIAtlas : MonoBehaviour
{
}

public class UIDrawCall : MonoBehaviour
{
    public int renderQueue;
}

public class UIScrollView : MonoBehaviour
{
}

// Runs its onClick list on the OnClick message while enabled.
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled)
            EventDelegate.Execute(onClick);
    }
}

// A method of a component, called by name.
[Serializable]
public class EventDelegate
{
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public MonoBehaviour target { get; private set; }
    public string methodName { get; private set; }

    public void Execute()
    {
        if (target == null)
            return;
        MethodInfo method = Engine.FindMethod(target.GetType(), methodName, 0);
        if (method == null)
            throw new MissingMethodException(target.GetType().Name, methodName);
        Engine.Invoke(method, target, null);
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        foreach (EventDelegate del in new List<EventDelegate>(list))
            del.Execute();
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
            go.SetActive(state);
    }

    // A copy of the prefab under parent, named as the prefab.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        go.name = prefab.name;
        if (parent != null)
            go.transform.parent = parent.transform;
        return go;
    }
}
