using System.Collections.Generic;
using UnityEngine;

public class GraphPathfinder
{
	private NodeList nodes;
	
	public GraphPathfinder (List<Node> nodes) {
		this.nodes = new NodeList();
		
		this.nodes.AddRange(nodes);
	}
	
	/// <summary>
	/// Start and end snap to the nearest graph nodes, so the path runs between nodes, not the exact
	/// points.
	/// </summary>
	public List<Vector2> GetPath(Vector2 start, Vector2 end) {
		// First find the appropriate nodes to start and end at
		Node startNode = FindNearestNode(start);
		Node endNode = FindNearestNode(end);
		
		// Find the shortest path
		return DerpStar(startNode, endNode);
	}
	
	/// <summary>
	/// Best-first search ranking open nodes by distance so far plus straight-line distance to the
	/// end node.
	/// </summary>
	private List<Vector2> DerpStar(Node startNode, Node endNode) {
		Dictionary<Node, float> dist = new Dictionary<Node, float>(nodes.Count);
		// Q refers to the shared node list, not a copy.
		NodeList Q = nodes;
		Dictionary<Node, Node> prev = new Dictionary<Node, Node>(nodes.Count);
		
		foreach (Node v in Q) {
			prev[v] = null;
			dist[v] = float.PositiveInfinity;
		}
		
		List<Node> open = new List<Node>();
		List<Node> closed = new List<Node>();
		
		open.Add(startNode);
		
		dist[startNode] = 0f;
		
		while (open.Count > 0) {
			// Find point with min dist
			Node v = null;
			float min = float.PositiveInfinity;
			foreach (Node node in open) {
				float distanceToEnd = Vector2.Distance(endNode.position, node.position);
				if (dist[node] + distanceToEnd < min) {
					min = dist[node] + distanceToEnd;
					
					v = node;
				}
			}
			
			// If open empties without reaching the end, prev is null along the way and the walk
			// back below gives an empty path.
			if (v == endNode) {
				break;
			}
			
			// Closed nodes are never reopened, so a shorter route to them found later is ignored.
			open.Remove(v);
			closed.Add(v);
			
			// Go over all the edges
			foreach (Edge edge in v.edges) {
				
				// Check if the end node is in the closed ones
				if (closed.Contains(edge.endNode)) {
					continue;
				}
				
				// If not add it to open if it's not already there
				if (!open.Contains(edge.endNode)) {
					open.Add(edge.endNode);
				}
				
				// Get distance of the end of the edge
				float alt = dist[v] + edge.cost;
				
				// Find shortest editing it if needed
				if (alt < dist[edge.endNode]) {
					dist[edge.endNode] = alt;
					prev[edge.endNode] = v;
				}
			}
		}
		
		List<Vector2> points = new List<Vector2>();
		Node n = endNode;
		
		// Follows prev back from the end node; the list is built backwards and then reversed.
		while (n != startNode) {
			points.Add(n.position);
			n = prev[n];
			if (n == null) {
				return new List<Vector2>();
			}
		}
		points.Add(n.position);
		
		points.Reverse();
		
		return points;
	}
	
	// Find the node nearest to the given position
	private Node FindNearestNode (Vector2 position)
	{
		// An empty node list throws here.
		Node nearest = nodes[0];
		float minDistance = float.MaxValue;
		
		// Find nearest and edit distance to it
		foreach (Node node in nodes) {
			float distance = Vector2.Distance(position, node.position);
			
			if (minDistance > distance) {
				nearest = node;
				minDistance = distance;
			}
		}
		
		return nearest;
	}
	
	// Created just to avoid typing List<Node> everywhere
	private class NodeList : List<Node>{
	}
}
