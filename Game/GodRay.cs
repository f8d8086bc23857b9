/*
 * Builds a flat quad mesh, turns it about its original forward axis to follow the main camera's
 * facing, and scrolls its alpha texture at a random speed.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class GodRay : ManagedCode
{
  public float width;
  public float length;

  Vector3 forward;
  Transform cam;
  float seed, speed;
  Material myMaterial;

  protected override void Awake()
  {
    base.Awake();

    forward = cachedTransform.forward;
    cam = Camera.mainCamera.transform;

    Vector3[] vertices = new Vector3[4];
    Vector2[] uvs = new Vector2[4];
    int[] indexs = new int[6];


    // The quad lies in the local XZ plane, centred on X and running from the origin out to length
    // along +Z, with V going 0 to 1 along that length.
    vertices[0] = new Vector3(-width * 0.5f, 0f, 0f);
    vertices[1] = new Vector3(width * 0.5f, 0f, 0f);
    vertices[2] = new Vector3(-width * 0.5f, 0f, length);
    vertices[3] = new Vector3(width * 0.5f, 0f, length);

    uvs[0] = new Vector3(0f, 0f);
    uvs[1] = new Vector3(1f, 0f);
    uvs[2] = new Vector3(0f, 1f);
    uvs[3] = new Vector3(1f, 1f);

    indexs[0] = 3;
    indexs[1] = 1;
    indexs[2] = 2;

    indexs[3] = 2;
    indexs[4] = 1;
    indexs[5] = 0;

    Mesh mesh = new Mesh();
    mesh.vertices = vertices;
    mesh.uv = uvs;
    mesh.triangles = indexs;

    meshFilter.mesh = mesh;

    seed = Random.value;
    // Speed falls between -0.025 and 0.025. For example, seed 0.3, speed 0.02 and time 10 give an
    // offset of 0.5.
    speed = 0.05f * (Random.value - 0.5f);

    myMaterial = renderer.material;
  }

  protected override void Start()
  {
    base.Start();

    // Keeps the forward axis and uses the camera's view direction as up, so the quad's face normal
    // tracks the camera.
    cachedTransform.LookAt(cachedTransform.position + forward, cam.rotation * Vector3.forward);
  }

  public override void DoUpdate()
  {
    myMaterial.SetTextureOffset("_AlphaTex", new Vector2((seed + Time.time * speed) % 1f, 0f));
  }
}
