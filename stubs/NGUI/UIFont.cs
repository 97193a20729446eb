// Replacement for NGUI's UIFont: a bitmap font, known by its name.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
