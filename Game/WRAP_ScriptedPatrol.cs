/// <summary>
/// ScriptedPatrol subclass with only a public parameterless constructor.
/// </summary>
public class WRAP_ScriptedPatrol : ScriptedPatrol {
    public WRAP_ScriptedPatrol() { }
}
