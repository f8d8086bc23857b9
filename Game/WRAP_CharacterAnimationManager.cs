/// <summary>
/// CharacterAnimationManager subclass that adds just a public parameterless constructor.
/// </summary>
public class WRAP_CharacterAnimationManager : CharacterAnimationManager {
	public WRAP_CharacterAnimationManager () { }
}
