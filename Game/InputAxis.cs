/*
 * Wraps one controller axis so its raw value is read at most once per frame and cached, optionally
 * rescaled to 0..1. Running RemapAxis as a coroutine rebinds it: each frame it polls every
 * controller axis until one is pushed past half deflection.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class InputAxis
{
	InputAxes.ControllerAxis axis;
	InputAxes.Type type;
	string axisName;
	float inputVal;
	int lastUpdate;
	bool binding;

	public InputAxis(InputAxes.ControllerAxis axis) : this(axis, InputAxes.Type.Full)
	{
	}

	public InputAxis(InputAxes.ControllerAxis axis, InputAxes.Type type)
	{
		this.axis = axis;
		this.type = type;
		
		axisName = InputAxes.GetControllerAxisName(axis);
	}

	public float GetAxis()
	{
		if (lastUpdate != Time.frameCount)
		{
			UpdateInput();
		}
		return inputVal;
	}

	void UpdateInput()
	{
		switch (type)
		{
			case InputAxes.Type.Full:
				inputVal = Input.GetAxisRaw(axisName); 
				break;
			case InputAxes.Type.ZeroToOne:
				inputVal = Input.GetAxisRaw(axisName);
				// Maps -1..1 onto 0..1: -1 gives 0, 0 gives 0.5 and 1 gives 1.
				inputVal = (inputVal + 1) / 2;
				break;
		}
		lastUpdate = Time.frameCount;
	}

	public void DoUpdate()
	{
		if (lastUpdate != Time.frameCount)
		{
			UpdateInput();
		}
	}

	public bool AxisTest()
	{
		float curMax = 0;
		string bestString = string.Empty;

		foreach (string axisName in InputAxes.ControllerAxisNames)
		{
			if (string.IsNullOrEmpty(axisName))
			{
				continue;
			}

			float curTest = Mathf.Abs(Input.GetAxisRaw(axisName));
			
			if (curTest > curMax)
			{
				curMax = curTest;
				bestString = axisName;
			}
		}


		// The strongest axis is bound only if its absolute value exceeds 0.5, so small readings
		// near rest never bind.
		if (curMax > 0.5f)
		{
			BindAxis(bestString);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Changes only the name used for reads; the axis field keeps its constructor value.
	/// </summary>
	public void BindAxis(string theAxis)
	{
		axisName = theAxis;
	}
	
	public IEnumerator RemapAxis()
	{
		// The binding flag stops a second coroutine from starting while one is already polling.
		if (!binding)
		{
			binding = true;
			
			while (binding)
			{
				if (AxisTest())
				{
					binding = false;
				}
				yield return 0;
			}
		}
	}
}
