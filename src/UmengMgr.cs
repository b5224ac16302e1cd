/*
 * Starts Umeng analytics with a fixed channel id when Start runs, and turns off the SDK's logging.
 */
#pragma warning disable 618
#pragma warning disable 108
using UnityEngine;
using Umeng;



/// <summary>
/// 友盟统计类
/// </summary>
public class UmengMgr : MonoBehaviour {
	
	static string appkey;

	void Start () {
		appkey = "YOUR_UMENG_APPKEY";
		Analytics.StartWithAppKeyAndChannelId (appkey, "craftManAndroid");

		Analytics.SetLogEnabled (false);//发布要关掉！！
	}

}
