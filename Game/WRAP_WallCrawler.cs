/// <summary>
/// WallCrawler subclass with no members of its own besides an empty constructor.
/// </summary>
public class WRAP_WallCrawler : WallCrawler {
    public WRAP_WallCrawler() { }
}
