/// <summary>
/// A character that a player's attack can hit.
/// </summary>
public interface INPCControl
{
	void WasAttacked(InterAttack attack);
}
