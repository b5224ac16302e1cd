/*
 * Forwards game events, mission progress and purchases to the Android side. Each override fetches
 * UnityPlayer's static currentActivity through JNI and calls a Java method of the same name on it,
 * passing the arguments unchanged. The using blocks dispose the JNI wrappers after every call. The
 * current activity must define matching methods, or the call fails.
 */
using UnityEngine;
using BririRix;

public class UnityPlugin_Android : UnityPlugin
{
	public override void DoEvent (string eventname, string paramChapter, string paramMission)
	{
		// The activity is looked up afresh on every call rather than cached.
		using (AndroidJavaClass cls = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject> ("currentActivity")) {
				obj.Call ("DoEvent", eventname, paramChapter, paramMission);
			}
		}
	}

	public override void DoStartMission (string missionID)
	{
		using (AndroidJavaClass cls = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject> ("currentActivity")) {
				obj.Call ("DoStartMission", missionID);
			}
		}
	}

	public override void DoFinishMission (string missionID)
	{
		using (AndroidJavaClass cls = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject> ("currentActivity")) {
				obj.Call ("DoFinishMission", missionID);
			}

		}

	}

	public override void DoMissionFail (string missionID)
	{
		using (AndroidJavaClass cls = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject> ("currentActivity")) {
				obj.Call ("DoMissionFail", missionID);
			}
			
		}


	}

	public override void DoBuy (string productId, int productCount, double payPrice)
	{

		using (AndroidJavaClass cls = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject> ("currentActivity")) {

				// The Java signature is inferred from the argument types, so the activity's DoBuy
				// must take a String, an int and a double.
				obj.Call ("DoBuy", productId, productCount, payPrice);
			}
		}
	}
}
