// Stand-in for the AppsFlyer Unity plugin: the component that receives attribution results. None arrive here.
public class AppsFlyerTrackerCallbacks : UnityEngine.MonoBehaviour
{
}
