namespace EvroNex
{
using UnityEngine;

/// <summary>
/// A node that redraws itself from its data in OnReset. Dirty(true) redraws at once; Dirty(false)
/// leaves the redraw to the next Update (subclasses that override Update call base.Update for it).
/// </summary>
public class DirtyNode : MonoBehaviour
{
    private bool mDirty;

    public void Dirty(bool immediately)
    {
        mDirty = true;
        if (immediately)
        {
            Redraw();
        }
    }

    protected virtual void OnReset()
    {
    }

    protected virtual void Update()
    {
        if (mDirty)
        {
            Redraw();
        }
    }

    private void Redraw()
    {
        mDirty = false;
        OnReset();
    }
}

}
