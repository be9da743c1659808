using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Walks the character through a list of points inside its nav graph, turning its heading to the
/// direction of travel; the done callback runs on arrival (not when the walk is stopped).
/// </summary>
public class CharacterMover : MonoBehaviour {
	// Closer than this the character is already there
	private const float sameLocationThreshold = 0.1f;
	// Destinations outside the graph are moved this far inside it
	private const float edgeOffset = 0.1f;

	public GraphProvider navGraph;
	public float speed = 3f;

	private List<Vector2> path = new List<Vector2>();
	private Action onDone;

	public bool isMoving {
		get {
			return path.Count > 0;
		}
	}

	public void SetGraph(GraphProvider provider) {
		navGraph = provider;
	}

	public bool WarrantsMove(Vector2 destination) {
		return (InsideGraph(destination) - transform.GetPosition2D()).magnitude > sameLocationThreshold;
	}

	/// <summary>
	/// Straight when the line stays inside the graph, else through the pathfinder's nodes, cutting
	/// every corner the line of sight allows.
	/// </summary>
	public void MoveToPoint(Vector2 destination, Action onDone) {
		Vector2 start = transform.GetPosition2D();
		Vector2 end = InsideGraph(destination);
		Graph graph = navGraph != null ? navGraph.GetGraph() : null;
		if (graph == null || graph.LineInsideGraph(start, end)) {
			Follow(new List<Vector2> { end }, onDone);
			return;
		}
		List<Vector2> nodes = new GraphPathfinder(graph.nodes).GetPath(start, end);
		nodes.Add(end);
		List<Vector2> points = new List<Vector2>();
		for (int i = 0; i < nodes.Count; i++) {
			// Skip to the farthest node still in sight
			int j = nodes.Count - 1;
			while (j > i && !graph.LineInsideGraph(start, nodes[j])) {
				j--;
			}
			start = nodes[j];
			points.Add(start);
			i = j;
		}
		Follow(points, onDone);
	}

	public void FollowHardcodedPath(Vector2[] points, Action onDone) {
		Teleport(points[0]);
		Follow(new List<Vector2>(points), onDone);
	}

	public void Teleport(Vector2 point) {
		transform.SetPosition2D(point);
	}

	public void StopMovement() {
		path.Clear();
		onDone = null;
	}

	private void Follow(List<Vector2> points, Action onDone) {
		path = points;
		this.onDone = onDone;
	}

	private Vector2 InsideGraph(Vector2 point) {
		return navGraph == null ? point : navGraph.GetGraph().EnsurePointInsideGraph(point, edgeOffset);
	}

	void Update() {
		if (path.Count == 0) {
			return;
		}
		Vector2 position = transform.GetPosition2D();
		Vector2 toTarget = path[0] - position;
		CharacterPerspectiveHandler perspective = GetComponent<CharacterPerspectiveHandler>();
		// The vertical modifier shortens the step the more vertical it is, keeping its direction
		Vector2 direction = toTarget.normalized;
		float modifier = perspective != null ? perspective.verticalSpeedModifier : 1f;
		Vector2 step = direction * speed * Time.deltaTime * new Vector2(direction.x, direction.y * modifier).magnitude;

		CharacterHeading heading = GetComponent<CharacterHeading>();
		if (heading != null && toTarget.magnitude > 0.001f) {
			heading.SetHeading(UVector2.GetHeading(toTarget));
		}

		// The margin keeps a last step too small to normalise from stalling short of the point
		if (step.magnitude + 0.001f < toTarget.magnitude) {
			transform.SetPosition2D(position + step);
			return;
		}
		transform.SetPosition2D(path[0]);
		path.RemoveAt(0);
		if (path.Count == 0 && onDone != null) {
			Action done = onDone;
			onDone = null;
			done();
		}
	}
}
