/*
 * A sliding window that shows a collection set and plays one icon's number change once the
 * slide-in ends. It then hides itself when no number display is still showing.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetCollectibleWnd : WindowBase
{
	[SerializeField] private CollectionSet setUI;
	List<NumberAlter> numberAlter;
	
	int alterIdx = 0;
	int alterNumber = 0;
	
	public void ShowWnd(CollectibleItem set, int idx, int alter)
	{
		// The index must fall within the list built in Start, so ShowWnd has to be called after
		// Start.
		if (idx < 0 || idx >= numberAlter.Count)
			return;
		
		// Hiding then showing snaps the window to its offset and restarts the slide; both are
		// ignored while a slide is still running.
		Show = false;
		
		setUI.SetCollection(set);
		alterIdx = idx;
		alterNumber = alter;
		foreach (NumberAlter n in numberAlter)
		{
			if (n != null)
				n.Initialize();
		}
		
		Show = true;
	}
	
	protected override void Start()
	{
		base.Start();
		numberAlter = new List<NumberAlter>();
		foreach (UIWidget child in setUI.icons)
		{
			NumberAlter number = child.GetComponentInChildren<NumberAlter>();
			
			// Null entries are kept so that list indices stay aligned with the icons.
			numberAlter.Add(number);
		}
	}
	
	protected override void Update()
	{
		bool isMoving = move;
		base.Update();
		if (Show)
		{
			// isMoving was captured before base.Update, so this catches the single frame in which
			// the slide ends and starts the number change once.
			if (isMoving && !move && numberAlter[alterIdx] != null)
			{
				numberAlter [alterIdx].SetAlter (0, alterNumber);
			}
			
			bool allHide = true;
			foreach (NumberAlter n in numberAlter)
			{
				if (n != null && n.show)
				{
					allHide = false;
					break;
				}
			}
			
			// The window closes itself once every number display has finished showing.
			if (allHide)
				Show = false;
		}
	}
}
