// A sample of the game's own entry, which GameMain creates from prefabs/sc/sc.bundle: it logs that the game started.
using Interface.Base;
using UnityEngine;

public class InternalEntry : IEntry, IInjector
{
    public InternalEntry(GameObject main)
    {
        Debug.Log("InternalEntry: game started on " + main.name);
    }

    public IInjector injector
    {
        get { return this; }
    }
}
