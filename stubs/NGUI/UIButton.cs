// Replacement for NGUI's UIButton: marks a clickable object.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
