/*
 * Holds the walkable-area data: nodes joined by one-way weighted edges, plus a Polygon that bounds
 * the area. Graph passes its inside and closest-point questions to that polygon. GraphProvider is
 * how scene components hand over a graph.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

// This class encapsulates the data needed for the walking scripts
[Serializable]
public class Edge {
	public Node endNode { get; private set; }
	public float cost { get; private set; }
	
	public Edge(Node endNode, float cost) {
		this.endNode = endNode;
		this.cost = cost;
	}
}

public class Graph {
	public List<Node> nodes { get; private set; }
	public Polygon polygon { get; private set; }
	
	public Graph (List<Node> nodes, Polygon polygon) {
		this.nodes = nodes;
		this.polygon = polygon;
	}
	
	/// <summary>
	/// A point already inside is returned unchanged. Otherwise it is moved to the closest point on
	/// the polygon edge, with the given offset passed to the polygon.
	/// </summary>
	public Vector2 EnsurePointInsideGraph(Vector2 point, float offset) {
		if (polygon.PointInside(point)) {
			return point;
		}
		
		return polygon.PointOnEdgeClosest(point, offset);
	}
	
	/// <summary>
	/// Unlike EnsurePointInsideGraph, this projects onto the edge even when the point is inside.
	/// </summary>
	public Vector2 EnsureEdgePointInside(Vector2 point, float offset) {
		return polygon.PointOnEdgeClosest(point, offset);
	}
	
	public bool LineInsideGraph(Vector2 start, Vector2 end) {
		return polygon.LineInside(start, end);
	}
}

public abstract class GraphProvider : MonoBehaviour {
	
	public abstract Graph GetGraph();
}

[Serializable]
public class Node {
	public Vector2 position { get; private set; }
	/// <summary>
	/// The setter is public so that a builder can create all the nodes first and link them
	/// afterwards.
	/// </summary>
	public List<Edge> edges { get; set; }

	public Node(Vector2 position) {
		this.position = position;
		this.edges = new List<Edge>();
	}
	
	public Node(Vector2 position, List<Edge> edges) {
		this.position = position;
		this.edges = edges;
	}
}
