/*
 * Fades a list of UI objects in one after another and then starts again from the first. Start
 * caches each link's UIWidget and makes its material transparent. Update then advances only the
 * current link's timer: its alpha rises over fadeInTime, and it stays visible for holdTime. After
 * that the next link begins. Once the last link finishes, every link is reset to transparent and
 * the sequence restarts.
 */
using UnityEngine;

[System.Serializable]
public class FadeChainLink {
	public GameObject linkObject;
	public float fadeInTime = 0.5f;
	public float holdTime;
	
	[HideInInspector]
	public UIWidget linkWidget;
	[HideInInspector]
	public float curTimer;	
}

public class FadeChain : MonoBehaviour {
	
	public FadeChainLink[] chainLinks;
	
	private int curLink;
	
	// Use this for initialization
	void Start () {
		curLink = 0;
		
		for(int llp=0;llp<chainLinks.Length;llp++)
		{
			chainLinks[llp].curTimer=0;
			chainLinks[llp].linkWidget = chainLinks[llp].linkObject.GetComponent<UIWidget>();
			if(chainLinks[llp].linkWidget && chainLinks[llp].linkWidget.ActiveMaterial != null)
			{
				Color tempColor = chainLinks[llp].linkWidget.ActiveMaterial.color;
				tempColor.a=0;
				chainLinks[llp].linkWidget.ActiveMaterial.color = tempColor;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		chainLinks[curLink].curTimer += Time.deltaTime;
		
		if(chainLinks[curLink].linkWidget)
		{
			// Alpha is the elapsed fraction of fadeInTime, clamped to 0..1. With fadeInTime 0.5, a
			// timer of 0.25 gives alpha 0.5, and any timer from 0.5 onward gives 1.
			float newAlpha = MathLib.Clamp01(chainLinks[curLink].curTimer/chainLinks[curLink].fadeInTime);
			Color tempColor = chainLinks[curLink].linkWidget.ActiveMaterial.color;
			tempColor.a=newAlpha;
			chainLinks[curLink].linkWidget.ActiveMaterial.color = tempColor;
		}
		
		// A link is done after fadeInTime + holdTime. With 0.5 and 1.0, control moves on at 1.5
		// seconds, and earlier links keep their full alpha.
		if(chainLinks[curLink].curTimer >= chainLinks[curLink].holdTime + chainLinks[curLink].fadeInTime)
		{
			curLink++;
			if(curLink >= chainLinks.Length)
			{
				// Runs when the last link ends. It zeroes all timers and alphas so the whole chain
				// fades in again from link 0.
				for(int llp = 0;llp<chainLinks.Length;llp++)
				{
					curLink = 0;
					chainLinks[llp].curTimer=0;
					
					if(chainLinks[llp].linkWidget)
					{
						Color tempColor = chainLinks[llp].linkWidget.ActiveMaterial.color;
						tempColor.a=0;
						chainLinks[llp].linkWidget.ActiveMaterial.color = tempColor;
					}
				}
			}
		}
	}
}
