/// <summary>
/// Serializable Essence subclass with an empty public constructor and no added members.
/// </summary>
[System.Serializable]
public class WRAP_Essence : Essence {
    public WRAP_Essence() { }
}
