/*
 * Lets the player drag a button along a fixed path made of straight and cubic-curve pieces, and
 * reports when it has been dragged to the end and released. Awake flattens the authored segments
 * into one polyline of points and caches each piece's length and unit direction, so it must run
 * before Restart or Update. ButtonInputDelegate starts a drag when the button is pressed. Update
 * then projects the pointer onto the polyline, steps the button toward that distance, and ends the
 * drag once no mouse button is held. When a clip is set, a looping sound plays during the drag and
 * rises in pitch toward the end.
 */
using UnityEngine;
using System.Collections;

public class GestureControl : Base {

    /// <summary>
    /// Authored path pieces in this object's local space, joined in order. Awake drops the first
    /// point of every piece after the first, so each piece should start where the previous one
    /// ends; otherwise the path jumps straight to its second point.
    /// </summary>
    public Segment[] m_segments;

    /// <summary>
    /// The draggable button. Its localPosition is overwritten with path points, and Awake routes
    /// its input events to ButtonInputDelegate.
    /// </summary>
    public UIButton m_button;

    public AudioClip m_loopingAudioClip;

    ////////////////////////////

    private Vector3[] m_pathPoints;

    /// <summary>
    /// One entry per consecutive pair of path points: entry i runs from m_pathPoints[i] to
    /// m_pathPoints[i + 1], so this array is one shorter than m_pathPoints.
    /// </summary>
    private PathSegment[] m_pathSegments;

    [System.Serializable]
    public class Segment
    {
        public enum SegmentType
        {
            Line,
            Bezier
        }

        /// <summary>
        /// Line uses only m_p0 and m_p3. Bezier also samples the curve between them, which uses
        /// m_p1 and m_p2 as well.
        /// </summary>
        public SegmentType m_type;

        public Vector3 m_p0;
        public Vector3 m_p1;
        public Vector3 m_p2;
        public Vector3 m_p3;

        /// <summary>
        /// Number of interior samples a Bezier piece contributes; Line ignores it.
        /// </summary>
        public int m_numSubdivisions;

        public Segment()
        {
        }

        /// <summary>
        /// Evaluates the cached cubic A·t³ + B·t² + C·t + p0 on each axis, so t = 0 yields m_p0.
        /// The coefficients are recomputed lazily whenever any control point differs from the copy
        /// taken at the last recompute.
        /// </summary>
        public Vector3 GetPoint(float t)
        {
            // Comparing against the m_b snapshots lets changes to the control points after the
            // first call take effect on the next call. When all four points are zero the check
            // skips SetConstant, but the default zero coefficients then give the same zero result.
            if( m_p0 != m_b0 ||
                m_p1 != m_b1 ||
                m_p2 != m_b2 ||
                m_p3 != m_b3)
            {
                SetConstant();
                m_b0 = m_p0;
                m_b1 = m_p1;
                m_b2 = m_p2;
                m_b3 = m_p3;
            }

            float t2 = t * t;
            float t3 = t * t * t;
            return new Vector3(
                m_Ax * t3 + m_Bx * t2 + m_Cx * t + m_p0.x,
                m_Ay * t3 + m_By * t2 + m_Cy * t + m_p0.y,
                m_Az * t3 + m_Bz * t2 + m_Cz * t + m_p0.z);
        }

        /// <summary>
        /// Fills the A, B and C coefficients for each axis from the four control points. GetPoint
        /// is the only caller, and it refreshes the snapshots right after.
        /// </summary>
        private void SetConstant()
        {
            m_Cx = 3.0f * (m_p0.x + m_p1.x - m_p0.x);
            m_Bx = 3.0f * (m_p3.x + m_p2.x - (m_p0.x + m_p1.x)) - m_Cx;
            m_Ax = m_p3.x - m_p0.x - m_Cx - m_Bx;

            m_Cy = 3.0f * (m_p0.y + m_p1.y - m_p0.y);
            m_By = 3.0f * (m_p3.y + m_p2.y - (m_p0.y + m_p1.y)) - m_Cy;
            m_Ay = m_p3.y - m_p0.y - m_Cy - m_By;

            m_Cz = 3.0f * (m_p0.z + m_p1.z - m_p0.z);
            m_Bz = 3.0f * (m_p3.z + m_p2.z - (m_p0.z + m_p1.z)) - m_Cz;
            m_Az = m_p3.z - m_p0.z - m_Cz - m_Bz;
        }

        private float m_Ax, m_Ay, m_Az;
        private float m_Bx, m_By, m_Bz;
        private float m_Cx, m_Cy, m_Cz;

        /// <summary>
        /// Snapshots of the control points as they were when the coefficients were last computed.
        /// </summary>
        private Vector3 m_b0 = Vector3.zero; 
        private Vector3 m_b1 = Vector3.zero; 
        private Vector3 m_b2 = Vector3.zero; 
        private Vector3 m_b3 = Vector3.zero; 

        /// <summary>
        /// Returns a new array of sample points from m_p0 to m_p3 inclusive. Both ends are copied
        /// from the control points rather than evaluated, so consecutive pieces that share an end
        /// point meet exactly.
        /// </summary>
        public Vector3[] GetPoints()
        {
            Vector3[] pointArray = null;

            if( m_type == SegmentType.Line )
            {
                pointArray = new Vector3[ 2 ];

                pointArray[ 0 ] = m_p0;
                pointArray[ 1 ] = m_p3;
            }
            else
            {
                // Example: m_numSubdivisions 3 gives 5 points, inc = 1/4, and interior samples at
                // t = 0.25, 0.5 and 0.75. With 0 subdivisions inc is 1 and the loop adds nothing,
                // leaving just the two ends.
                int pointArraySize = 2 + m_numSubdivisions;
                pointArray = new Vector3[ pointArraySize ];

                float t = 0.0f;
                float inc = 1.0f / (pointArraySize - 1);
                t += inc;

                pointArray[ 0 ] = m_p0;
                for(int i = 1; i < pointArraySize - 1; i++)
                {
                    pointArray[ i ] = GetPoint( t );
                    t += inc;
                }
                pointArray[ pointArraySize - 1 ] = m_p3;
            }

            return pointArray;
        }
    }

    /// <summary>
    /// Cached geometry for one polyline piece. m_normal holds the unit direction from the piece's
    /// start point to its end point, not a perpendicular.
    /// </summary>
    private class PathSegment
    {
        public float m_length;

        public Vector3 m_normal;

        public PathSegment()
        { }
    }

    /// <summary>
    /// The looping sound's pitch runs from m_minPitch at the path start to m_minPitch +
    /// m_pitchFactor at the end; with the defaults, from 0.5 to 1.0.
    /// </summary>
    public float m_minPitch = 0.5f;
    public float m_pitchFactor = 0.5f;
    /// <summary>
    /// Upper bound, in path length units, on how far one Update moves the button toward the
    /// pointer.
    /// </summary>
    public float m_moveDistance = 500;
    /// <summary>
    /// The button follows only while the pointer's projected distance is closer than this to the
    /// button's own distance, so a pointer that jumps far along the path is ignored.
    /// </summary>
    public float m_maxButtonMoveDistanceAlongPath = 80;
    /// <summary>
    /// The button follows only while the pointer is closer than this to its nearest point on the
    /// path.
    /// </summary>
    public float m_maxMouseDistanceFromPath = 180;

    /// <summary>
    /// Sum of all piece lengths, which is the distance value of the path's last point.
    /// </summary>
    private float m_pathLength;

    private GestureState m_gestureState;

    /// <summary>
    /// Button position expressed as distance along the path, from 0 to m_pathLength.
    /// </summary>
    private float m_buttonLengthAlongPath;

    /// <summary>
    /// Non-null only while a looping sound plays. Every place that stops the sound also destroys
    /// its game object and clears this field.
    /// </summary>
    private AudioSource m_loopingAudioSource;

    public GestureControl()
        : base()
    {

    }

    override public void Awake() 
    {
        base.Awake();

        // Registering here means presses on the button reach ButtonInputDelegate from the first
        // frame.
        m_button.SetInputDelegate( ButtonInputDelegate );

        System.Collections.Generic.List<Vector3> pathPoints = new System.Collections.Generic.List<Vector3>();

        foreach (Segment segment in m_segments)
        {
            Vector3[] segmentPoints = segment.GetPoints();

            int startPoint = 0;

            // After the first piece, skipping index 0 avoids a duplicate point where two pieces
            // join; a duplicate would create a zero-length piece.
            if (pathPoints.Count > 0)
                startPoint = 1;

            for (int i = startPoint; i < segmentPoints.Length; i++)
                pathPoints.Add(segmentPoints[i]);
        }

        // Example: a Line from (0,0,0) to (100,0,0) followed by a Line from (100,0,0) to
        // (100,50,0) yields three points, two pieces of length 100 and 50, and m_pathLength 150.
        // With no segments the point array is empty and the next allocation has a negative size,
        // so at least one segment is required.
        m_pathPoints = pathPoints.ToArray();
        m_pathSegments = new PathSegment[m_pathPoints.Length - 1];

        m_pathLength = 0;

        for (int i = 0; i < m_pathSegments.Length; i++)
        {
            m_pathSegments[i] = new PathSegment();
            // The raw difference is stored first so its magnitude can be taken as the length
            // before it is normalized in place. Unity's Normalize returns zero for a zero-length
            // piece.
            m_pathSegments[i].m_normal = m_pathPoints[i + 1] - m_pathPoints[i];
            m_pathSegments[i].m_length = Vector3.Magnitude(m_pathSegments[i].m_normal);
            m_pathSegments[i].m_normal = Vector3.Normalize(m_pathSegments[i].m_normal);

            m_pathLength += m_pathSegments[i].m_length;
        }

        // A fresh start is idle with the button at distance 0, but the button itself is not moved
        // here; Restart does that.
        m_gestureState = GestureState.Idle;
        m_buttonLengthAlongPath = 0;
    }

    /// <summary>
    /// Puts the button back at the path start and resets its distance, which also makes IsComplete
    /// false. The gesture state is left unchanged.
    /// </summary>
    public void Restart()
    {
        m_button.transform.localPosition = m_pathPoints[0];
        m_buttonLengthAlongPath = 0;
    }

    private enum GestureState
    {
        Idle,
        DraggingButton
    }

    /// <summary>
    /// Makes this object and the button fully transparent grey before activating them, so they do
    /// not flash at full opacity. It then tweens their alpha to 1 over a quarter second.
    /// </summary>
    public void FadeIn()
    {
        Color color = new Color(0.5f, 0.5f, 0.5f, 0.0f);

        renderer.material.color = color;
        m_button.renderer.material.color = color;

        gameObject.SetActiveRecursively(true);

        Hashtable hash = new Hashtable();
        hash.Add("r", 0.5f);
        hash.Add("g", 0.5f);
        hash.Add("b", 0.5f);
        hash.Add("a", 1.0f);
        hash.Add("time", 0.25f);

        iTween.ColorTo(gameObject, hash);

        hash = new Hashtable();
        hash.Add("r", 0.5f);
        hash.Add("g", 0.5f);
        hash.Add("b", 0.5f);
        hash.Add("a", 1.0f);
        hash.Add("time", 0.25f);

        iTween.ColorTo(m_button.gameObject, hash);
    }

    public void FadeOut()
    {
        Hashtable hash = new Hashtable();
        hash.Add("r", 0.5f);
        hash.Add("g", 0.5f);
        hash.Add("b", 0.5f);
        hash.Add("a", 0.0f);
        hash.Add("time", 0.25f);
        // When this object's fade finishes, iTween calls HideGameObject on this game object,
        // passing the game object itself. The button's tween has no callback.
        hash.Add("oncomplete", "HideGameObject");
        hash.Add("oncompletetarget", gameObject);
        hash.Add("oncompleteparams", gameObject);

        iTween.ColorTo(gameObject, hash);

        hash = new Hashtable();
        hash.Add("r", 0.5f);
        hash.Add("g", 0.5f);
        hash.Add("b", 0.5f);
        hash.Add("a", 0.0f);
        hash.Add("time", 0.25f);

        iTween.ColorTo(m_button.gameObject, hash);

        // Stops the drag sound at once instead of waiting for the fade.
        if (m_loopingAudioSource != null)
        {
            m_loopingAudioSource.Stop();
            Destroy(m_loopingAudioSource.gameObject);
            m_loopingAudioSource = null;
        }
    }

    private void ButtonInputDelegate(ref POINTER_INFO pointerInfo) 
    { 
        switch (pointerInfo.evt)
        {
            case POINTER_INFO.INPUT_EVENT.PRESS:
                // Only a press on the button itself starts a drag. Other events and targets are
                // ignored, and release is detected by Update polling the mouse.
                if (pointerInfo.targetObj == m_button)
                {
                    m_gestureState = GestureState.DraggingButton;

                    // Any leftover sound is destroyed first, so repeated presses never stack
                    // looping sources.
                    if (m_loopingAudioSource != null)
                    {
                        m_loopingAudioSource.Stop();
                        Destroy(m_loopingAudioSource.gameObject);
                        m_loopingAudioSource = null;
                    }

                    if (m_loopingAudioClip != null)
                    {
                        // Starts at m_minPitch, the base that Update raises the pitch from.
                        m_loopingAudioSource = AudioManager.Instance.PlayLooping(m_loopingAudioClip, transform, 0.5f, m_minPitch);
                    }

                    ((BaseGameScreen)ScreenManager.Instance.CurrentScreen).DraggingObject = m_button.transform;
                }
                break;
            default:
                break;
        }
    }

    public void Update()
    {
        switch (m_gestureState)
        {
            case GestureState.Idle:
                break;
            case GestureState.DraggingButton:
                {
                    // Reread from the button's actual position each frame, so any movement of the
                    // button made elsewhere is picked up before stepping.
                    m_buttonLengthAlongPath = GetDistanceAlongRouteFromPosition(m_button.transform.localPosition);
                    // A button snapped to the end stays at the end, though the projection can fall
                    // just short of it.
                    if (m_buttonLengthAlongPath >= m_pathLength * 0.9f)
                        m_buttonLengthAlongPath = m_pathLength;
                    // The pointer is converted into this object's local space so it can be
                    // compared with the path points.
                    Vector3 mousePos = Game.AspectUtility.MousePositionCentered;
                    mousePos = transform.InverseTransformPoint(mousePos);
                    float mouseLengthAlongPath = GetDistanceAlongRouteFromPosition(mousePos);

                    Vector3 nearestPointOnPath;
                    GetPositionFromDistanceAlongRoute(mouseLengthAlongPath, out nearestPointOnPath);

                    // Example: button at 100, pointer projected to 150 and 60 units from the path.
                    // The gap of 50 is under 80 and 60 is under 180, so the button moves; with
                    // m_moveDistance 500 the step is capped at the pointer and lands on 150.
                    if (Vector3.Distance(nearestPointOnPath, mousePos) < m_maxMouseDistanceFromPath 
                        && Mathf.Abs(m_buttonLengthAlongPath - mouseLengthAlongPath) < m_maxButtonMoveDistanceAlongPath)
                    {
                        Vector3 buttonMovePos;

                        float buttonMovePosAlongPathDistance;

                        // Steps toward the pointer by at most m_moveDistance and never past it, in
                        // either direction.
                        if (mouseLengthAlongPath > m_buttonLengthAlongPath)
                        {
                            buttonMovePosAlongPathDistance = m_buttonLengthAlongPath + m_moveDistance;

                            if (buttonMovePosAlongPathDistance > mouseLengthAlongPath)
                                buttonMovePosAlongPathDistance = mouseLengthAlongPath;
                        }
                        else
                        {
                            buttonMovePosAlongPathDistance = m_buttonLengthAlongPath - m_moveDistance;

                            if (buttonMovePosAlongPathDistance < mouseLengthAlongPath)
                                buttonMovePosAlongPathDistance = mouseLengthAlongPath;
                        }

                        // The target is clamped to the path range, then snapped to the end once
                        // past 90%, so a drag that gets close counts as finished. With length 400,
                        // a target of 360 becomes 400.
                        if (buttonMovePosAlongPathDistance < 0)
                            buttonMovePosAlongPathDistance = 0;

                        if (buttonMovePosAlongPathDistance > m_pathLength)
                            buttonMovePosAlongPathDistance = m_pathLength;

                        if (buttonMovePosAlongPathDistance >= m_pathLength * 0.9f)
                            buttonMovePosAlongPathDistance = m_pathLength;

                        GetPositionFromDistanceAlongRoute(buttonMovePosAlongPathDistance, out buttonMovePos);

                        m_button.transform.localPosition = buttonMovePos;
                        m_buttonLengthAlongPath = buttonMovePosAlongPathDistance;
                    }

                    if (m_loopingAudioSource != null)
                    {
                        // With the defaults, a button halfway along gives pitch 0.5 + 0.5 × 0.5 =
                        // 0.75.
                        float percentThroughPath = Mathf.Clamp01( m_buttonLengthAlongPath / m_pathLength );
                        m_loopingAudioSource.pitch = m_minPitch + m_pitchFactor * percentThroughPath;
                    }

                    // Dragging ends when neither the left nor the right mouse button is held. The
                    // button stays where it was left.
                    if (!Input.GetMouseButton(0) && !Input.GetMouseButton(1))
                    {
                        m_gestureState = GestureState.Idle;
                        ((BaseGameScreen)ScreenManager.Instance.CurrentScreen).DraggingObject = null;

                        if (m_loopingAudioSource != null)
                        {
                            m_loopingAudioSource.Stop();
                            Destroy(m_loopingAudioSource.gameObject);
                            m_loopingAudioSource = null;
                        }
                    }
                }
                break;
        }
    }

    public bool IsComplete
    {
        // True only after the drag is released with the button at the path end, so holding the
        // button at the end does not yet count.
        get { return (m_gestureState == GestureState.Idle && m_buttonLengthAlongPath >= m_pathLength); }
    }

    /// <summary>
    /// Projects a position onto every piece and returns the path distance of the closest
    /// projection. On a tie, such as a point at a shared corner, the earlier piece wins because the
    /// comparison is strict.
    /// </summary>
    private float GetDistanceAlongRouteFromPosition(Vector3 position)
    {
        float distanceFromPositionToSegment;

        // Squared distances are compared, so a position more than about 316 units from every piece
        // never beats this start value, and the result stays 0.
        float bestDistanceFromPositionToSegment = 99999.0f;

        float distAlongRoute = 0;
        float bestDistAlongRoute = 0;

        float pointDistanceAlongSegment;

        int pathPointIndex = 0;

        Vector3 pointOnSegment;

        foreach (PathSegment segment in m_pathSegments)
        {
            distanceFromPositionToSegment = GetSquaredDistanceFromPositionToSegment(position, m_pathPoints[pathPointIndex], m_pathPoints[pathPointIndex + 1], segment, out pointOnSegment, out pointDistanceAlongSegment);

            if (distanceFromPositionToSegment < bestDistanceFromPositionToSegment)
            {
                bestDistanceFromPositionToSegment = distanceFromPositionToSegment;

                bestDistAlongRoute = distAlongRoute + pointDistanceAlongSegment;
            }

            // Running distance to the start of the next piece.
            distAlongRoute += segment.m_length;

            pathPointIndex++;
        }

        return bestDistAlongRoute;
    }

    /// <summary>
    /// Runs the same closest-piece search as GetDistanceAlongRouteFromPosition, but returns the
    /// nearest point itself and that piece's direction. If no piece beats the start value, the
    /// first point and first direction are returned.
    /// </summary>
    private void GetPositionOnRouteFromPosition(Vector3 position, out Vector3 positionOnRoute, out Vector3 normal)
    {
        float distanceFromPositionToSegment;

        float bestDistanceFromPositionToSegment = 99999.0f;

        positionOnRoute = m_pathPoints[0];
        normal = m_pathSegments[0].m_normal;

        Vector3 pointOnSegment;

        int pathPointIndex = 0;

        float pointDistanceAlongSegment;

        foreach (PathSegment segment in m_pathSegments)
        {
            distanceFromPositionToSegment = GetSquaredDistanceFromPositionToSegment(position, m_pathPoints[pathPointIndex], m_pathPoints[pathPointIndex + 1], segment, out pointOnSegment, out pointDistanceAlongSegment);

            if (distanceFromPositionToSegment < bestDistanceFromPositionToSegment)
            {
                bestDistanceFromPositionToSegment = distanceFromPositionToSegment;

                positionOnRoute = pointOnSegment;
                normal = segment.m_normal;
            }

            pathPointIndex++;
        }
    }

    /// <summary>
    /// Inverse of the projection: walks the pieces, subtracting each length until the remaining
    /// distance fits, then interpolates inside that piece. Example: pieces of 100 and 50 with
    /// distance 120 leave 20 for the second piece, giving its start plus 0.4 of its span.
    /// </summary>
    private void GetPositionFromDistanceAlongRoute(float distanceAlongRoute, out Vector3 pointOnRoute)
    {
        if (distanceAlongRoute <= 0)
        {
            pointOnRoute = m_pathPoints[0];
            return;
        }

        if (distanceAlongRoute >= m_pathLength)
        {
            pointOnRoute = m_pathPoints[m_pathPoints.Length-1];
            return;
        }

        float testDistance = distanceAlongRoute;
        pointOnRoute = m_pathPoints[0];

        int pathPointIndex = 0;

        foreach (PathSegment segment in m_pathSegments)
        {
            // The remaining distance stays positive, so a zero-length piece always takes this
            // branch and the division below never sees a zero length.
            if (segment.m_length < testDistance)
            {
                testDistance -= segment.m_length;
            }
            else
            {
                Vector3 normal = m_pathPoints[pathPointIndex + 1] - m_pathPoints[pathPointIndex];

                pointOnRoute = normal * (testDistance / segment.m_length);
                pointOnRoute += m_pathPoints[pathPointIndex];
                break;
            }

            pathPointIndex++;
        }
    }

    /// <summary>
    /// Projects the position onto the piece's line through the dot product with its unit direction,
    /// then clamps the result to the piece. Example: start (0,0,0), direction (1,0,0), length 100
    /// and position (30,40,0) give projection 30, point (30,0,0) and squared distance 1600;
    /// position (-10,5,0) clamps to the start with squared distance 125.
    /// </summary>
    private float GetSquaredDistanceFromPositionToSegment(Vector3 position, Vector3 start, Vector3 end, PathSegment segment, out Vector3 pointOnSegment, out float pointDistanceAlongSegment)
    {
        float pointToStartPlaneDistance;

        Vector3 pointStartVec = position - start;
        pointToStartPlaneDistance = Vector3.Dot(segment.m_normal, pointStartVec);

        if (pointToStartPlaneDistance < 0)
        {
            pointOnSegment = start;
            pointDistanceAlongSegment = 0;
            return (position - start).sqrMagnitude;
        }

        if (pointToStartPlaneDistance > segment.m_length)
        {
            pointOnSegment = end;
            pointDistanceAlongSegment = segment.m_length;
            return (position - end).sqrMagnitude;
        }

        Vector3 closestPointOnPath = segment.m_normal * pointToStartPlaneDistance;
        closestPointOnPath = closestPointOnPath + start;
        pointOnSegment = closestPointOnPath;
        pointDistanceAlongSegment = pointToStartPlaneDistance;
        return (position - closestPointOnPath).sqrMagnitude;
    }

    /// <summary>
    /// When the object is selected, marks piece ends in green, the m_p1 and m_p2 control points in
    /// blue, and interior samples in red, all converted to world space.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        foreach (Segment segment in m_segments)
        {
            Vector3[] points = segment.GetPoints();

            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.TransformPoint(points[0]), 5.0f);
            Gizmos.DrawWireSphere(transform.TransformPoint(points[points.Length-1]), 5.0f);

            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.TransformPoint(segment.m_p1), 2.0f);
            Gizmos.DrawWireSphere(transform.TransformPoint(segment.m_p2), 2.0f);

            Gizmos.color = Color.red;
            for (int i = 1; i < points.Length-1; i++)
            {
                Gizmos.DrawWireSphere(transform.TransformPoint(points[i]), 1.0f);
            }
        }
    }

    /// <summary>
    /// Draws the sampled path as white lines at all times, converting each point from local to
    /// world space.
    /// </summary>
    private void OnDrawGizmos()
    {
        foreach (Segment segment in m_segments)
        {
            Vector3[] points = segment.GetPoints();

            Gizmos.color = Color.white;
            for (int i = 0; i < points.Length-1; i++)
            {
                Gizmos.DrawLine(transform.TransformPoint(points[i]), transform.TransformPoint(points[i + 1]));
            }
        }
    }
}
