/// <summary>
/// DeepWater subclass with only an empty public constructor; all of its behaviour is inherited.
/// </summary>
public class WRAP_DeepWater : DeepWater {
    public WRAP_DeepWater() { }
}
