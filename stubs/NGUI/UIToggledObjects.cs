// Stand-in for the NGUI toolkit: UIToggledObjects, switches objects on and off with the toggle on its object.
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
    /// <summary>The objects that are on while the toggle is on, and off while it is off.</summary>
    public List<GameObject> activate = new List<GameObject>();

    void Awake()
    {
        EventDelegate.Add(GetComponent<UIToggle>().onChange, Toggle);
    }

    public void Toggle()
    {
        foreach (GameObject go in activate) go.SetActive(UIToggle.current.value);
    }
}
