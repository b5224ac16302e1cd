/*
 * Shows a short message with a fading background, then closes itself. SetupArg sets the text and
 * restarts the sequence. Update runs a three-phase state machine: fade the background alpha in
 * over 0.5 s, hold for 1 s, then fade out over 0.5 s. After that the status becomes eSS_MAX, and
 * the default branch pops the form. Only the background sprite's alpha is animated.
 */
using UnityEngine;
using GaldeLio;
using EvroNex;


public class PopMsgForm : Form
{
    /// <summary>
    /// eSS_MAX falls into Update's default branch, which pops the form, so any status other than
    /// the three phases ends the message.
    /// </summary>
    private SplashForm.eSplashStatus mSplashStatus = SplashForm.eSplashStatus.eSS_MAX;
    float mCurTime = 0;
    float mSS_0_1_Time = 0.5f;
    float mSS_1_1_Time = 1f;
    float mSS_1_0_Time = 0.5f;
    public UILabel mText;
    public UISprite mBG;

    protected override void Start()
    {
        mSplashStatus = SplashForm.eSplashStatus.eSS_0_1;
        Color lColorSpr = mBG.color;
        lColorSpr.a = 0;
        mBG.color = lColorSpr;
    }

    public override void SetupArg(FormParamter p)
    {
        base.SetupArg(p);
        mText.text =(string) p.mArg0 ;

        mSplashStatus = SplashForm.eSplashStatus.eSS_0_1;
    }


    protected override void Update()
    {
        switch (mSplashStatus)
        {
            case SplashForm.eSplashStatus.eSS_0_1:
                {
                    // Alpha is the elapsed share of the fade: at 0.25 of 0.5 seconds it is 0.5.
                    float dVal = Mathf.Clamp(mCurTime / mSS_0_1_Time, 0, 1);
                    Color lColorSpr = mBG.color;
                    lColorSpr.a = dVal;
                    mBG.color = lColorSpr;

                    mCurTime += Time.deltaTime;
                    if (mCurTime >= mSS_0_1_Time)
                    {
                        mCurTime = 0;
                        mSplashStatus = SplashForm.eSplashStatus.eSS_1_1;
                    }

                    break;
                }
            case SplashForm.eSplashStatus.eSS_1_1:
                {
                    mCurTime += Time.deltaTime;
                    if (mCurTime >= mSS_1_1_Time)
                    {
                        mCurTime = 0;
                        mSplashStatus = SplashForm.eSplashStatus.eSS_1_0;
                    }
                    break;
                }
            case SplashForm.eSplashStatus.eSS_1_0:
                {
                    mCurTime += Time.deltaTime;

                    // Time advances before alpha is computed here, so the last frame of the
                    // fade-out writes alpha 0.
                    float dVal = Mathf.Clamp(1 - mCurTime / mSS_1_0_Time, 0, 1);
                    Color lColorSpr = mBG.color;
                    lColorSpr.a = dVal;
                    mBG.color = lColorSpr;
                    if (mCurTime >= mSS_1_0_Time)
                    {
                        mCurTime = 0;
                        mSplashStatus = SplashForm.eSplashStatus.eSS_MAX;
                    }
                    break;
                }
            default:
                {
                    FormMgr.Instance.PopForm();
                    break;
                }
        }
    }

}
