using UnityEngine;

/// <summary>
/// 城主: the lord's tab of the Town window. Its logic runs in the script library
/// (SLGLibrary.LTownCastellanController, through Script.CallMethod).
/// </summary>
public class TownCastellanController : Script
{
    protected override void Start()
    {
        base.Start();
        CallMethod("Start");
    }

    protected void OnDestroy()
    {
        CallMethod("OnDestroy");
    }
}
