/*
 * Marks a drop slot, holding the card object placed in it and its slot number.
 */
using UnityEngine;

public class UIGeneralsDragDropSurface : UIItemRenderer
{
    public GameObject itemRenderer;
    public int position;
}
