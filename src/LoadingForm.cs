/*
 * Animates a loading label through four dot states on a four-second cycle while the form is open.
 * After thirty seconds the form removes itself through the form manager.
 */
using UnityEngine;
using GaldeLio;
using GmaTools;
using EvroNex;

public class LoadingForm : Form
{
    private float time = 0f;

    int frame = -1;

    public UILabel mLoading = null;

    //////////////构造
    public LoadingForm() : base()
    {

    }

    //////////////被动方法
    protected override void Awake()
    {
        
    }

    protected override void Start()
    {
    }

    protected override void Update()
    {
        time += Time.deltaTime;

        // The remainder of time modulo 4 picks the state; for example, time 6.5 gives 2.5, which
        // shows two dots. The frame field makes sure the label text is only written when the state
        // changes.
        if (time % 4f > 3f)
        {
            if (frame != 3)
            {
                mLoading.text = "loading...";
                frame = 3;
            }
        }
        else if (time % 4f > 2f)
        {
            if (frame != 2)
            {
                mLoading.text = "loading..";
                frame = 2;
            }
        }
        else if (time % 4f > 1f)
        {
            if (frame != 1)
            {
                mLoading.text = "loading.";
                frame = 1;
            }
        }
        else
        {
            if (frame != 0)
            {

                mLoading.text = "loading";
                frame = 0;
            }

        }

        // This resets the timer so the thirty-second count starts over.
        if (time > 30f)
        {
            GaldeLio.FormMgr.Instance.PopForm("LoadingForm");
            time = 0f;
        }

    }
}
