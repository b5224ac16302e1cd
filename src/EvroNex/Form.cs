/*
 * Provides a base UI panel component built on DirtyNode, plus a loose argument bag used when
 * opening forms. Show drives visibility: showing calls OnShow, activates the GameObject, then
 * calls OnShowAfter, while hiding calls onClose, which either deactivates at once or sets a flag.
 * Update watches that flag and the opening flag, moving the UIPanel alpha toward 0 or 1 each frame
 * and deactivating the object when a fade-out ends. While enabled, the form registers
 * OnMPEventHandler with the MPEventManager singleton, so subclasses react to messages by
 * overriding it.
 */
namespace EvroNex
{
using UnityEngine;

/// <summary> 切换预设框入场参数 </summary>
public class FormParamter
{
    /// <summary>
    /// Positional arguments. Each constructor fills only as many slots as it takes, so the higher
    /// slots stay null and readers must check them before casting.
    /// </summary>
    public object mArg0;
    public object mArg1;
    public object mArg2;
    public object mArg3;
    public object mArg4;

    /// <summary>
    /// Name and parameters for a nested form. Only the two constructors that take a string and a
    /// FormParamter set them, and nothing in this type acts on them.
    /// </summary>
    public string mSubFormName;
    public FormParamter mSubFormParamter;
    public FormParamter(object arg0)
    {
        mArg0 = arg0;
    }

    public FormParamter(object arg0, object arg1)
    {
        mArg0 = arg0;
        mArg1 = arg1;
    }
    public FormParamter(object arg0, object arg1, object arg2)
    {
        mArg0 = arg0;
        mArg1 = arg1;
        mArg2 = arg2;
    }
    public FormParamter(object arg0, object arg1, object arg2, object arg3)
    {
        mArg0 = arg0;
        mArg1 = arg1;
        mArg2 = arg2;
        mArg3 = arg3;
    }
    public FormParamter(object arg0, object arg1, object arg2, object arg3, object arg4)
    {
        mArg0 = arg0;
        mArg1 = arg1;
        mArg2 = arg2;
        mArg3 = arg3;
        mArg4 = arg4;
    }
    /// <summary>
    /// A string is more specific than object, so a call whose second argument is a string and whose
    /// third is a FormParamter resolves here rather than to the three-object constructor.
    /// </summary>
    public FormParamter(object arg0, string name, FormParamter p)
    {
        mArg0 = arg0;
        mSubFormParamter = p;
        mSubFormName = name;
    }
    public FormParamter(object arg0, object arg1, string name, FormParamter p)
    {
        mArg0 = arg0;
        mArg1 = arg1;
        mSubFormParamter = p;
        mSubFormName = name;
    }
}

/// <summary>
/// 界面Form基类。在使用Form的时候，继承Form即可。通过继承Form可以重载相关接口，用于实现定制化的响应机制。
/// </summary>
public class Form : DirtyNode
{
    /// <summary>
    /// OnShow and onClose read these. eFOT_FADE_IN starts the panel at alpha 0, and eFCT_FADE_OUT
    /// defers deactivation until Update has faded the panel out. Any other value shows or hides
    /// instantly.
    /// </summary>
    public eFormOpenType mFormOpenType = eFormOpenType.eFOT_NORMAL;
    public eFormCloseType mFormCloseType = eFormCloseType.eFCT_NORMAL;

    private bool mIsPopForm;
    /// <summary>
    /// Fade flags polled by Update. Each flag is cleared once the alpha reaches its limit.
    /// </summary>
    private bool mOpening;
    private bool mClosing;

    public Form()
    {
    }

    /// <summary>
    /// The name is the form's own (GuideForm, LoginForm); FormMgr names the object itself.
    /// </summary>
    public Form(string formName)
    {
    }

    /// <summary>
    /// Alpha change per second. At 3, a full fade takes about a third of a second.
    /// </summary>
    private float FadeStep = 3f;

    public bool isPopForm
    {
        get
        {
            return mIsPopForm;
        }
        set
        {
            mIsPopForm = value;
        }
    }

    protected virtual void Awake()
    {
        Debuger.Log("#=====Awake====");
    }

    protected virtual void OnEnable()
    {
        Debuger.Log("#=====OnEnable====");
        // Registration repeats on every enable. OnDisable and OnDestroy detach the handler through
        // onMPEvent.
        MeltaVo.MPEventManager.Instance.AddEventHandlerOfObj(this, OnMPEventHandler);
    }

    protected virtual void Start()
    {
        Debuger.Log("#=====Start====");
    }

    protected virtual void FixedUpdate()
    {
    }

    //以下为碰撞相关的响应接口，可以重载
    protected virtual void OnTriggerEnter(Collider other)
    {
    }

    protected virtual void OnTriggerExit(Collider other)
    {
    }

    protected virtual void OnTriggerStay(Collider other)
    {
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
    }

    protected virtual void OnCollisionExit(Collision collision)
    {
        Debuger.Log("#=====OnCollisionExit====");
    }

    protected virtual void OnCollisionStay(Collision collision)
    {
    }

    //以下为鼠标按键响应接口，可以重载
    protected virtual void OnMouseDown(Vector3 mousePosition)
    {
    }

    protected virtual void OnMouseDrag(Vector3 mousePosition)
    {
    }

    protected virtual void OnMouseEnter(Vector3 mousePosition)
    {
    }

    protected virtual void OnMouseExit(Vector3 mousePosition)
    {
    }

    protected virtual void OnMouseOver(Vector3 mousePosition)
    {
    }

    protected virtual void OnMouseUp(Vector3 mousePosition)
    {
    }


    /// <summary>
    /// A fade-out can progress here because the GameObject stays active until its alpha reaches
    /// zero. Unity stops calling Update once the object is deactivated.
    /// </summary>
    protected override void Update()
    {
        //渐入渐出处理
        if(mOpening)
        {
            UIPanel panel = gameObject.transform.GetComponent<UIPanel>();
            if(panel != null)
            {
                // Example: starting from alpha 0 with deltaTime 0.02, each frame adds 0.06. After
                // 17 frames the alpha reaches 1.02, which is clamped to 1.
                panel.alpha += Time.deltaTime * this.FadeStep;
                if(panel.alpha >= 1)
                {
                    panel.alpha = 1;
                    mOpening = false;
                }
            }
        }

        if(mClosing)
        {
            UIPanel panel = gameObject.transform.GetComponent<UIPanel>();
            if(panel != null)
            {
                panel.alpha -= Time.deltaTime * this.FadeStep;
                if(panel.alpha <= 0)
                {
                    panel.alpha = 0;
                    mClosing = false;
                    // Deactivating here is what makes IsShow return false. Until this frame, a
                    // Show(true) call returns early and the fade-out carries on.
                    this.gameObject.SetActive(false);   //正式关闭面板
                }
            }
        }
    }

    protected virtual void LateUpdate()
    {
    }

    protected virtual void OnWillRenderObject()
    {
        // Called for each camera if the object is visible.
    }

    void OnPreCull() { // Called before the camera culls the scene.

    }

    protected virtual void OnBecameVisible()
    {
        //Called when the renderer became visible by any camera.
    }

    protected virtual void OnBecameInvisible()
    {
        // Called when the renderer is no longer visible by any camera.
    }

    protected virtual void OnPreRender()
    {
        // Called before the camera starts rendering the scene.

    }

    protected virtual void OnRenderObject()
    {
        // Called after camera has finished rendering the scene.
    }

    protected virtual void OnPostRender()
    {
        // Called after a camera finishes rendering the scene.
    }

    protected virtual void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // OnRenderImage is called after all rendering is complete to render image.
    }

    protected virtual void OnGUI()
    {
        // OnGUI is called for rendering and handling GUI events.
    }

    protected virtual void OnApplicationPause(bool bPause)
    {
        // Sent to all game objects when the player pauses
    }


    protected virtual void OnDisable()
    {
        MeltaVo.MPEventManager.Instance.onMPEvent -= OnMPEventHandler;
    }

    protected virtual void OnDestroy()
    {
        MeltaVo.MPEventManager.Instance.onMPEvent -= OnMPEventHandler;
    }

    protected virtual void OnApplicationQuit()
    {
        // Sent to all game objects before the application quits.
    }


    //------------------------------UI Form成员函数和扩展接口-----------------------------------------
    //显示或隐藏当前窗体，并触发该窗体对应的显示或者隐藏接口
    public virtual void Show(bool ishsow)
    {
        // The check compares against activeInHierarchy, so requesting the current state does
        // nothing. A form that is still fading out counts as shown.
        if(ishsow == IsShow())
        {
            return;
        }

        if(ishsow)
        {
            OnShow();
            // OnShow runs before activation, so with fade-in the alpha is already 0 when the panel
            // first draws.
            gameObject.SetActive(ishsow);
            OnShowAfter();
        }
        else
        {
            // Hiding does not deactivate the object directly; onClose chooses between an instant
            // close and a faded one.
            onClose();
        }
    }

    //是否显示
    public virtual bool IsShow()
    {
        // activeInHierarchy is also false when a parent is inactive. A form under a hidden parent
        // therefore reports hidden, and Show(true) will run OnShow and SetActive again.
        return gameObject.activeInHierarchy;
    }

    //显示的时候兼容处理：增加渐入效果
    protected virtual void OnShow()
    {
        Dirty(true);
        // The flag is set even without fade-in. In that case the alpha is already 1, so the next
        // Update clamps it and clears the flag at once.
        mOpening = true;
        UIPanel panel = gameObject.transform.GetComponent<UIPanel>();

        if(panel != null)
        {
            if(mFormOpenType == eFormOpenType.eFOT_FADE_IN)
            {
                panel.alpha = 0;
            }
            else
            {
                panel.alpha = 1;
            }
        }
    }

    protected virtual void OnShowAfter()
    {
    }

    //关闭的时候兼容处理：增加渐出效果
    protected virtual void onClose()
    {
        // With fade-out, the object stays active and Update lowers the alpha by FadeStep per
        // second before deactivating it.
        if(mFormCloseType == eFormCloseType.eFCT_FADE_OUT)
        {
            mClosing = true;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    //Form界面的传参，保留
    public virtual void SetupArg(FormParamter p)
    {
    }

    /// <summary>
    /// Returns the same value as the isPopForm property. Nothing in this class sets it, so it stays
    /// false unless a caller assigns it.
    /// </summary>
    public bool IsPopForm()
    {
        return isPopForm;
    }

    //消息的接收响应接口，供Form重载用于做不同的响应处理。
    protected virtual void OnMPEventHandler(MeltaVo.MPEventArgs args)
    {
    }
}


}
