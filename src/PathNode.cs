/*
 * Marks a path point whose position is its live transform position, carrying spawn, game-start and
 * cost settings, and draws a radius-10 solid sphere, plus a radius-40 wire sphere when selected.
 */
using UnityEngine;
[AddComponentMenu("Path/Node")]
public class PathNode : Base {
    public bool m_spawnStart;
    public bool m_spawnEnd;
    public bool m_gameStart;
    public float m_costMultiplier = 1.0f;
    public Color m_color = Color.blue;
    public Color m_selectedColor = Color.blue;
    public override void Awake() {
        base.Awake();
    }
    void OnDrawGizmosSelected() {
        Gizmos.color = m_selectedColor;
        Gizmos.DrawWireSphere( transform.position, 40 );
    }
    void OnDrawGizmos() {
        Gizmos.color = m_color;
        Gizmos.DrawSphere( transform.position, 10 );
    }
    public Vector3 Position {
        get { return transform.position; }
    }
} // public class PathNode
