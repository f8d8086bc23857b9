/// <summary>
/// How a UI position or size is measured: in parts of the frame it is laid out in (0..1), or in
/// screen pixels. Declared here, it is the Space the UI scripts mean, not the engine's.
/// </summary>
public enum Space
{
	normalizeSpace,
	Pixel
}
