/// <summary>
/// Called once the localised texts have arrived, so labels can look theirs up.
/// </summary>
public delegate void SetUILabelText();
