using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes the popups and module windows. A popup goes under the given parent, or under
/// the UI root (UIRoot.list[0]) when none is given, keeping its own local position and scale; its
/// panels are raised above the popups already open. A modal popup gets a screen-sized collider
/// ("Modal") as its first child, behind its content, so nothing under it can be touched; the
/// collider is hidden and destroyed with the popup.
/// hasAction scales the popup in when it opens; a closed popup goes at once.
/// </summary>
public class PopupManager
{
    // Seconds of the open scale action
    private const float ACTION_TIME = 0.25f;
    // Panel depth between one open popup and the next
    private const int DEPTH_STEP = 10;

    private class PopupItem
    {
        public GameObject popup;
        public GameObject modal;
        public int depth;
    }

    private static List<PopupItem> mPopups = new List<PopupItem>();

    private static VoidEventHandler mOpenCallbacks;

    public static void AddPopup(GameObject popup, bool isModal = true, bool hasAction = false, Transform parent = null)
    {
        if (popup == null)
        {
            return;
        }
        RemoveItems(null);

        if (parent == null && UIRoot.list.Count > 0)
        {
            parent = UIRoot.list[0].transform;
        }
        popup.transform.SetParent(parent, false);

        PopupItem item = new PopupItem();
        item.popup = popup;
        item.depth = (mPopups.Count > 0 ? mPopups[mPopups.Count - 1].depth : 0) + DEPTH_STEP;
        mPopups.Add(item);

        UIPanel[] panels = popup.GetComponentsInChildren<UIPanel>(true);
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].depth += item.depth;
        }

        if (isModal)
        {
            item.modal = new GameObject("Modal");
            item.modal.layer = popup.layer;
            item.modal.transform.SetParent(popup.transform, false);
            item.modal.transform.SetSiblingIndex(0);
            BoxCollider blocker = item.modal.AddComponent<BoxCollider>();
            blocker.size = new Vector3(Config.RealWidth, Config.RealHeight, 0f);
        }

        if (hasAction)
        {
            TweenScale tween = TweenScale.Begin(popup, ACTION_TIME, popup.transform.localScale);
            tween.from = Vector3.zero;
        }

        if (mOpenCallbacks != null)
        {
            mOpenCallbacks();
        }
    }

    /// <summary>
    /// Closes the popup and its modal collider: the popup is destroyed at once, so a closed popup
    /// answers nothing more (its OnDestroy drops its observers). A caller that scales it out does so
    /// first, as ModuleManager.Hide does.
    /// </summary>
    public static void RemovePopup(GameObject popup, bool hasAction = false)
    {
        if (popup == null)
        {
            return;
        }

        RemoveItems(popup);

        Object.Destroy(popup);
    }

    /// <summary>
    /// callback runs each time a popup or module opens.
    /// </summary>
    public static void AddOpenCallback(VoidEventHandler callback)
    {
        mOpenCallbacks += callback;
    }

    public static void RemoveOpenCallback(VoidEventHandler callback)
    {
        mOpenCallbacks -= callback;
    }

    // Drops popup, and the popups destroyed without RemovePopup (or by a scene load), with their
    // modal colliders
    private static void RemoveItems(GameObject popup)
    {
        for (int i = mPopups.Count - 1; i >= 0; i--)
        {
            if (mPopups[i].popup == null || mPopups[i].popup == popup)
            {
                if (mPopups[i].modal != null)
                {
                    Object.Destroy(mPopups[i].modal);
                }
                mPopups.RemoveAt(i);
            }
        }
    }
}
