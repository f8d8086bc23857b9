using UnityEngine;

public class TestBtnPlatform : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnMouseUp()
    {
        // Loads that scene on top of the current one.
        LoadingMenu.TransitionToLoadMenuAdditive("w01lvl01");
    }
}
