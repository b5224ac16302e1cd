/*
 * Fades a splash texture in, holds it, fades it out, and then opens LoginForm and starts the
 * background music. Update runs a state machine over eSplashStatus, and mCurTime is the time spent
 * in the current phase, reset at each change. With the default fields this means 1 second in, 2
 * held and 1 out.
 */
using UnityEngine;
using GaldeLio;
using EvroNex;

public class SplashForm : EvroNex.Form
{
	public enum eSplashStatus{
		eSS_0_1 = 0,
		eSS_1_1 = 1,
		eSS_1_0 = 2,
		eSS_MAX = 3,
	};

	public UITexture mSplash;

	private float mCurTime = 0f;
	/// <summary>
	/// Start switches this to eSS_0_1 before the first Update runs.
	/// </summary>
	private eSplashStatus mSplashStatus = eSplashStatus.eSS_MAX;

	private float mSS_0_1_Time = 1;
	private float mSS_1_1_Time = 2;
	private float mSS_1_0_Time = 1;
	protected override void Awake()
	{
		mSplash.gameObject.SetActive(true);

		var color = mSplash.color;
		color.a = 0;
		mSplash.color = color;
	}

	protected override void Start () 
	{
		mSplashStatus = eSplashStatus.eSS_0_1;
	}
	
	protected override void Update () 
	{
		switch(mSplashStatus)
		{
			case eSplashStatus.eSS_0_1:
			{
				// Alpha is taken before time is added, so the first frame draws at 0; at 0.5 s
				// into the fade it is 0.5.
				float alpha = Mathf.Clamp(mCurTime / mSS_0_1_Time,0,1);
				var color = mSplash.color;
				color.a = alpha;
				mSplash.color = color;

				mCurTime += Time.deltaTime;
				if(mCurTime >= mSS_0_1_Time)
				{
					mCurTime = 0;
					mSplashStatus = eSplashStatus.eSS_1_1;
				}
			}
			break;
			case eSplashStatus.eSS_1_1:
			{
				mCurTime += Time.deltaTime;
				if(mCurTime >= mSS_1_1_Time)
				{
					mCurTime = 0;
					mSplashStatus = eSplashStatus.eSS_1_0;
				}
			}
			break;
			case eSplashStatus.eSS_1_0:
			{
				mCurTime += Time.deltaTime;

				// Time is added first here, so the last frame of the fade reaches alpha 0.
				float alpha = Mathf.Clamp(1- mCurTime / mSS_1_0_Time,0,1);
				var color = mSplash.color;
				color.a = alpha;
				mSplash.color = color;

				if(mCurTime >= mSS_1_0_Time)
				{
					mCurTime = 0;
					mSplashStatus = eSplashStatus.eSS_MAX;
				}
			}
			break;
			default:
			{
				FormMgr.Instance.pushForm("LoginForm");

				GameSoundMgr.Instance.PlayBgMusic("bgmGroundMusic");
			}
			break;
		}
	}
}
