/*
 * Shows one emblem, using the info text as its name.
 */
using UnityEngine;

public class UILineReportLabel : MonoBehaviour {

	public UIFamilyEM em;

	public void SetData(string huid, string info) {

        em.SetData (huid, info);
    }
}
