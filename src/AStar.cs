using System;
using System.Collections.Generic;

/// <summary>
///		Implements the A* algorithm allowing you to define you own sub class to deal with your game specific rules
///		and heuristics
/// </summary>
public class AStar <T> where T : AStar<T>.IAStarData
{
	/// <summary>
	///		Abstract base class for the user specific node data contained within each node of the A* search tree
	///		the user must implement their own node data sub class to deal with their own game specific searching criteria.
	///		This sub class must deal with the:
	///			1) user defined heuristic
	///			2) check for the goal state
	///			3) determining successor nodes and calling the AddSuccessors method
	///			4) dealing with false paths on the returned A* solution (for example with Hex paths)
	/// </summary>
	public abstract class IAStarData
	{
		#region Interface To Implement
		public abstract bool 	IsSameState( T data ); 					///< Determine if 2 states are identical
		public abstract float 	GetHeuristic( T data ); 				///< Return the heuristic for the current state
		public abstract float 	GetCost( T data ); 						///< Get the cost to move between states
		public abstract bool 	IsGoal( T data ); 						///< Is this the goal state
		public abstract void	GetSuccessors( AStar<T> aStar, T parentState ); 		///< Add all the valid successor states via the AddSuccessor method
		#endregion
	}

	/// <summary>
	///		Internal node structure which contains:
	///			1) the user specific data
	///			2) links for the A* search tree. These can be used to return solution via the 'GetSolutionStart' etc methods
	///			3) data to help find the shortest path
	/// </summary>
	public class Node
	{
		public T		m_data;					///< User specific data - derived from IData and implements game specific state info
		public Node		m_parent;				///< Parent node within the A* search tree - used to get solution via 'GetSolutionStart' etc methods
		public Node		m_child;				///< Child node within the A* search tree - used to get solution via 'GetSolutionStart' etc methods
		public float	m_cost;					///< Cost from the start node
		public float	m_heuristic;			///< Heuristic returned by the user implemented method within there node data ('IData')
		public float	m_costPlusHeuristic;	///< Cost plus the herustic
							
		public Node()
		{
			m_parent = m_child = null;
			m_cost = m_heuristic = m_costPlusHeuristic = 0.0f;
		}
	}

	/// <summary>
	///		Status of the current search - has the search succeeded, failed or still currently searching
	/// </summary>
	public enum StatusType
	{
		None,
		Searching,
		Succeeded,
		Failed,
		Num
	}
	
	/// <summary>
	///		Class with deals with the searching of the successor nodes and finding the shortest path
	///		just stores the cost and pointer to the node
	/// </summary>
	public class CostNodePair
	{
		public float 	m_cost;
		public Node	m_node;
	
		public CostNodePair( float cost, Node node ) 
		{
			m_cost = cost;
			m_node = node;
		}
	}

	// Member data
	List<CostNodePair>	m_openList;				///< Nodes which need checking for there successors
	List<Node>			m_closedList;			///< Nodes which have already been checked for there successors
	List<Node>			m_successorList;		///< The successor nodes of the node currently being checked - they are added to the opened list at the end of the A* Step method.
	Node				m_startNode;			///< Start node of the A* search
	Node				m_goalNode;				///< End node or goal node of the A* search
	Node 				m_currSolutionNode; 	///< Current node when traversing back the solution path

	StatusType 			m_status;				///< Current status of the A* node - i.e. searching, succeeded or failed
	int					m_numSteps;				///< Number of steps so far searched   

	/// <summary>
	///		Constructor
	/// </summary>
	public AStar()
	{
		// Not searching yet
		m_status = StatusType.None;
		m_currSolutionNode = null;
		m_startNode = null;
		m_goalNode = null;
	}

	/// <summary>
	///		Add the start and end node state data prior to peforming the search
	/// </summary>
	/// <param name="startData">Start data.</param>
	/// <param name="goalData">Goal data.</param>
	public void SetStartAndGoalStateData( T startData, T goalData )
	{
		// Init the class ready for a search
		m_status = StatusType.Searching;
		m_numSteps = 0;
		
		// Create start and goal node 
		m_startNode = NewNode();
		m_goalNode = NewNode();
	
		// Copy over the data from the calle
		m_startNode.m_data = startData;
		m_goalNode.m_data = goalData;
			
		// The start pass
		m_startNode.m_cost = 0.0f;
		m_startNode.m_heuristic = m_startNode.m_data.GetHeuristic( m_goalNode.m_data );
		m_startNode.m_costPlusHeuristic = m_startNode.m_cost + m_startNode.m_heuristic;
		m_startNode.m_parent = null;

		// Create the open and closed lists
		m_openList = new List<CostNodePair>();
		m_closedList = new List<Node>();
		m_successorList = new List<Node>();
		
		// Add the start state
		m_openList.Add( new CostNodePair( m_startNode.m_costPlusHeuristic, m_startNode ) );
	}

	/// <summary>
	///		Step 1 iteration within the A* path finding alogrithm
	/// </summary>
	public AStar<T>.StatusType Step()
	{
		// If we have already finished searching and either failed or succeeded there is no point in running the search again
		if( (m_status == StatusType.Succeeded) || (m_status == StatusType.Failed) )
		{
			return m_status;
		}
			
		// Check if there are any nodes left on the open list. This means we are
		// unable to find any successors from the current position
		if( m_openList.Count <= 0 )
		{
			m_status = StatusType.Failed;
			return m_status;
		}

		// Step the A* search iteration
		m_numSteps++;
		
		// Get the shortest distance
		float			cost;
		CostNodePair	foundOpenList = null;
		// The open list is scanned linearly for the lowest cost plus heuristic, so each step costs
		// O(n) in the open list size; a pair whose value is 1e7 or above is never picked.
		float			minCost = 1e7f;
		foreach( CostNodePair openList in m_openList )
		{
			if( openList.m_cost < minCost )
			{
				minCost = openList.m_cost;
				foundOpenList = openList;
			}
		}
		
		// If every open entry has a cost of 1e7 or more, foundOpenList stays null and this line
		// throws.
		Node currentNode = foundOpenList.m_node;
		m_openList.Remove( foundOpenList );

		// Check for the goal state (have we reached the goal?)
		if( currentNode.m_data.IsGoal( m_goalNode.m_data ) )
		{
			// The goal node takes the matching node's parent and data, so the solution ends on the
			// state that satisfied IsGoal rather than the goal data passed in.
			m_goalNode.m_parent = currentNode.m_parent;
			m_goalNode.m_data = currentNode.m_data;

			// Create the solution by traversing back up the tree
			if( currentNode != m_startNode )
			{
				// Reverse the solution tree read for easy traverseability
				Node child = m_goalNode;
				Node parent = m_goalNode.m_parent;
				// Walks from the goal back to the start, setting each parent's m_child so
				// GetSolutionNext can walk forward; this relies on the parent chain reaching
				// m_startNode.
				do
				{
					parent.m_child = child;
					child = parent;
					parent = parent.m_parent;
				}
				while( child != m_startNode );
			}

			m_status = StatusType.Succeeded;
			return m_status;
		}
		
		// Get all the successor states
		m_successorList.Clear();
		// The parent's state is passed so GetSuccessors can skip stepping straight back; the start
		// node has no parent, so null is passed.
		currentNode.m_data.GetSuccessors( this, (currentNode.m_parent != null ? currentNode.m_parent.m_data : null) );
		           
		// For each successor in the successor list
		foreach( Node successor in m_successorList )
		{
			// Cost is the parent's cost plus the move cost; a parent at cost 3 with a move cost of
			// 2 gives 5.
			cost = currentNode.m_cost + currentNode.m_data.GetCost( successor.m_data );
			
			// Open list step 1: check if this node is already on the open list AND the new node is worse - if so ignore
			foundOpenList = null;
			foreach( CostNodePair openListItem in m_openList )
			{
 				if( openListItem.m_node.m_data.IsSameState( successor.m_data ) )
 				{
 					foundOpenList = openListItem;
 					break;
 				}
 			}
			if( foundOpenList != null )
			{
				// If the node on the open list is better than the current just ignore the new one
				// Otherwise remove the open node from the opened list and sill add the new node to the listst
				if( foundOpenList.m_node.m_cost <= cost )
				{
					continue;
				}
				else
				{
					m_openList.Remove( foundOpenList );
				}
			}
            
			// Closed list step 2: check if this node is already on the closed list AND the node is worse - if so ignore
 			Node foundClosedList = null;
 			foreach( Node closedListItem in m_closedList )
 			{
 				if( closedListItem.m_data.IsSameState( successor.m_data ) )
				{
					foundClosedList = closedListItem;
					break;
				}
			}
			if( foundClosedList != null )
			{
				// if the node on the closed list is better than the current just ignore the new one
				// Otherwise remove the closed node from the closed list and add the new node to the list ( coming up next )
				if( foundClosedList.m_cost <= cost )
				{
					continue;
				}
				else
				{
					m_closedList.Remove( foundClosedList );
				}
			}
            
			// Add this unseen node to the open list
			successor.m_parent = currentNode;
			successor.m_cost = cost;
			successor.m_heuristic = successor.m_data.GetHeuristic( m_goalNode.m_data );
			successor.m_costPlusHeuristic = successor.m_cost + successor.m_heuristic;
			// The open list is keyed on cost plus heuristic, copied into the pair when it is
			// added.
			m_openList.Add( new CostNodePair( successor.m_costPlusHeuristic, successor ) );
		}
            
		// Add the node we just done to the closed list
		m_closedList.Add( currentNode );

		return m_status;
	}

	/// <summary>
	///		Add a successor state by passing in the raw data
	/// </summary>
	/// <param name="data">User game specific data derived from IData.</param>
	public void AddSuccessor( T data )
	{
		// NewNode always returns a new Node, so the null check never fails.
		Node successorNode = NewNode();
		if( successorNode != null )
		{
			successorNode.m_data = data;
			
			m_successorList.Add( successorNode );
		}
	}

	/// <summary>
	///		Add a successor state by passing in a Node
	/// </summary>
	/// <param name="node">User game specific node.</param>
	public void AddSuccessor( Node node )
	{
		if( node != null )
		{
			m_successorList.Add( node );
		}
	}

	/// <summary>
	///		Get the start state in the found A* solution tree
	/// </summary>
	/// <returns>The start node.</returns>
	public T GetSolutionStart()
	{
		// Get the first node
		m_currSolutionNode = m_startNode;
		if( m_startNode != null )
		{
			return m_startNode.m_data;
		}
		return null;
	}

	/// <summary>
	///		Get the next node in the A* solution list starting from the start and going forward 1 element in
	///		list the for each call
	/// </summary>
	/// <returns>The solution next.</returns>
	public T GetSolutionNext()
	{
		// Get the next node
		if( (m_currSolutionNode != null) && (m_currSolutionNode.m_child != null) )
		{
			Node currentNode = m_currSolutionNode.m_child;
			m_currSolutionNode = currentNode;
			return currentNode.m_data;
		}
		return null;
	}

	/// <summary>
	/// Get the end/goal state in the found A* solution tree
	/// </summary>
	/// <returns>The solution end.</returns>
	public T GetSolutionEnd()
	{
		// Get the last node
		m_currSolutionNode = m_goalNode;
		if( m_goalNode != null )
		{
			return m_goalNode.m_data;
		}
		return null;
	}
	
	/// <summary>
	///		Get the previous node in the A* solution list starting from the end and going backward 1 element in
	///		list the for each call
	/// </summary>
	/// <returns>The solution previous.</returns>
	public T GetSolutionPrev()
	{
		// Get the previous node
		if( (m_currSolutionNode != null) && (m_currSolutionNode.m_parent != null) )
		{
			Node currentNode = m_currSolutionNode.m_parent;
			m_currSolutionNode = currentNode;
			return currentNode.m_data;
		}
		return null;
	}

	/// <summary>
	///		Create a new node
	/// </summary>
	/// <returns>The node.</returns>
	public Node NewNode()
	{
		Node node = new Node();
		return node;
	}
}
