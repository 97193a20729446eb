// Replacement for NGUI's UIRoot: the top of the UI, with its height in UI units.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int activeHeight = 720;
}
