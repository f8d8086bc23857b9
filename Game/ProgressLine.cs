/*
 * Animates the x scale of a sibling UIWidget as a fill bar for CurrentValue divided by MaxValue.
 * Setting MaxValue recomputes the fraction and jumps the bar to it at once, while setting
 * CurrentValue only moves the target, which Update approaches at speed per second.
 */
using UnityEngine;

public class ProgressLine : MonoBehaviour
{
    private float currentPercent;
    private float targetPercent;

    public float speed = 0.2f;
    private float maxValue = 1;
    public float MaxValue
    {
        get { return maxValue; }
        set
        {
            // A zero max is rejected, which keeps maxValue nonzero for the divisions below.
            if (value == 0)
            {
                return;
            }

            maxValue = value;

            // This fraction is not clamped: current 15 with max 10 sets scale 1.5 at once. Setting
            // CurrentValue before MaxValue, as AttributeLine.Initialize does, shows the bar at its
            // final size without animating.
            currentPercent = currentValue / maxValue;
            targetPercent = currentPercent;

            UIWidget root = GetComponent<UIWidget>();
            if (root == null)
            {
                MuseLog.LogWarning("There is not line UIWidget");
                return;
            }

            root.Scale = new Vector2(currentPercent, root.Scale.y);
        }
    }

    private float currentValue = 1;
    public float CurrentValue
    {
        get { return currentValue; }
        set
        {
            currentValue = value;

            if (maxValue != 0)
            {
                // Clamped to 0 to 1, so 15 of 10 targets 1 and -2 of 10 targets 0.
                targetPercent = currentValue / maxValue;
                targetPercent = targetPercent > 1 ? 1 : targetPercent;
                targetPercent = targetPercent < 0 ? 0 : targetPercent;
            }
        }
    }

    void Start()
    {
    }

    void Update()
    {
        if (currentPercent != targetPercent)
        {
            float distance = targetPercent - currentPercent;
            // Example: speed 0.2 at 60 fps moves about 0.0033 per frame, so going from empty to
            // full takes five seconds, with the last step snapping onto the target.
            float percent = distance > 0 ? Time.deltaTime * speed : -Time.deltaTime * speed;
            if (Mathf.Abs(percent) > Mathf.Abs(distance))
            {
                percent = distance;
            }

            UIWidget root = GetComponent<UIWidget>();
            if (root == null)
            {
                MuseLog.LogWarning("There is not line UIWidget");
                // Without a widget the fraction jumps to the target, so Update stops trying.
                currentPercent = targetPercent;
                return;
            }

            currentPercent += percent;
            root.Scale = new Vector2(currentPercent, root.Scale.y);
        }
    }
}
