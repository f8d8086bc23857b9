using UnityEngine;

/// <summary>
/// Gets the loaded asset back with the id and position the load was asked for with.
/// </summary>
public delegate void LoadCallbackEx(Object loaded, string id, Vector3 pos);
