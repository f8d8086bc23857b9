/*
 * A click hides the linked window, which snaps it to its slide-out offset.
 */
using UnityEngine;

public class WndCloseBtn : UIButton
{
	[SerializeField] private WindowBase window;
	
	protected override void OnClick()
	{
		base.OnClick();
		window.Show = false;
	}
}
