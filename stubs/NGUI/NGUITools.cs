// Replacement for NGUI's NGUITools: adding children and components, and finding a layer's camera.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(parent, go);
        return go;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        Attach(parent, go);
        return go;
    }

    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        return AddMissingComponent<BoxCollider>(go);
    }

    /// <summary>The camera whose culling mask holds the layer.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        foreach (Camera cam in Resources.FindObjectsOfTypeAll<Camera>())
            if (cam.gameObject.activeInHierarchy && (cam.cullingMask & (1 << layer)) != 0) return cam;
        return null;
    }
}
