/// <summary>
/// SurfaceCrawler subclass that adds nothing beyond a parameterless constructor.
/// </summary>
public class WRAP_SurfaceCrawler : SurfaceCrawler {
    public WRAP_SurfaceCrawler() { }
}
