/// <summary>
/// Serializable CreavureCondition whose OnEnable copies the serialized _data into the inherited
/// __data before base OnEnable runs.
/// </summary>
[System.Serializable]
public class WRAP_CreavureCondition : CreavureCondition {
    [UnityEngine.SerializeField] private WRAP_CreavureData _data;
    public WRAP_CreavureCondition() { }
    protected override void OnEnable() {
        __data = _data;
        base.OnEnable();
    }
}
