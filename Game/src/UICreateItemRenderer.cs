/*
 * Selectable entry on the character creation grid that carries head and sex values and forwards
 * its clicks, passing itself as data, to the assigned eventHandler.
 */
using System;
using UnityEngine;

public class UICreateItemRenderer : MonoBehaviour 
{
    public UIPanel panel;
    public GameObject blight;
    public GameObject select;

    public int head;
    public int sex;
    public EventHandler eventHandler;

    public int depth
    {
        get
        {
            return panel.depth;
        }
        set
        {
            panel.depth = value;
        }
    }

    protected void Start()
    {
        UIEventListener.Get(gameObject).onClick = OnClickBody;
    }

    /// <summary>
    /// If no handler is assigned, the click is ignored.
    /// </summary>
    void OnClickBody(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler.Invoke(this);
        }
    }
}
