// Stand-in for the NGUI toolkit: TypewriterEffect, reveals a label's text letter by letter on screen; the label's text itself stays as set.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
}
