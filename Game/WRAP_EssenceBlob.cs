/// <summary>
/// EssenceBlob subclass whose behaviour all comes from the base class.
/// </summary>
public class WRAP_EssenceBlob : EssenceBlob {
    public WRAP_EssenceBlob() { }
}
