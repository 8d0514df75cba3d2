/*
 * Plans a route over a Path's node graph by running an A* search whose states each wrap one path
 * node. FindRouteFromTo maps the start and end positions to nodes, seeds the planner's single
 * AStar instance with start and goal states, steps it until it stops searching, then walks the
 * solution into a Route that ends at the exact end position. While searching, each
 * RoutePlannerSearchState reaches back through its planner to allocate successor nodes from that
 * same AStar instance, so every state must be initialized with the planner that owns the search.
 * Step cost is segment length scaled by the destination node's multiplier, and the heuristic is
 * straight-line distance to the goal node.
 */
using UnityEngine;

// http://en.wikipedia.org/wiki/A*_search_algorithm
public class RoutePlanner
{
	/////////////////////////////////////////////////////////////
	public class RoutePlanProperties
	{
		public Path			m_path;
		public PathNode		m_node;

		////////////////////////////////////
		~RoutePlanProperties()
		{
			m_path = null;
			m_node = null;
		}

		////////////////////////////////////
		public void Clear()
		{
			m_node = null;
			m_path = null;
		}

		////////////////////////////////////
		public void SetValue (Path path, PathNode node)
		{
			m_path = path;
			m_node = node;
		}

		/// <summary>
		/// Two properties match when they hold the same node reference; the path is not compared.
		/// </summary>
		public bool IsEqual (RoutePlanProperties otherProperties)
		{
			return (m_node == otherProperties.m_node);
		}

		public PathNode PathNode
		{
			get
			{
				return m_node;
			}
		}
	}

	/////////////////////////////////////////////////////////////
	public class RoutePlannerSearchState : AStar<RoutePlannerSearchState>.IAStarData
	{
		/// <summary>
		/// Shared by reference with whoever passed it to the two-argument Initialize, not copied.
		/// </summary>
		public RoutePlanProperties			m_properties;
		/// <summary>
		/// Needed by GetSuccessors to reach the planner's AStar node pool.
		/// </summary>
		public RoutePlanner			m_routePlanner;

		////////////////////////////////////
		public void Initialize (RoutePlanner routePlanner)
		{
			m_routePlanner = routePlanner ;
			// Reuses an existing properties object and only clears it, so a pooled state keeps its
			// allocation but loses its old path and node.
			if (m_properties == null)
			{
				m_properties = new RoutePlanProperties();
			}
			m_properties.Clear();
		}

		////////////////////////////////////
		public void Initialize (RoutePlanner routePlanner, RoutePlanProperties properties)
		{
			// Stores the given properties object itself, so later changes to it through other
			// references show up in this state.
			m_routePlanner = routePlanner ;
			m_properties = properties;
		}

		////////////////////////////////////
		public override bool IsSameState (RoutePlannerSearchState otherState)
		{
			return m_properties.IsEqual (otherState.m_properties);
		}

		////////////////////////////////////
		public override bool IsGoal (RoutePlannerSearchState goalState)
		{
			// Goal is reached by node identity alone, matching IsSameState.
			if (m_properties.m_node == goalState.m_properties.m_node)
			{
				return true;
			}
			return false;
		}

		////////////////////////////////////
		public override float GetHeuristic (RoutePlannerSearchState goalState)
		{
			// A missing node on either side gives a heuristic of 0, which leaves the search
			// ordered by cost alone.
			if (m_properties.m_node == null || goalState.m_properties.m_node == null)
			{
				return 0;
			}

			return Vector3.Distance (m_properties.m_node.Position, goalState.m_properties.m_node.Position);
		}

		////////////////////////////////////
		public override float GetCost (RoutePlannerSearchState successor)
		{
			// Example: nodes 3 units apart and a successor multiplier of 2 give a cost of 6; the
			// multiplier of the node being entered is used, not this one's.
			float dist = Vector3.Distance (m_properties.m_node.Position, successor.m_properties.m_node.Position);
			dist *= successor.m_properties.m_node.m_costMultiplier;
			return dist;
		}

		////////////////////////////////////
		public override void GetSuccessors (AStar<RoutePlannerSearchState> aStar, RoutePlannerSearchState parentState)
		{
			// Get all the connectors that contain this node
			foreach (PathSegment pathSegment in m_properties.m_path.Segments)
			{
				// Scans every segment of the path and keeps those touching this node, so each
				// matching segment yields one neighbour.
				if (pathSegment.Node0 == m_properties.m_node || pathSegment.Node1 == m_properties.m_node)
				{
					RoutePlanProperties properties = new RoutePlanProperties();

					// Set the other node as the state
					if (pathSegment.Node0 == m_properties.m_node)
					{
						properties.SetValue(m_properties.m_path, pathSegment.Node1);
					}
					else
					{
						properties.SetValue(m_properties.m_path, pathSegment.Node0);
					}

					// Create the new node
					AStar<RoutePlannerSearchState>.Node searchNode = m_routePlanner.m_aStarSearch.NewNode();
					// Returning here drops this neighbour and any later ones for this expansion.
					if (searchNode == null)			// we've reached the max number of nodes in the node pool ( ALL_NODES_MAX )
					{
						return;
					}

					// Each successor gets a new state with its own properties, all bound to the
					// same planner.
					searchNode.m_data = new RoutePlannerSearchState();
					searchNode.m_data.Initialize(m_routePlanner, properties);

					// Add it as a valid successor
					m_routePlanner.m_aStarSearch.AddSuccessor(searchNode);
				}
			}
		}
	}

	/////////////////////////////////////////////////////////////
	public RoutePlanner(Character character)
	{
		// Constructing the planner creates its AStar instance, which every search it runs then
		// reuses.
		m_aStarSearch = new AStar<RoutePlannerSearchState>();
	}

	////////////////////////////////////
	~RoutePlanner()
	{
		m_aStarSearch = null;
	}

	/////////////////////////////////////////////////////////////
    public bool FindRouteFromTo (Vector3 startPosition, Vector3 endPosition, Path path, out Route route)
	{
		PathNode startNode;
		PathNode endNode;

		// When path tests false, both nodes stay null and the overload below takes its no-path
		// branch.
		if (path)
		{
			startNode = path.GetNodeFromClosestSegmentFromPosition(startPosition);
			endNode = path.GetNodeFromClosestSegmentFromPosition(endPosition);
		}
		else
		{
			startNode = null;
			endNode = null;
		}

		return FindRouteFromTo(startPosition, endPosition, startNode, endNode, path, out route);
	}

	/////////////////////////////////////////////////////////////
    public bool FindRouteFromTo (Vector3 startPosition, Vector3 endPosition, PathNode startNode, PathNode endNode, Path path, out Route route)
	{
		// Whatever happens, the caller receives a newly constructed Route.
		route = new Route ();

		if (path)
		{
			AStar<RoutePlannerSearchState>.StatusType status;

			// Create a start state
			RoutePlanner.RoutePlanProperties startState = new RoutePlanner.RoutePlanProperties();
			RoutePlanner.RoutePlanProperties goalState = new RoutePlanner.RoutePlanProperties();
			startState.SetValue(path, startNode);
			goalState.SetValue(path, endNode);

			// Set Start and goal states
			RoutePlannerSearchState startSearchState = new RoutePlannerSearchState ();
			RoutePlannerSearchState goalSearchState = new RoutePlannerSearchState ();
			startSearchState.Initialize(this, startState);
			goalSearchState.Initialize(this, goalState);
			// Resets the reused AStar instance to this query's start and goal before any Step
			// call.
			m_aStarSearch.SetStartAndGoalStateData(startSearchState, goalSearchState);

			// Start searching!
			do
			{
				// Runs the whole search in one call; the loop ends on any status other than
				// Searching.
				status = m_aStarSearch.Step ();
			}
			while (status == AStar<RoutePlannerSearchState>.StatusType.Searching);
			// Any other final status falls through to return false with the route left as
			// constructed.
			if (status == AStar<RoutePlannerSearchState>.StatusType.Succeeded)
			{
				// FOUND SOLUTION!
				route.Clear();
				// The end state is captured first so the walk can recognise and skip it.
				RoutePlannerSearchState endState = m_aStarSearch.GetSolutionEnd ();
				RoutePlannerSearchState state = m_aStarSearch.GetSolutionStart ();

				// The walk runs from the start state to the end state; the start node's position
				// is added, not the raw start position.
				while (state != null)
				{
					// Skip the end state, because the exact end position is added afterwards
					if (state != endState)
					{
						route.AddPoint (state.m_properties.PathNode.Position);
					}

					state = m_aStarSearch.GetSolutionNext ();
				}

				// Example: a solution A, B, C produces points A, B, then endPosition in place of
				// C.
				route.AddPoint (endPosition);
				return true;
			}
		}
		else
		{
			// No path... accept the direct route
			route.Clear ();
			// With no path the route is the single end point, reported as success.
			route.AddPoint (endPosition);
			return true;
		}

		return false;
	}

	/// <summary>
	/// One search object per planner, so two routes cannot be planned at once through the same
	/// planner.
	/// </summary>
	private AStar<RoutePlannerSearchState> m_aStarSearch;
	private Path m_path;
}
