/*
 * A polyline path built with AddPoint. Each point after the first adds a Segment holding the unit
 * direction from the previous point and the distance to it, and adds that distance to the total
 * length. Nearest-point queries pass each segment through GetSquaredDistanceFromPositionToSegment
 * and keep the closest one. The distance query walks the segments, subtracting their lengths until
 * it reaches the one that contains the point. Segment i joins m_points[i] and m_points[i+1].
 */
using UnityEngine;
using System.Collections.Generic;

public class Route {

	public class Segment
	{
		/// <summary>
		/// The unit direction along the segment, not a perpendicular.
		/// </summary>
		public Vector3 m_normal;
		public float m_length;
	}
	
	private List<Segment> m_segments;
	private List<Vector3> m_points;
	private float m_routeLength;
	
	public Route()
	{
		m_segments = new List<Segment>();
		m_points = new List<Vector3>();
		m_routeLength = 0.0f;	
	}
	
	~Route()
	{
		m_segments = null; 
		m_points = null;
	}
    
	public float GetDistanceAlongRouteFromPosition(Vector3 position)
	{
		float sqrPointDistance;
		// The first best distance is 99999 squared units, about 316 units. A position farther than
		// that from every segment matches none, so the method returns 0.
		float shortestSqrPointDistance = 99999.0f;
		
		float distance = 0.0f;
		float pointDistance = 0.0f, pointDistanceAlongRoute = 0.0f;
		
		int index = 0;
		Vector3 pointOnSegment;
		foreach(Segment l_segment in m_segments)
		{
			sqrPointDistance = GetSquaredDistanceFromPositionToSegment(	position, m_points[index], m_points[index+1], l_segment,
																		out pointOnSegment, out pointDistance);
			
			// The strict comparison keeps the earlier segment when two are equally close.
			if(sqrPointDistance < shortestSqrPointDistance)
			{
				shortestSqrPointDistance = sqrPointDistance;
				pointDistanceAlongRoute = distance + pointDistance;
			}
			
			distance += l_segment.m_length;
			index++;
		}
		
		return pointDistanceAlongRoute;
	}
	
	public void GetPositionOnRouteFromPosition(Vector3 position, out Vector3 positionOnRoute, out Vector3 normal)
	{
		float sqrPointDistance;
		float shortestSqrPointDistance = 99999.0f;
		
		// At least two points are needed here. A position that matches no segment gets the first
		// point and the first segment's direction.
		positionOnRoute = m_points[0];
		normal = m_segments[0].m_normal;
		
		Vector3 pointOnSegment;
		int index = 0;
		float pointDistanceAlongSegment;
		foreach(Segment l_segment in m_segments)
		{
			sqrPointDistance = GetSquaredDistanceFromPositionToSegment(	position, m_points[index], m_points[index+1], l_segment,
																		out pointOnSegment, out pointDistanceAlongSegment);
			
			if(sqrPointDistance < shortestSqrPointDistance)
			{
				shortestSqrPointDistance = sqrPointDistance;
				positionOnRoute = pointOnSegment;
				normal = l_segment.m_normal;
			}
			
			index++;	
		}
	}
	
	/// <summary>
	/// The route's last point; false for a route with no points.
	/// </summary>
	public bool GetEndPosition(out Vector3 endPosition)
	{
		endPosition = Vector3.zero;
		if(m_points.Count == 0)
		{
			return false;
		}
		
		endPosition = m_points[m_points.Count-1];
		return true;
	}
	
	public void GetPositionFromDistanceAlongRoute(float distanceAlongRoute, out Vector3 pointOnRoute)
	{
		// Distances before the start give the first point and distances past the end give the
		// last, so at least one point is needed.
		if(distanceAlongRoute <= 0.0f)
		{
			pointOnRoute = m_points[0];
			return;
		}
		if(distanceAlongRoute >= m_routeLength)
		{
			pointOnRoute = m_points[m_points.Count-1];
			return;
		}
		
		Vector3 segmentVector;
		float distanceLeft = distanceAlongRoute;
		
		pointOnRoute = m_points[0];
		
		int index = 0;
		foreach(Segment l_segment in m_segments)
		{
			// For example, with segments of lengths 3 and 4 and a distance of 5, the first segment
			// is skipped with 2 left, and the result lies 2/4 of the way along the second.
			if(l_segment.m_length < distanceLeft)
			{
				distanceLeft -= l_segment.m_length;
			}
			else
			{
				segmentVector = m_points[index+1] - m_points[index];
				pointOnRoute = segmentVector * (distanceLeft / l_segment.m_length);
				pointOnRoute = pointOnRoute + m_points[index];
				break;
			}
			
			index++;
		}
	}
	
	public float GetSquaredDistanceFromPositionToSegment(Vector3 position, Vector3 start, Vector3 end, Segment segment, out Vector3 pointOnSegment, out float pointDistanceAlongSegment)
	{
		float dot;
		
		Vector3 segmentToPosition = position - start;
		// Since the direction is a unit vector, dot is how far the position projects along the
		// segment from its start.
		dot = Vector3.Dot(segment.m_normal, segmentToPosition);
		
		if(dot < 0.0f)
		{
			// position is straight out from start point
			
			pointOnSegment = start;
			pointDistanceAlongSegment = 0.0f;
			
			Vector3 temp = position - start;
			return temp.sqrMagnitude;
		}
		// Beyond the segment's length, the nearest point is the end point.
		if(dot > segment.m_length)
		{
			// position is straight out from end point
			
			pointOnSegment = end;
			pointDistanceAlongSegment = segment.m_length;
			
			Vector3 temp = position - end;
			return temp.sqrMagnitude;
		}
		
		// position is straight out from normal
		Vector3 temp2 = segment.m_normal * dot;
		// Between the ends, the nearest point is the perpendicular foot on the segment.
		temp2 += start;
		pointOnSegment = temp2;
		pointDistanceAlongSegment = dot;
		
		Vector3 temp3 = position - temp2;
		return temp3.sqrMagnitude;
	}
	
	public void AddPoint(Vector3 point)
	{
		if(m_points.Count > 0)
		{
			Segment segment = new Segment();
			
			// A repeated point gives a zero-length segment with a zero direction, and every
			// projection onto it lands on its start.
			segment.m_normal = point - m_points[m_points.Count - 1];
			segment.m_length = segment.m_normal.magnitude;
			segment.m_normal.Normalize();
			m_routeLength += segment.m_length;
			
			m_segments.Add(segment);
		}
		
		m_points.Add(point);
	}
	
	public void Clear()
	{
		// Points, segments and length are reset together, so AddPoint starts a fresh route.
		m_points.Clear();
		m_segments.Clear();
		m_routeLength = 0.0f;
	}
	
	public float GetLength()
	{
		// The same running total as Length.
		return m_routeLength;
	}
	
	public List<Vector3> Points
	{
		// This is the live list: adding to it directly leaves the segments and the length
		// unchanged.
		get { return m_points; }
	}
	
	public float Length
	{
		get { return m_routeLength; }
	}
}
