/// <summary>
/// Serializable CreavureState subclass that adds only an empty public constructor.
/// </summary>
[System.Serializable]
public class WRAP_CreavureState : CreavureState {
	public WRAP_CreavureState( ) { }
}
