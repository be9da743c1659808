/*
 * Builds a walk graph from the first path of the attached PolygonCollider2D. Each vertex becomes a
 * node linked to the vertices before and after it around the ring, with edge costs equal to the
 * straight-line distance. The graph is rebuilt in Awake and again on every gizmo draw in the
 * editor.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(PolygonCollider2D))]
public class PolygonGraphContainer : GraphProvider {
	public Graph graph;
	
	public override Graph GetGraph() {
		return graph;
	}
	
	void Awake() {
		RebuildGraph();
	}
	
	void OnDrawGizmosSelected() {
		RebuildGraph();
		
		Gizmos.color = Color.red;
		// This draws a red sphere of radius 1 at the first node. The colour becomes white after
		// the first node that has edges, so only that node's edges are drawn in red.
		Gizmos.DrawWireSphere(graph.nodes[0].position, 1);
		
		foreach (Node node in graph.nodes) {
			if (null != node.edges) {
				foreach (Edge edge in node.edges) {
					Gizmos.DrawLine(node.position, edge.endNode.position);									
				}
				Gizmos.color = Color.white;
			}
		}
	}
	
	// This adds lines around the geometry of the polygon collider attached to the object
	private void RebuildGraph() {
		
		PolygonCollider2D collider = GetComponent<PolygonCollider2D>();
		
		List<Node> nodes = new List<Node>();
		
		Vector2 offset = new Vector2(transform.position.x, transform.position.y);
		
		// The collider points are local, and only the transform's x and y position is added to
		// them. Rotation and scale are not applied.
		Vector2[] polygonPoints = collider.GetPath(0); //polygon always has one 'path' at index 0. Extensions may exist in other systems
		
		for (int i = 0; i < polygonPoints.Length; i ++) {
			polygonPoints[i] += offset;
		}
		
		foreach (Vector2 point in polygonPoints) {
			nodes.Add(new Node(point));
		}
		
		List<Edge> edges = new List<Edge>();
		
		// The first node links to the second and wraps around to the last. This needs at least two
		// points, because nodes[1] is read.
		edges.Add(new Edge(nodes[1], Vector2.Distance(nodes[1].position, nodes[0].position)));
		edges.Add(new Edge(nodes.GetLast(), Vector2.Distance(nodes.GetLast().position, nodes[0].position)));
		
		nodes[0].edges = edges;
		
		edges = new List<Edge>();
		
		edges.Add(new Edge(nodes[0], Vector2.Distance(nodes[0].position, nodes.GetLast().position)));
		// The last node links back to the first and to the one before it. For three points this
		// closes a triangle.
		edges.Add(new Edge(nodes[nodes.Count - 2], Vector2.Distance(nodes[nodes.Count - 2].position, nodes.GetLast().position)));
		
		nodes.GetLast().edges = edges;
		
		// Middle nodes connect to their neighbours
		for (int i = 1; i < nodes.Count - 1; i ++) {
			edges = new List<Edge>();
			
			edges.Add(new Edge(nodes[i - 1], Vector2.Distance(nodes[i].position, nodes[i - 1].position)));
			edges.Add(new Edge(nodes[i + 1], Vector2.Distance(nodes[i].position, nodes[i + 1].position)));
			
			nodes[i].edges = edges;
		}
		
		List<Vector2> poly = new List<Vector2>();
		poly.AddRange(polygonPoints);
		var holes = new List<List<Vector2>>();

		// The bounding polygon is made with an empty list of holes.
		graph = new Graph(nodes, new Polygon(poly, holes));
	}
}
