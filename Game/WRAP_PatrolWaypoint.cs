/// <summary>
/// Serializable PatrolWaypoint subclass with an empty public constructor and no added members.
/// </summary>
[System.Serializable]
public class WRAP_PatrolWaypoint : PatrolWaypoint {
    public WRAP_PatrolWaypoint() { }
}
