/*
 * Joins two path nodes, caching in Awake the unit direction and distance from node 0 to node 1,
 * which Path uses for point-to-segment distance, and draws the link as editor gizmos.
 */
using UnityEngine;
using System;
[AddComponentMenu("Path/Segment")]
public class PathSegment : Base {
    public PathNode m_node0;
    public PathNode m_node1;
    public Color m_color = Color.yellow;
    public Color m_selectedColor = Color.yellow;
    private float m_length;
    private Vector3 m_normal;
    public override void Awake() {
        base.Awake();
        m_normal = new Vector3( 0, 0, 0 );
        m_length = 0f;
        // With either node unassigned, Normal and Length stay zero; otherwise, e.g. node 0 at
        // (0,0,0) and node 1 at (3,4,0) give Length 5 and Normal (0.6,0.8,0), fixed until the next
        // Awake.
        if( m_node0 != null && m_node1 != null ) {
            m_normal = m_node1.transform.position - m_node0.transform.position;
            m_length = Vector3.Magnitude( m_normal );
            m_normal = Vector3.Normalize( m_normal );
        }
    }
    public override void OnDestroy() {
        base.OnDestroy();
        m_node0 = null;
        m_node1 = null;
    }
    void OnDrawGizmosSelected() {
        // A missing end node is flagged by a red radius-50 wire sphere at the segment's own
        // transform when selected.
        if( m_node0 == null || m_node1 == null ) {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere( transform.position, 50.0f );
        }
        else {
            Gizmos.color = m_selectedColor;
            Gizmos.DrawLine( m_node0.transform.position, m_node1.transform.position );
            Gizmos.color = m_selectedColor;
            Gizmos.DrawSphere( m_node0.transform.position, 15 );
            Gizmos.DrawSphere( m_node1.transform.position, 15 );
        }
    }
    void OnDrawGizmos() {
        if( m_node0 != null && m_node1 != null ) {
            Gizmos.color = m_color;
            Gizmos.DrawLine( m_node0.transform.position, m_node1.transform.position );
        }
    }
    public PathNode Node0 {
        get { return m_node0; }
    }
    public PathNode Node1 {
        get { return m_node1; }
    }
    public float Length {
        get { return m_length; }
    }
    public Vector3 Normal {
        get { return m_normal; }
    }
} // public class PathSegment
