/// <summary>
/// A callback that receives an NpcController, run at a point the caller chooses.
/// </summary>
public delegate void ControllerDelegate(NpcController ctrl);
