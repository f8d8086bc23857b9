/// <summary>
/// The buttons GenernalMsgWnd shows: OK alone, or Yes and No.
/// </summary>
public enum GenernalMsgWndType
{
    OK,
    YesNo
}
