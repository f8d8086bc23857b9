/// <summary>
/// Abstract base that ties logic strategies to boss character contexts.
/// </summary>
public abstract class BossLogicStrategy<ContextT> : LogicStrategy<ContextT> where ContextT : BossCharacterControl {
    protected BossLogicStrategy () {}
}
