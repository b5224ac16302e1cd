/*
 * Shows one of two guide objects chosen by the parameter's first argument: 1 shows the left-right
 * one, 2 the down-up one, other values hide both.
 */
using UnityEngine;
using GaldeLio;
using GmaTools;
using EvroNex;
public class GuideForm : Form  {

    public GameObject objLeftRight = null;
    public GameObject objDownUp = null;

    uint guideType = 0;

    public GuideForm() : base("GuideForm")
	{
	}

    public override void SetupArg(FormParamter p)
    {

        base.SetupArg(p);
        guideType = (uint)p.mArg0;

        NGUITools.SetActive(objLeftRight, guideType == 1);
        NGUITools.SetActive(objDownUp, guideType == 2);
    }
}
