using UnityEngine;
using System;
using System.Collections.Generic;
[AddComponentMenu("Path/Path")]
public class Path : Base {
    public Color m_nodeColor = Color.blue;
    public Color m_nodeSelectedColor = Color.blue;
    public Color m_segmentColor = Color.yellow;
    public Color m_segmentSelectedColor = Color.yellow;
    private List<PathNode> m_nodes;
    private List<PathSegment> m_segments;
    private List<PathNode> m_spawnStartNodes;
    private List<PathNode> m_spawnEndNodes;
    private List<PathNode> m_gameStartNodes;
    public override void Awake() {
        base.Awake();
        m_nodes = new List<PathNode>();
        m_spawnStartNodes = new List<PathNode>();
        m_spawnEndNodes = new List<PathNode>();
        m_gameStartNodes = new List<PathNode>();
        m_segments = new List<PathSegment>();
        // search all of the objects with the nodes and segments.
        foreach( Transform t in transform ) {
            PathNode node = t.GetComponent<PathNode>();
            if( node ) {
                node.m_color = m_nodeColor;
                node.m_selectedColor = m_nodeSelectedColor;
                m_nodes.Add( node );
                // A node can carry several flags and then sits in more than one spawn list.
                if( node.m_spawnStart ) m_spawnStartNodes.Add( node );
                if( node.m_spawnEnd ) m_spawnEndNodes.Add( node );
                if( node.m_gameStart ) m_gameStartNodes.Add( node );
            }
            PathSegment segment = t.GetComponent<PathSegment>();
            if( segment ) {
                segment.m_color = m_segmentColor;
                segment.m_selectedColor = m_segmentSelectedColor;
                m_segments.Add( segment );
            }
        }
    }
    public override void OnDestroy() {
        base.OnDestroy();
        m_nodes = null;
        m_spawnStartNodes = null;
        m_spawnEndNodes = null;
        m_gameStartNodes = null;
        m_segments = null;
    }
	/// <summary>
	/// Returns null when the path has no nodes. The first node always wins the initial comparison,
	/// so the 99999 seed does not cap the search range.
	/// </summary>
	public PathNode GetClosestNodeToPosition( Vector3 position ) {
		PathNode closestNode = null;
		float distance;
		float closestDistance = 99999f;
		foreach( PathNode node in m_nodes ) {
			distance = Vector3.SqrMagnitude( node.Position - position );
			if( closestNode == null || distance < closestDistance ) {
				closestDistance = distance;
				closestNode = node;
			}
		}
		return closestNode;
    }
    /// <summary>
    /// Picks the segment nearest to the position, then returns whichever of its two end nodes is
    /// nearer. Unlike GetClosestNodeToPosition, the 99999 seed here is a real cutoff: segments
    /// whose squared distance is 99999 or more, about 316 units away, are ignored, and the result
    /// is then null.
    /// </summary>
    public PathNode GetNodeFromClosestSegmentFromPosition( Vector3 position ) {
        float distanceAlongSegment;
        float closestDistance = 99999f;
        PathSegment closestSegment = null;
        Vector3 positionOnSegment;
        Vector3 distance0;
        Vector3 distance1;
        foreach( PathSegment segment in m_segments ) {
            float distance = GetSquaredDistanceFromPositionToSegment( position, segment.Node0.Position, segment.Node1.Position, segment, out positionOnSegment, out distanceAlongSegment );
            if( distance < closestDistance ) {
                closestDistance = distance;
                closestSegment = segment;
            }
        }
        if( !closestSegment ) {
            return null;
        }
        distance0 = closestSegment.Node0.Position - position;
        distance1 = closestSegment.Node1.Position - position;
        if( Vector3.SqrMagnitude( distance0 ) < Vector3.SqrMagnitude( distance1 ) ) return closestSegment.Node0;
        else return closestSegment.Node1;
    }
    /// <summary>
    /// Returns the squared distance from position to the segment, clamped to its ends. Uses the
    /// segment's cached Normal and Length from its Awake, so start and end should match Node0 and
    /// Node1 as they were then. Example: a normal of (1,0,0), length 10, start at the origin and
    /// position (4,3,0) give a projection of 4, a closest point of (4,0,0) and a result of 9.
    /// </summary>
    public float GetSquaredDistanceFromPositionToSegment( Vector3 position, Vector3 start, Vector3 end, PathSegment segment, out Vector3 positionOnSegment, out float distanceAlongSegment ) {
        float distance = 0f;
        // create the pos node to determine the distance from the starting node.
        Vector3 startPosition = position - start;
        // the projection of the startPosition onto the segment normal tells how far along the line we are for the distance result
        distance = Vector3.Dot( segment.Normal, startPosition );   
        // now find the distance from the segment to the point.
        if( distance < 0 ) {
            // we are before the segment, we want distance from start point
            positionOnSegment = start;
            // Distance along the segment is clamped to the range 0 to Length.
            distanceAlongSegment = 0;
            return (position - start).sqrMagnitude;
        }
        else if( distance > segment.Length ) {
            // we are beyond the segment, we want distance from end point
            positionOnSegment = end;
            distanceAlongSegment = segment.Length;
            return (position - end).sqrMagnitude;
        }
        else {
            // we are on the segment, the distance in from the first node to this point is along the normal, scaled by distance
            Vector3 pos = segment.Normal * distance;
            pos = pos + start;
            positionOnSegment = pos;
            distanceAlongSegment = distance;
            // find the distance between the point and the nearest point along the segment from that point
            return (position - pos).sqrMagnitude;
        }
    }
    /// <summary>
    /// Falls back to the first node when no node is flagged spawn start; with no nodes at all this
    /// indexing throws.
    /// </summary>
    public PathNode GetRandomSpawnStartNode() {
        if( m_spawnStartNodes.Count > 0 ) {
            return m_spawnStartNodes[UnityEngine.Random.Range( 0, m_spawnStartNodes.Count )];
        }
        return m_nodes[0];
    }
    /// <summary>
    /// Falls back to the last node when none is flagged spawn end.
    /// </summary>
    public PathNode GetRandomSpawnEndNode() {
        if( m_spawnEndNodes.Count > 0 ) {
            return m_spawnEndNodes[UnityEngine.Random.Range( 0, m_spawnEndNodes.Count )];
        }
        return m_nodes[m_nodes.Count-1];
    }
    public PathNode GetRandomGameStartNode() {
        if( m_gameStartNodes.Count > 0 ) {
            return m_gameStartNodes[UnityEngine.Random.Range( 0, m_gameStartNodes.Count )];
        }
        return m_nodes[0];
    }
    /// <summary>
    /// Searches only spawn-start nodes and returns null when none are flagged.
    /// </summary>
    public PathNode GetSpawnStartNodeClosestToPosition( Vector3 position ) {
        PathNode closestNode = null;
        float distance;
        float closestDistance = 99999f;
        foreach( PathNode node in m_spawnStartNodes ) {
            distance = Vector3.SqrMagnitude( node.Position - position );
            if( closestNode == null || distance < closestDistance ) {
                closestDistance = distance;
                closestNode = node;
            }
        }
        return closestNode;
    }
    /// <summary>
    /// No bounds check; index must be below the count of flagged nodes.
    /// </summary>
    public PathNode GetSpawnStartNode( int index ) {
        return m_spawnStartNodes[index];
    }
    public PathNode GetSpawnEndNode( int index ) {
        return m_spawnEndNodes[index];
    }
    public List<PathSegment> Segments {
        get { return m_segments; }
    }
} // public class Path
