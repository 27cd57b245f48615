// Stand-in for the NGUI toolkit: UIButtonColor, the hover/press tint of a clickable object (no tint is drawn).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
}
