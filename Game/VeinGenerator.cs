using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Grows a random vein tree from this object: node 1 is the root here, and each further node
/// branches off a random earlier one, segmentLength away in the y/z plane.
/// </summary>
public class VeinGenerator : MonoBehaviour {
	public int nodeCount = 20;
	public float segmentLength = 1.0f;
	
	public VeinTree tree;
	
	protected void Awake() {
		List<VeinNode> nodes = new List<VeinNode>();
		nodes.Add(new VeinNode(transform.position, 1));
		for (int id = 2; id <= nodeCount; id++) {
			VeinNode parent = nodes[Random.Range(0, nodes.Count)];
			float angle = Random.Range(0, 2 * Mathf.PI);
			VeinNode node = new VeinNode(parent.position + new Vector3(0, Mathf.Sin(angle), Mathf.Cos(angle)) * segmentLength, id);
			node.parentId = parent.Id;
			nodes.Add(node);
		}
		tree = VeinTree.BuildTree(nodes);
	}
	
	protected void OnDrawGizmos() {
		if (tree != null) {
			Draw(tree);
		}
	}
	
	private void Draw(VeinTree branch) {
		foreach (VeinTree child in branch.children) {
			Gizmos.DrawLine(branch.node.position, child.node.position);
			Draw(child);
		}
	}
}
