// Stand-in for the NGUI toolkit: UIDragScrollView, marks an object whose drags scroll the scroll view it sits in (no drags here).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
