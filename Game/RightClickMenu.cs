using UnityEngine;

public class RightClickMenu : MonoBehaviour
{
	/// <summary>
	/// Static; set once any instance has recorded its position. Each instance records its own
	/// position.
	/// </summary>
	public static bool posSet = false;
	bool instancePosSet = false;

	Vector3 originalPos = Vector3.zero;
	Vector3 selectedPos = Vector3.zero;
	Vector3 selectedOffset = new Vector3(1, 0.0f, 0.0f);

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(NestObjectType.ableToSelectMenu)
		{
			if(!instancePosSet)
			{
				selectedPos = gameObject.transform.position + selectedOffset;
				originalPos = gameObject.transform.position;
				instancePosSet = true;
				posSet = true;
			}
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// A ray that hits nothing leaves the object where it is.
			if(Physics.Raycast(ray, out hit, Mathf.Infinity))
			{
				if(hit.collider.gameObject == gameObject)
				{
					gameObject.transform.position = selectedPos;
				}
				else
				{
					gameObject.transform.position = originalPos;
				}
			}
		}
	}
}
