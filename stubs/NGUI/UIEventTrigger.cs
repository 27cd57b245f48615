// Stand-in for the NGUI toolkit: UIEventTrigger, runs delegate lists on the input messages its object receives.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onDragEnd = new List<EventDelegate>();

    void OnDragEnd()
    {
        EventDelegate.Execute(onDragEnd);
    }
}
