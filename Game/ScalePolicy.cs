/// <summary>
/// How a label's word-wrap size is taken: Absolute corrects it for the parent's scale, Relative
/// uses it as given.
/// </summary>
public enum ScalePolicy
{
	Absolute,
	Relative
}
