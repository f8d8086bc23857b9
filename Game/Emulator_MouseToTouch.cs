/*
 * Fakes Unity Touch structs from mouse state, treating mouse button N as finger N. Five touch
 * slots and their last sample times live in static arrays shared by all callers. Each GetTouch
 * call overwrites its slot's phase, position, deltas and time, so a second call in the same frame
 * reports Stationary with zero deltas.
 */
using UnityEngine;


public class Emulator_MouseToTouch
{
	static Touch[] m_Touches = new Touch[5];
	static float[] m_fTimes = new float[5];
	static int m_iTouchCount = 0;

	public static int touchCount
	{
		get
		{
			m_iTouchCount = 0;
			// Only buttons 0 to 2 are checked, so the count never exceeds three.
			for (int iIndex = 0; iIndex < 3; iIndex ++)
			{
				if (Input.GetMouseButtonDown(iIndex) || Input.GetMouseButton(iIndex) || Input.GetMouseButtonUp(iIndex))
				{
					m_iTouchCount ++;
				}
			}
			return m_iTouchCount;
		}
	}

	public static Touch GetTouch(int iIndex)
	{
		if ( iIndex >= 5 )
		{
			return m_Touches[4];
		}

		m_Touches[iIndex].fingerId = iIndex;

		if (Input.GetMouseButtonDown(iIndex))
		{
			m_Touches[iIndex].phase = TouchPhase.Began;
		}
		else if (Input.GetMouseButton(iIndex))
		{
			m_Touches[iIndex].phase = TouchPhase.Moved;
			if ( Input.mousePosition.x == m_Touches[iIndex].position.x )
			{
				if ( Input.mousePosition.y == m_Touches[iIndex].position.y )
				{
					m_Touches[iIndex].phase = TouchPhase.Stationary;
				}
			}
		}
		else if (Input.GetMouseButtonUp(iIndex))
		{
			m_Touches[iIndex].phase = TouchPhase.Ended;
		}
		else
		{
			m_Touches[iIndex].deltaPosition = new Vector2(0f,0f);
			m_Touches[iIndex].position = new Vector2(0f,0f);
			m_Touches[iIndex].phase = TouchPhase.Canceled;
			return m_Touches[iIndex];
		}

		m_Touches[iIndex].deltaTime = Time.time - m_fTimes[iIndex];
		m_fTimes[iIndex] = Time.time;

		// Delta is previous minus current: moving from x 100 to 110 gives -10.
		m_Touches[iIndex].deltaPosition.x = m_Touches[iIndex].position.x - Input.mousePosition.x;
		m_Touches[iIndex].deltaPosition.y = m_Touches[iIndex].position.y - Input.mousePosition.y;

		m_Touches[iIndex].position = Input.mousePosition;

		return m_Touches[iIndex];
	}
}
