/// <summary>
/// TerrainBehaviour subclass with an empty public constructor and no other members.
/// </summary>
public class WRAP_TerrainBehaviour : TerrainBehaviour {
    public WRAP_TerrainBehaviour() { }
}
