/// <summary>
/// The avatar sizes of a Steam profile; the values index SteamXMLResolver's XPath table.
/// </summary>
public enum SteamAvatarImageSizes {
    Icon = 0,
    Medium = 1,
    Full = 2
}
