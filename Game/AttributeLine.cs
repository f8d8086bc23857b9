/*
 * Mirrors two inventory counts into a sibling ProgressLine, with itemId as the current value and
 * maxItemId as the maximum. Initialize sets both at once. Start subscribes a handler for each id,
 * and each handler re-reads the count instead of using the change it is passed.
 */
using UnityEngine;

public class AttributeLine : MonoBehaviour {
    public int itemId;
    public int maxItemId;

    public void Initialize()
    {
        int maxValue = MuseSingleton<InventorySystem>.Instance.GetItemCount(maxItemId);
        // While the max count is zero nothing is written, so the bar keeps its previous values.
        if (maxValue != 0)
        {
            int value = MuseSingleton<InventorySystem>.Instance.GetItemCount(itemId);
            ProgressLine line = GetComponent<ProgressLine>();
            if (line != null)
            {
                line.CurrentValue = value;
                line.MaxValue = maxValue;
            }
        }
    }

    void Start()
    {
        MuseSingleton<InventorySystem>.Instance.RegisterUpdateHandler(itemId, ValueUpdate);
        MuseSingleton<InventorySystem>.Instance.RegisterUpdateHandler(maxItemId, MaxValueUpdate);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void ValueUpdate(int itemId, int alter)
    {
        // Unity's overloaded equality makes this true once the component is destroyed, so
        // notifications that arrive after that are ignored.
        if (this == null) return;
        int value = MuseSingleton<InventorySystem>.Instance.GetItemCount(itemId);
        ProgressLine line = GetComponent<ProgressLine>();
        if (line != null)
        {
            line.CurrentValue = value;
        }
    }

    void MaxValueUpdate(int itemId, int alter)
    {
        if (this == null) return;
        int maxValue = MuseSingleton<InventorySystem>.Instance.GetItemCount(maxItemId);
        ProgressLine line = GetComponent<ProgressLine>();
        if (line != null)
        {
            line.MaxValue = maxValue;
        }
    }
}
