/*
 * Shows a countdown on the UILabel of the same object. Setting countDownTime restarts a coroutine
 * that writes the remaining seconds as [Ndays:][HH:]MM:SS once a second, then takes one second
 * off, until under one second is left. The label is fetched in Start, so the time should be set
 * after Start.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

/// <summary>
/// count down counter 
/// </summary>
public class CountDown : MonoBehaviour
{
    private float time = 0;
    private UILabel label = null;

    public float countDownTime
    {
        get { return time; }
        set {time = value;
                                     // Stopping by name first means a new value never leaves two
                                     // loops counting the same field.
                                     StopCoroutine("TimeCountDown");
                                     StartCoroutine("TimeCountDown");
        }
    }
    public bool activeText { set { guiText.enabled = value; } }

    void Start()
    {
        label = GetComponent<UILabel>();
    }

    // Update is called once per frame
    void Update()
    {

    }


    IEnumerator TimeCountDown()
    {
        while (time >= 1)
        {
            int sec = (int)(time % 60);
            // For 3725 s: sec 5, min 62, hour 1, min 2, giving "01:02:05".
            int min = GetInterger(time / 60);
            int hour = 0;
            int day = 0;
            if (min >= 60) hour = GetInterger(min / 60);
            if (hour >= 24) day = GetInterger(hour / 24);
            min %= 60;
            hour %= 24;
            string timeString = day != 0 ? day.ToString() + "days:" : string.Empty;
            if(hour != 0)
            {
            timeString += hour.ToString().Length == 1 ? ("0" + hour.ToString()) : hour.ToString();
            timeString += ":";
            }
            else if(day != 0)
            {
                // For 86460 s this keeps the hour slot: "1days:00:01:00".
                timeString += "00:";
            }
            timeString += min.ToString().Length == 1 ? ("0" + min.ToString()) : min.ToString();
            timeString += ":";
            timeString += sec.ToString().Length == 1 ? ("0" + sec.ToString()) : sec.ToString();
            label.Text = timeString;
            yield return new WaitForSeconds(1);
            time--;
        }
		yield return 0;
    }

    int GetInterger(float fValue)
    {
        int value = 0;
        string temp = fValue.ToString(CultureInfo.InvariantCulture);
        // Truncates by keeping only the text before the decimal point.
        string[] tempArray = temp.Split('.');
        // If that text is not a plain integer, value stays 0.
        int.TryParse(tempArray[0], out value);
        return value;
    }
}
