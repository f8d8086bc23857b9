/// <summary>
/// SlipperyZone subclass with only an empty constructor; all of its behaviour is inherited.
/// </summary>
public class WRAP_SlipperyZone : SlipperyZone {
	public WRAP_SlipperyZone (  ) { }
}
