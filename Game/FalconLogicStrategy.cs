/// <summary>
/// Abstract base binding boss logic strategies to the falcon character control.
/// </summary>
public abstract class FalconLogicStrategy : BossLogicStrategy<FalconCharacterControl> {
	protected FalconLogicStrategy() {}
}
