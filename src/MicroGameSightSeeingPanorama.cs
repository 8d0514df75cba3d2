/*
 * Panorama authoring data: each target has a position and candidate start positions, in unscaled
 * local units. In the editor, gizmos draw each target as a green sphere, with smaller spheres at
 * its start positions joined to it by lines.
 */
using System;
using System.Xml.Serialization;

public class MicroGameSightSeeingPanorama : Base
{
	[Serializable]
	public class Target
	{
		public UnityEngine.Vector3 m_targetPosition;
		public UnityEngine.Vector3[] m_startPositions;
	}

	public Target[] m_targets;

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_targets = null;
    }

    private void OnDrawGizmos()
    {
        foreach (Target t in m_targets)
        {
            UnityEngine.Gizmos.color = UnityEngine.Color.green;
            UnityEngine.Gizmos.DrawSphere(transform.TransformPoint(t.m_targetPosition), 5.0f);

            foreach (UnityEngine.Vector3 v in t.m_startPositions)
            {
                UnityEngine.Gizmos.DrawSphere(transform.TransformPoint(v), 2.0f);
                UnityEngine.Gizmos.DrawLine(transform.TransformPoint(t.m_targetPosition), transform.TransformPoint(v));
            }
        }
    }
} // MicroGameSightSeeingPanorama
