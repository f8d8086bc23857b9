using UnityEngine;

/// <summary>
/// Ticks a SteamXMLResolver once a frame, so its results reach listeners on the main game thread.
/// </summary>
public class SteamXMLResolverBehaviour : MonoBehaviour {

    private SteamXMLResolver resolver = new SteamXMLResolver();

    public SteamXMLResolver Resolver {
        get { return resolver; }
    }

    void Update () {
        resolver.Tick();
    }
}
