/*
 * Base for phone apps: OnFocus does nothing, and Back returns false to report that it did not
 * handle the action.
 */
using UnityEngine;

public abstract class AbstractApp : MonoBehaviour
{
    public virtual void OnFocus()
    {
    }

    public virtual bool Back()
    {
        return false;
    }
}
