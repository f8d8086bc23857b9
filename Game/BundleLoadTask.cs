/*
 * Holds one queued bundle load: the bundle, its priority, a plain or extended callback, and flags
 * for whether it may start, was cancelled or has finished. Tasks sort by CompareTo, and both
 * Cancel and Complete mark the task finished, differing only in the cancelled flag.
 */
using UnityEngine;

[System.Serializable]
public class BundleLoadTask : System.IComparable<BundleLoadTask>
{
    IMuseBundle bundle = null;
    int priority = 0;
    bool canStart = false;
    bool cancelled = false;
    bool isComplete = false;

    LoadCallback callback;
    LoadCallbackEx callbackEx;

    public void Initialize(IMuseBundle bundle, int priority, LoadCallback callback)
    {
        this.bundle = bundle;
        this.priority = priority;
        this.callback = callback;

        canStart = false;
    }

    public void InitializeEx(IMuseBundle bundle, int priority, LoadCallbackEx callback)
    {
        this.bundle = bundle;
        this.priority = priority;
        this.callbackEx = callback;

        canStart = false;
    }

    public int CompareTo(BundleLoadTask other)
    {
        // Subtracting this priority from the other's puts higher priorities first in an ascending
        // sort: priority 5 against another of 2 gives -3, so this task sorts ahead.
        return other.priority - this.priority;
    }

    public void Cancel()
    {
        this.canStart = false;
        this.cancelled = true;
        this.isComplete = true;
    }

    public void Complete()
    {
        this.cancelled = false;
        this.isComplete = true;
    }

    public bool IsCancelled
    {
        get { return cancelled; }
    }

    public bool IsDownloading
    {
        get { return bundle != null && bundle.Loading; }
    }

    public bool IsComplete
    {
        get { return isComplete; }
    }

    public IMuseBundle Bundle
    {
        get { return bundle; }
    }

    public int Priority
    {
        get { return priority; }
    }

    public LoadCallback Callback
    {
        get { return callback; }
    }

    public bool CanStart
    {
        get { return canStart; }
        set { canStart = value; }
    }
}
