/// <summary>
/// Serializable CreavureData subclass with a public parameterless constructor and no added members.
/// </summary>
[System.Serializable]
public class WRAP_CreavureData : CreavureData {
    public WRAP_CreavureData() { }
}
