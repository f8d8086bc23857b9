/*
 * Image effect that renders selected layers through a hidden helper camera into a reduced-size
 * texture using a replacement shader, then composites that texture over the unchanged frame. Awake
 * turns on depth-normals output for the host camera and disables the component when the platform
 * checks fail.
 */
using UnityEngine;

public class OffscreenParticles : MonoBehaviour
{
  public LayerMask offscreenMask = 0;
  public Shader offscreenRenderShader;
  public Shader offscreenCompositeShader;
  public int downsampleFactor = 4;

  Camera offscreenCamera;
  Material compositeMaterial;

  bool IsOSX
  {
    get
    {
      return
        (Application.platform == RuntimePlatform.OSXDashboardPlayer)
        || (Application.platform == RuntimePlatform.OSXEditor)
        || (Application.platform == RuntimePlatform.OSXPlayer)
        || (Application.platform == RuntimePlatform.OSXWebPlayer);
    }
  }

  bool CompatabilityCheck()
  {
    // Requires image-effect and depth render-texture support and rejects the iPhone player. On OS
    // X it also rejects graphics devices whose name contains either listed substring.
    return SystemInfo.supportsImageEffects
      && SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth)
      && Application.platform != RuntimePlatform.IPhonePlayer
      && (!IsOSX || ((SystemInfo.graphicsDeviceName.IndexOf("7300") == -1) && (SystemInfo.graphicsDeviceName.IndexOf("7600") == -1)));
  }

  public void Awake()
  {
    camera.depthTextureMode = DepthTextureMode.DepthNormals;

    // A component that was already disabled stays disabled.
    enabled = enabled && CompatabilityCheck();
  }

  public void OnRenderImage(RenderTexture source, RenderTexture destination)
  {
    // Integer division sizes the buffer, so the factor must be non-zero; for example, 1920x1080
    // with factor 4 gives 480x270.
    RenderTexture offscreenTexture = RenderTexture.GetTemporary(Screen.width / downsampleFactor, Screen.height / downsampleFactor, 0);

    if (!offscreenCamera)
    {
      GameObject go = new GameObject("Offscreen Particles Camera", typeof(Camera));
      go.transform.parent = transform;
      go.transform.localPosition = Vector3.zero;
      go.transform.localRotation = Quaternion.identity;

      // The helper camera stays disabled, so it renders only when RenderWithShader is called
      // below, from the host's position and rotation.
      offscreenCamera = go.camera;
      offscreenCamera.enabled = false;
      go.hideFlags = HideFlags.HideAndDontSave;
    }

    // Make the camera render into the texture
    offscreenCamera.depthTextureMode = DepthTextureMode.None;
    offscreenCamera.cullingMask = offscreenMask;
    offscreenCamera.targetTexture = offscreenTexture;
    offscreenCamera.clearFlags = CameraClearFlags.SolidColor;
    offscreenCamera.backgroundColor = Color.clear;

    if (!compositeMaterial)
    {
      compositeMaterial = new Material(offscreenCompositeShader);
      compositeMaterial.hideFlags = HideFlags.HideAndDontSave;
    }
    Shader.SetGlobalVector("_CameraDepthTexture_Size",
      new Vector4(camera.pixelWidth, camera.pixelHeight, 0.0f, 0.0f));

    offscreenCamera.RenderWithShader(offscreenRenderShader, "RenderType");

    Graphics.Blit(source, destination);

    // The raw frame is copied first so the composite pass writes over it. The temporary buffer is
    // released every frame.
    Vector2 tapOffset = Vector2.Scale(source.GetTexelOffset(), new Vector2(source.width, source.height));
    Graphics.BlitMultiTap(offscreenTexture, destination, compositeMaterial, tapOffset);
    RenderTexture.ReleaseTemporary(offscreenTexture);
  }
}
