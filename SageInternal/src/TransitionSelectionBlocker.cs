/*
 * Toggles the colliders of every UISelectableItem below it, inactive ones included, instead of
 * animating. Showing enables them and hiding disables them at once, so items can't be selected
 * while hidden. Show and Hide report zero time and currentTween is null, so Transition never waits
 * on it.
 */
using UnityEngine;

public class TransitionSelectionBlocker : IMenuTween
{
    public override float Show(float a_delay)
    {
        SnapShow();

        return 0;
    }

    public override float Hide()
    {
        SnapHide();

        return 0;
    }

    public override void SnapShow()
    {
        UISelectableItem[] itemList = GetComponentsInChildren<UISelectableItem>(true);
        foreach (UISelectableItem item in itemList)
        {
            if (item.collider != null)
            {
                item.collider.enabled = true;
            }
        }
    }

    public override void SnapHide()
    {
        UISelectableItem[] itemList = GetComponentsInChildren<UISelectableItem>(true);
        foreach (UISelectableItem item in itemList)
        {
            if (item.collider != null)
            {
                item.collider.enabled = false;
            }
        }
    }

    public override GoTween currentTween
    {
        get
        {
            return null;
        }
    }
}
