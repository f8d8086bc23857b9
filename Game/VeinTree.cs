/*
 * Turns a flat list of VeinNode records linked by parentId into a tree. The root is the last node
 * whose parentId is 0, or a node built from Vector3.zero and int.MaxValue when none has that
 * parentId.
 */
using UnityEngine;
using System.Collections.Generic;

public class VeinTree
{
		public VeinNode node;
		public List<VeinTree> children;
	
		public VeinTree (VeinNode node) {
				this.node = node;
				children = new List<VeinTree> ();
		}
	
		public static VeinTree BuildTree (List<VeinNode> nodes)
		{
				VeinNode root = new VeinNode (Vector3.zero, int.MaxValue);
				foreach (VeinNode node in nodes) {
						if (node.parentId == 0) {
								root = node; // We have found a root node
						}
				}
	
				return BuildTreeStep (root, nodes);
		}
	
		private static VeinTree BuildTreeStep (VeinNode current, List<VeinNode> all)
		{
				VeinTree branch = new VeinTree (current);
				foreach (VeinNode node in all) {
						// Attaches every node whose parentId matches this Id, scanning the full
						// list each time; parent links must not form a cycle, or the recursion
						// never ends.
						if (node.parentId == current.Id) {
								branch.children.Add (BuildTreeStep (node, all));
						}
				}
		
				return branch;
		}
	
}
