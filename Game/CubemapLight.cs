/*
 * Keeps a static registry of the active cubemap lights and holds the settings that
 * CubemapLitObject reads: cubemap texture, color, intensity, attenuation, mode and a cached
 * transform.
 */
using UnityEngine;
using System.Collections.Generic;

public class CubemapLight : MonoBehaviour {
    public enum LightMode {
        Point,
        Directional,
    }
    /// <summary>
    /// Shared by every instance; Awake and OnEnable add only when absent, so an object appears at
    /// most once, and OnDisable takes it out.
    /// </summary>
    public static List<CubemapLight> All = new List<CubemapLight>();

    public Cubemap cubemap;
    public float intensity = 0.5f;
    public float attenuationRate = 0.1f;
    public Color color = Color.white;
    /// <summary>
    /// Stays null until the first Update, so readers such as the distance sorter in
    /// CubemapLitObject must cope with it being unset.
    /// </summary>
    public Transform myTransform;
    public LightMode mode;

    void Awake() {
        if (!All.Contains(this)) {
            All.Add(this);
        }
    }

    void Update() {
        if (myTransform == null) {
            myTransform = transform;
        }
    }

    void OnEnable() {
        if (!All.Contains(this)) {
            All.Add(this);
        }
    }

    void OnDisable() {
        if (All.Contains(this)) {
            All.Remove(this);
        }
    }
}
