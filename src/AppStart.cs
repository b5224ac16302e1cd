using UnityEngine;
using BririRix;

/// <summary>
/// The start object: builds the managers, pushes the splash and pumps the event queue each frame.
/// </summary>
public class AppStart : MonoBehaviour
{
    public static AppStart Instance;

    public UnityPlugin m_UnityPlugin;

    void Awake()
    {
        Instance = this;
        m_UnityPlugin = new UnityPlugin_Android();
        // FormMgr looks the UI root up in its Awake, so it must exist first.
        new GameObject("GameUIRoot");
        gameObject.AddComponent<UnityThread>();
        gameObject.AddComponent<GaldeLio.FormMgr>();
        gameObject.AddComponent<GameSoundMgr>();
        gameObject.AddComponent<GameAdsMgr>();
        gameObject.AddComponent<SDKFuc>();
        gameObject.AddComponent<UmengMgr>();
        Object.Instantiate(Resources.Load("Prefab/AdManager"));
    }

    void Start()
    {
        GaldeLio.FormMgr.Instance.pushForm("SplashForm");
    }

    void Update()
    {
        MeltaVo.MPEventManager.Instance.Update();
    }
}
