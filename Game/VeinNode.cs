using UnityEngine;

/// <summary>
/// A point of a vein; parentId is the Id of the node it grows from, 0 for the root.
/// </summary>
public class VeinNode {
	public Vector3 position;
	public int Id;
	public int parentId;
	
	public VeinNode(Vector3 position, int id) {
		this.position = position;
		Id = id;
	}
}
