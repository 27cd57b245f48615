/*
 * Base for activity panels whose Start calls Display with no argument, so Data must be set through
 * SetData beforehand; Display and OnDestroy are empty hooks.
 */
using UnityEngine;


public class NormalActivityView : MonoBehaviour
{
    protected EliteListValue Data;
    public TypeEventHandler eventHandler;
    protected virtual void Start()
    {
        Display();
    }
    protected virtual void OnDestroy()
    {
    }
    public virtual void SetData(EliteListValue data)
    {
        Data = data;
    }

    public virtual void Display(EliteListValue data = null)
    {
    }
}
