/// <summary>
/// A logic strategy told when players enter or leave the NPC's activation region.
/// </summary>
public interface IActivatedLogicStrategy
{
	void PlayerEntered(NuevoNPCControl context, InterPlayer player);
	void PlayerExited(NuevoNPCControl context, InterPlayer player);
}
