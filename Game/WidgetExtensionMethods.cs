using UnityEngine;

public static class WidgetExtensionMethods {

    public static Vector2 ScreenDimensions {
        get { return new Vector2(Screen.width, Screen.height); }
    }
    
    public static Vector2 ToScreenDimension (this Vector2 pixelSpace) {
        return ToScreenDimension (pixelSpace, ScreenDimensions);
    }
    
    public static Vector2 ToScreenDimension (this Vector2 pixelSpace, Camera camera)
    {
        return ToScreenDimension (pixelSpace, GetPixelDimensions(camera));
    }
    
     public static Vector2 ToScreenDimension (this Vector2 pixelSpace, Vector2 screenDimensions)
    {
        // Divides each axis by the size, e.g. 480x270 pixels on 1920x1080 gives 0.25x0.25; a zero
        // dimension yields infinity.
        return new Vector2 (
            pixelSpace.x / screenDimensions.x,
            pixelSpace.y / screenDimensions.y
        );
    }

    public static Vector2 ToPixelDimension (this Vector2 screenSpace) {
        return ToPixelDimension(screenSpace, ScreenDimensions);
    }
    
    public static Vector2 ToPixelDimension (this Vector2 screenSpace, Camera camera)
    {
        return ToPixelDimension (screenSpace, GetPixelDimensions(camera));
    }
	
	 public static Vector2 ToPixelDimension (this Vector2 screenSpace, Vector2 screenDimensions)
	{
        return new Vector2 (
            screenSpace.x * screenDimensions.x,
            screenSpace.y * screenDimensions.y
        );
	}
    
    /// <summary>
    /// Converts a pixel position into a normalized screen position.
    /// </summary>
	public static Vector2 ToScreenPosition (this Vector2 pixelSpace)
	{
        return ToScreenPosition(pixelSpace, ScreenDimensions);
    }
    
    public static Vector2 ToScreenPosition (this Vector2 pixelSpace, Camera camera)
    {
        return ToScreenPosition (pixelSpace, GetPixelDimensions(camera));
    }
    
    public static Vector2 ToScreenPosition (this Vector2 pixelSpace, Vector2 screenDimensions)
    {
        // Flips Y so 0 is the top; pixel y 270 on a 1080-high screen gives 0.75.
        return new Vector2 (
            pixelSpace.x / screenDimensions.x,
            1 - pixelSpace.y / screenDimensions.y
        );
    }

    public static Vector2 ToPixelPosition (this Vector2 screenSpace) {
        return ToPixelPosition(screenSpace, ScreenDimensions);
    }
    
    public static Vector2 ToPixelPosition (this Vector2 screenSpace, Camera camera)
    {
        return ToPixelPosition (screenSpace, GetPixelDimensions(camera));
    }
    
    public static Vector2 ToPixelPosition (this Vector2 screenSpace, Vector2 screenDimensions)
    {
        // Subtracts from the given height, so the camera overload uses the camera's width and
        // height together.
        return new Vector2 (
            screenSpace.x * screenDimensions.x,
            screenDimensions.y - screenSpace.y * screenDimensions.y
        );
    }
    
    public static Vector2 GlobalPixelToLocalScreen (this Camera camera, Vector2 globalPixel) {
        // Flips top-origin GUI pixels into Unity's bottom-origin screen space before the viewport
        // conversion.
        globalPixel.y = Screen.height - globalPixel.y;
        return camera.ScreenToViewportPoint(globalPixel);
    }
    
    public static Vector2 GlobalScreenToLocalScreen (this Camera camera, Vector2 globalScreen) {
        Vector2 pixelSpace = ToPixelPosition(globalScreen);
        Vector2 localScreen = camera.GlobalPixelToLocalScreen(pixelSpace);
        return localScreen;
    }
    
    public static Vector2 LocalScreenToGlobalPixel (this Camera camera, Vector2 localScreen) {
        Vector2 screen = camera.ViewportToScreenPoint(localScreen);
        // Converts back to top-origin pixels to mirror GlobalPixelToLocalScreen.
        Vector2 screenPixelPosition = new Vector2 (
            screen.x,
            Screen.height - screen.y
        );
        return screenPixelPosition;

    }
    
    public static Vector2 LocalScreenToGlobalScreen (this Camera camera, Vector2 localScreen) {
        // Unlike the pixel version, no Y flip is applied here.
        return ToScreenDimension(camera.ViewportToScreenPoint(localScreen));
    }
	
	/// <summary>
	/// Extension method to get pixel dimensions from a Unity Camera.
	/// </summary>
	/// <returns>
	/// The pixel dimensions.
	/// </returns>
	/// <param name='camera'>
	/// Unity Camera
	/// </param>
	public static Vector2 GetPixelDimensions (this Camera camera)
	{
		return new Vector2 (camera.pixelWidth, camera.pixelHeight);
	}
	
	/// <summary>
	/// Get a Unity component, or create it if it doesn't exist.
	/// </summary>
	/// <returns>
	/// The existing component, or the new <see cref="Component"/>
	/// </returns>
	/// <param name='component'>
	/// Component to retrieve
	/// </param>
	/// <typeparam name='T'>
	/// The type of the component
	/// </typeparam>
	public static T GetOrCreateComponent<T>(this Component component) where T : Component {
        // Reuses an existing component so repeated calls never add duplicates.
        T element = component.GetComponent<T>();
        if (element == null) {
            element = component.gameObject.AddComponent<T>();
        }
        return element;
    }
}
