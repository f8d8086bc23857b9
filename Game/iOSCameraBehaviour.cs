/*
 * Renders the main and background cameras into a fixed RenderTexture at a vertical resolution of
 * renderedScanlines. That texture is shown on a plane viewed by this object's own orthographic
 * camera, stretched to the screen. Each late update it checks the screen size, and on a change it
 * recomputes the viewport and turns the back buffer on when the texture is large enough or off
 * when it is not. It then repositions the plane and the orthographic camera. Awake deactivates the
 * object if the texture or plane is missing, and Start turns off any GaussianGlow on the main
 * camera.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class iOSCameraBehaviour : MuseBehaviour
{
    [SerializeField] protected Camera mainCamera;
    [SerializeField] protected Camera backgroundCamera;
    [SerializeField] protected CameraPlane renderPlane;
    [SerializeField] protected int renderedScanlines = 512;

    public RenderTexture renderTexture;

    Vector2 lastScreenSize;
    float viewportWidth;
    float viewportHeight;
    float screenAspect;
    bool dimensionsValid;
    bool backBufferActive;

    protected override void Awake()
    {
        base.Awake();
        if (renderTexture == null)
        {
            MuseLog.LogError("Missing render texture!");
            gameObject.SetActiveRecursively(false);
            return;
        }
        if (renderPlane == null) {
            MuseLog.LogError("Missing render plane!");
            gameObject.SetActiveRecursively(false);
            return;
        }
    }
    
    protected void Start() {
        if (this.mainCamera != null) {
            GaussianGlow gg;
            if ((gg = this.mainCamera.GetComponent<GaussianGlow>()) != null) {
                gg.enabled = false;
            }
        }
    }

    protected void LateUpdate()
    {
        UpdateScreenSize();
    }

    void UpdateScreenSize()
    {
        float w = Screen.width;
        float h = Screen.height;
        // lastScreenSize starts at zero, so the first frame always computes.
        if (lastScreenSize.x != w || lastScreenSize.y != h)
        {
            screenAspect = w / h;
            viewportHeight = renderedScanlines;
            // At 1920×1080 with 512 scanlines the viewport is about 910×512, which fits a 1024×512
            // texture.
            viewportWidth = viewportHeight * screenAspect;
            lastScreenSize = new Vector2(w, h);

            // The texture must cover the viewport in both directions.
            dimensionsValid = renderTexture.width >= viewportWidth && renderTexture.height >= viewportHeight;
            if (!dimensionsValid)
            {
                // When the buffer was never on, a too-small texture simply leaves it off.
                if (backBufferActive)
                {
                    MuseLog.LogError("Render texture is too small to accomodate requested back buffer; disabling!");
                    DisableBackBuffer();
                }
            }
            else if (!backBufferActive)
            {
                EnableBackBuffer();
            }

            float rtw = renderTexture.width;
            float rth = renderTexture.height;
			
			Rect pixelrect = new Rect(0, 0, viewportWidth, viewportHeight);
			
			// Pixel rects are set only when the viewport fits the texture.
			if (dimensionsValid)
			{
				backgroundCamera.pixelRect = pixelrect;
				this.mainCamera.pixelRect = pixelrect;
			}

            renderPlane.transform.localScale = new Vector3(rtw, rth, 1);
            // Shifts a unit quad by half the unused margin so the viewport region, which starts at
            // the texture's lower-left, lands centred. For 1024 against 910 that is about 57.
            renderPlane.transform.localPosition = new Vector3((rtw - viewportWidth) / 2, (rth - viewportHeight) / 2, 1);

            this.cachedCamera.orthographic = true;
            this.cachedCamera.aspect = screenAspect;
            // Half the viewport height, so the camera shows one unit per scanline vertically.
            this.cachedCamera.orthographicSize = viewportHeight / 2.0f;
        }
    }

    void DisableBackBuffer()
    {
        if (backBufferActive)
        {
            // Returns both cameras to full-screen rects, renders them directly, and turns off the
            // plane camera.
            this.mainCamera.rect = this.backgroundCamera.rect = new Rect(0, 0, 1, 1);
            this.mainCamera.targetTexture = null;
            this.backgroundCamera.targetTexture = null;
            this.cachedCamera.enabled = false;
            backBufferActive = false;
        }
    }

    void EnableBackBuffer()
    {
        if (!backBufferActive)
        {
            MuseLog.Log("Enabling back buffer!");
            this.mainCamera.targetTexture = this.renderTexture;
            this.backgroundCamera.targetTexture = this.renderTexture;
            this.cachedCamera.enabled = true;
            backBufferActive = true;
        }
    }
}
