// Stand-in for the NGUI toolkit: UIAtlas, a set of named sprites (an atlas asset carries its list; a blank one has none).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
}
