/*
 * Trigger volume that switches the trout between attack modes by writing its NextAction. Entering
 * starts a countdown; if the area is still occupied after the delay and the trout is not already
 * queued to throw, the enter mode is applied. Exiting applies the exit mode only while the trout
 * is running its throw logic. The trout starts in lob mode.
 */
using System;
using System.Collections;
using UnityEngine;

public class TroutTriggerArea : MonoBehaviour
{
	[SerializeField] private TroutCharacterControl myTrout;
	
	/// <summary>
	/// SwitchMode matches exact values only, so a combined value such as Roar | Throw (3) hits no
	/// case and leaves NextAction unchanged.
	/// </summary>
	[Flags]
    public enum TroutMode
    {
        Lob = 0,
        Roar = 1,
        Throw = 2,
        Water = 4
    }
    
    private bool inArea;
    
    public TroutMode enter;
    public TroutMode exit;
    public float delay;
    
    private void Start()
    {
    	SwitchMode(TroutMode.Lob);	
    }
    
    /// <summary>
    /// Any collider counts, and each entry starts its own countdown coroutine.
    /// </summary>
    private void OnTriggerEnter()
    {
        inArea = true;
		StartCoroutine(ModeSwitchCountDown());
	}
    	
    private void OnTriggerExit()
    {
    	inArea = false;
		if (myTrout.logicStrategy is RockThrowStrategy) {
			SwitchMode(exit);
    	}
    }
    
    private IEnumerator ModeSwitchCountDown()
    {
    	yield return new WaitForSeconds(delay);
        if (inArea && myTrout.NextAction != RockThrowStrategy.Instance)
        {
    		SwitchMode(enter);
	    }
    }
	
    private void SwitchMode (TroutMode mode)
    {
        switch (mode)
        {
            case TroutMode.Lob:
                myTrout.NextAction = myTrout.GetAttack(TroutCharacterControl.AttackType.RockLob);
                MuseLog.Log("Trout Trigger: Entering Lob\t\t" + Time.time);
                break;
            case TroutMode.Roar:
                myTrout.NextAction = TroutRoarStrategy.Instance;
                MuseLog.Log("Trout Trigger: Entering Roar\t\t" + Time.time);
                break;
            case TroutMode.Throw:
                myTrout.NextAction = myTrout.GetAttack(TroutCharacterControl.AttackType.RockThrow);
                MuseLog.Log("Trout Trigger: Entering Throw\t\t" + Time.time);
                break;
            case TroutMode.Water:
                myTrout.NextAction = myTrout.GetAttack(TroutCharacterControl.AttackType.WaterSpit);
                MuseLog.Log("Trout Trigger: Entering Water\t\t" + Time.time);
                break;
        }
    }
}
