/*
 * Each frame, moves this outline object to the position and local rotation of its parent's first
 * child that is neither an "_Outline" nor a "Ready" object, so the outline follows the animal
 * model.
 */
using UnityEngine;

public class NestAnimalOutline : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        GameObject animalObject = gameObject.transform.parent.gameObject;
        if (animalObject != null)
        {
            int childCount = animalObject.transform.childCount;
            for (int i = 0; i < childCount; ++i )
            {
                string temp = animalObject.transform.GetChild(i).name;
                if (!temp.Contains("_Outline") && !temp.Contains("Ready"))
                {
                    gameObject.transform.position = animalObject.transform.GetChild(i).transform.position;
                    gameObject.transform.localEulerAngles = animalObject.transform.GetChild(i).transform.localEulerAngles;
                    break;
                }
            }
        }
    }
}
