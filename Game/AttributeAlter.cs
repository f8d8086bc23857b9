/*
 * Shows a change label each time the inventory entry keyed by attribute updates.
 */
using UnityEngine;

public class AttributeAlter : NumberAlter
{
    public BasicAttr attribute;

    public override void Initialize()
    {
        MuseSingleton<InventorySystem>.Instance.RegisterUpdateHandler((int)attribute, SetAlter);
        base.Initialize();
    }
}
