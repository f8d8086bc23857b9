/*
 * Feeds up to four nearby cubemap lights into this object's material. Lights join a list when
 * their trigger collider is entered and leave it on exit. Each Update, if the object has moved,
 * the list is sorted nearest first, and each of the four shader slots gets a cubemap, an
 * orientation matrix and a color.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CubemapLitObject : MonoBehaviour {
    /// <summary>
    /// Orders lights by squared distance to a fixed position, nearest first; squared distance keeps
    /// the same order without a square root.
    /// </summary>
    private class CubemapDistanceSorter : Comparer<CubemapLight> {
        private Vector3 position;

        public CubemapDistanceSorter(Vector3 pos) {
            this.position = pos;
        }

        private float d1, d2;
        public override int Compare(CubemapLight l1, CubemapLight l2) {
            // A light whose transform is not cached yet compares equal to everything, so its place
            // in the sort is arbitrary.
            if (!l1.myTransform || !l2.myTransform) {
                return 0;
            }

            d1 = (l1.myTransform.position - position).sqrMagnitude;
            d2 = (l2.myTransform.position - position).sqrMagnitude;
            if (d1 > d2) {
                return 1;
            } else if (d1 < d2) {
                return -1;
            } else {
                return 0;
            }
        }
    }

    private const string lightingTag = "CubeLight";
    /// <summary>
    /// Matches the four entries in each of the property name arrays below, which are indexed by
    /// slot.
    /// </summary>
    private const int MaxCubemaps = 4;

    private Transform myTransform;
    private Renderer myRenderer;
    private Material mat;

    private static string[] cubeNames = { "_CubemapLight0", "_CubemapLight1", "_CubemapLight2", "_CubemapLight3", };
    private static string[] matrixNames = { "_CubemapOrientation0", "_CubemapOrientation1", "_CubemapOrientation2",
                                            "_CubemapOrientation3", };
    private static string[] colorNames = { "_CubemapColor0", "_CubemapColor1", "_CubemapColor2", "_CubemapColor3" };

    /// <summary>
    /// Filled and emptied only by the trigger callbacks; its order is rewritten by each sort.
    /// </summary>
    private List<CubemapLight> cubemaps = new List<CubemapLight>();
    private Vector3 lastPosition;

    void Update() {
        if (myTransform == null) {
            myTransform = transform;
            lastPosition = Vector3.zero;
        }
        if (myRenderer == null) {
            myRenderer = renderer;
            // Reading renderer.material gives this renderer its own material instance, so the
            // property changes below affect only this object.
            mat = myRenderer.material;
        }

        // The sort and the uploads run only after a move of more than about 0.03 units (0.001
        // squared) since the last upload.
        if ((lastPosition - myTransform.position).sqrMagnitude > 0.001f) {
            cubemaps.Sort(new CubemapDistanceSorter(myTransform.position));

            for (int i = 0; i < MaxCubemaps; ++i) {
                // True when slot i has a light; slots past the list's end fall through to the else
                // branch.
                if (cubemaps.Count >= i + 1) {
                    mat.SetTexture(cubeNames[i], cubemaps[i].cubemap);

                    switch (cubemaps[i].mode) {
                        case CubemapLight.LightMode.Point:
                            // Maps from this object's local space into the light's local space, so
                            // the orientation follows both objects.
                            mat.SetMatrix(matrixNames[i], cubemaps[i].myTransform.worldToLocalMatrix * myTransform.localToWorldMatrix);
                        break;
                        case CubemapLight.LightMode.Directional:
                            // Directional lights use only the light's world-to-local matrix,
                            // without this object's own transform.
                            mat.SetMatrix(matrixNames[i], cubemaps[i].myTransform.worldToLocalMatrix);
                        break;
                    }

                    if (cubemaps[i].attenuationRate > 0.0f && cubemaps[i].mode == CubemapLight.LightMode.Point) {
                        // Fades linearly with distance: intensity 0.5, distance 4 and rate 0.1
                        // give 0.5 × (1 − 0.4) = 0.3 before MathLib.Clamp01; at distance 10 or
                        // more the factor is 0 or below.
                        mat.SetColor(colorNames[i], cubemaps[i].color * MathLib.Clamp01(cubemaps[i].intensity * (1.0f -
                            Vector3.Distance(myTransform.position, cubemaps[i].myTransform.position) * cubemaps[i].attenuationRate)));    
                    } else {
                        mat.SetColor(colorNames[i], cubemaps[i].color * cubemaps[i].intensity);    
                    }
                    
                } else {
                    // Sets only the color to black; the texture and matrix last set in that slot
                    // stay as they were.
                    mat.SetVector(colorNames[i], Color.black);
                }
            }

            // Recorded only when an upload happened, so small moves build up until they pass the
            // threshold.
            lastPosition = myTransform.position;
        }
    }

    void OnTriggerEnter(Collider other) {
        var light = other.GetComponent<CubemapLight>();
        if (light != null) {
            MuseLog.Log("Lit by " + other.name);
            cubemaps.Add(light);
        }
    }

    void OnTriggerExit(Collider other) {
        var light = other.GetComponent<CubemapLight>();
        if (light != null) {
            cubemaps.Remove(light);
        }
    }
}
