/*
 * Moves a customer with the mouse while it is dragged, snaps it onto a hovered station that can
 * serve it, and on release either moves it to that station or slides it back to the one it came
 * from. Enter records the grab offset, registers the customer as the screen's dragged object and
 * highlights each station that satisfies the desired service and is available; Exit removes those
 * highlights and clears the dragged object. Update runs every frame through the SubState values,
 * and a left-button release in MouseReleased picks between switching stations and returning.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomerBrainState_BeingDragged : CustomerBrainState {

    /// <summary>
    /// Station the customer holds a reservation at; it changes to the drop target on a successful
    /// release.
    /// </summary>
    private Station							m_occupyingStation;
    /// <summary>
    /// Station currently under the cursor that is valid to drop on, or null; MouseReleased reads it
    /// to choose its branch.
    /// </summary>
    private Station							m_validMouseOverStation;
    
    /// <summary>
    /// Progress of the current sub-state's interpolation, from 0 to 1.
    /// </summary>
    private SubState						m_subState;
    private float							m_subStateT;

    /// <summary>
    /// Offset from the grabbed point to the character's origin, added to the cursor point so the
    /// character does not jump to centre on the cursor.
    /// </summary>
    private Vector3							m_draggingOffset;
    private Vector3							m_moveFromPosition;
    private Vector3							m_moveToPosition;
    /// <summary>
    /// Stations highlighted by Enter, kept so Exit can switch off exactly those.
    /// </summary>
    private Plane							m_playerPlane;
    private List<Station>					m_highlightedStations;
    
    public CustomerBrainState_BeingDragged(string name, BrainController brainController)
        :
        base(name, brainController) {
            
        // Plane facing along +z through z = 1200; cursor rays are projected onto it, so dragged
        // customers move in that depth.
        m_playerPlane = new Plane(Vector3.forward, new Vector3(0.0f, 0.0f, 1200.0f));
        m_highlightedStations = new List<Station>();

    }

    ~CustomerBrainState_BeingDragged() {
    
        m_occupyingStation = null;
        m_validMouseOverStation = null;
        m_highlightedStations = null;
        
    }

    public override void Enter(object param1, object param2) {
        
        // param1 must be a Station and param2 a Vector3, or these casts throw.
        m_occupyingStation = (Station)param1;
        Vector3 positionOnObject = (Vector3)param2;
        
        // Example: character at (10, 0, 1200) grabbed at (12, 1, 1200) gives offset (-2, -1, 0),
        // which keeps that point under the cursor.
        m_draggingOffset = m_character.transform.position - positionOnObject;
        
        ((BaseGameScreen)ScreenManager.Instance.CurrentScreen).DraggingObject = m_customer.transform;
        
        m_subState = SubState.MovingToCursor;
        m_subStateT = 0.0f;
        
        Station.Location occupyingLocation = m_occupyingStation.GetReservedLocation(m_customer);
        // Both ends start at the reserved slot so the first lerp toward the cursor begins from
        // where the customer stood.
        m_moveFromPosition = m_moveToPosition = m_occupyingStation.TransformPointNoScale(occupyingLocation.Position);
        
        m_validMouseOverStation = null;
        
        if (m_customer.PatienceController != null) {
            m_customer.PatienceController.Hide();
        }
        m_character.MotionController.ChangeState("BeingDragged", null, null);

        if (m_customer.m_selectAudioClip != null) {
            AudioManager.Instance.Play(m_customer.m_selectAudioClip, m_customer.transform, 1.0f, m_customer.m_customerAudioPitch );
        }
                
        // Highlights a station only if it offers the desired service and can currently take this
        // customer.
        m_highlightedStations.Clear();
        ServicesManager.ServiceType desiredServiceType = m_customer.DesiredService;
        foreach (Station station in StationManager.Stations) {
            if (!station.SatisfiesService(desiredServiceType)) {
                continue;
            }
            if (!station.CheckAvailability(m_customer)) {
                continue;
            }
            m_highlightedStations.Add(station);
            station.Highlight(true);
        }
    }

    public override void Exit() {
        
        foreach (Station station in m_highlightedStations) {
            station.Highlight(false);
        }
        m_highlightedStations.Clear();
        
        ((BaseGameScreen)ScreenManager.Instance.CurrentScreen).DraggingObject = null;
    }

    public override void Update() {
        BaseGameScreen screen = (BaseGameScreen)ScreenManager.Instance.CurrentScreen;

        // The target tracks the cursor only while dragging; if the ray misses the plane, the last
        // target is kept.
        if (m_subState == SubState.MovingToCursor || m_subState == SubState.LockedToCursor) {
            Camera GameCamera = Game.Instance.GameCamera;
            Ray ray = GameCamera.ScreenPointToRay(Input.mousePosition);
            float enter = 0.0f;
            if (m_playerPlane.Raycast(ray, out enter)) {
                m_moveToPosition = ray.GetPoint(enter) + m_draggingOffset;
            }
        }

        Vector3 position = m_customer.Position; 
        
        switch (m_subState) {
        case SubState.MovingToCursor: {
                // At a rate of 30 per second the move takes about 1/30 s; at 60 fps deltaTime is
                // about 0.0167, so t is about 0.5 after one frame and clamps to 1 on the second.
                m_subStateT += Time.deltaTime * 30.0f;
                if (m_subStateT > 1.0f) {
                    m_subStateT = 1.0f;
                }
                position = Vector3.Lerp(m_moveFromPosition, m_moveToPosition, m_subStateT);
                if (m_subStateT >= 1.0f) {
                    m_subState = SubState.LockedToCursor;
                }                                
            }
            break;
        case SubState.LockedToCursor: {
                position = m_moveToPosition;
            }
            break;
        // Same interpolation in reverse toward the station slot; once complete the brain leaves
        // this state for "AtStation".
        case SubState.ReturningToStation: {
                m_subStateT += Time.deltaTime * 30.0f;
                if (m_subStateT > 1.0f) {
                    m_subStateT = 1.0f;
                }
                position = Vector3.Lerp(m_moveFromPosition, m_moveToPosition, m_subStateT);
                if (m_subStateT >= 1.0f) {
                    m_character.BrainController.ChangeState("AtStation", m_occupyingStation, null);
                }                                
            }
            break;
        }
        
        // While dragging, a hovered valid station overrides the cursor position so the customer
        // previews sitting in its free slot.
        if (m_subState == SubState.MovingToCursor || m_subState == SubState.LockedToCursor) {
            RaycastHit[] hits = screen.Pick(Input.mousePosition, 512);
            m_validMouseOverStation = null;
            float smallestDistance = Mathf.Infinity;
            foreach (RaycastHit hit in hits) {
                // The Station component is looked up on the parent of each hit collider's
                // transform.
                Station station = (Station)hit.transform.parent.GetComponent(typeof(Station));
                if (station == null) {
                    continue;
                }
                if (station == m_occupyingStation) {
                    continue;
                }
                if (!station.CheckAvailability(m_character)) {
                    continue;
                }
                if (!station.SatisfiesService(m_customer.DesiredService)) {
                    continue;
                }
                // When the screen names a drag target, only that station may be chosen.
                if (screen.DragTarget != null && screen.DragTarget != station.transform)  {
                    continue;
                }
                // Among valid stations, the one whose collider origin is nearest its hit point
                // wins.
                float sqrMagnitude = Vector3.SqrMagnitude(hit.collider.transform.position - hit.point);
                if (m_validMouseOverStation == null || sqrMagnitude < smallestDistance) {
                    m_validMouseOverStation = station;
                    smallestDistance = sqrMagnitude;
                }
            }
            // If the chosen station has no free location it is dropped as a candidate, so a
            // release would send the customer back home.
            if (m_validMouseOverStation != null) {
                Station.Location availableLocation = m_validMouseOverStation.GetAvailableLocation(m_customer);
                if (availableLocation != null) {
                    position = m_validMouseOverStation.TransformPointNoScale(availableLocation.Position);
                } else {
                    m_validMouseOverStation = null;
                }
            }
        }
        
        m_character.transform.position = position;
    }   
    
    /// <summary>
    /// Returning false leaves presses unhandled while the customer is being dragged.
    /// </summary>
    public override bool MousePressed(int button, Vector3 hitPositionOnObject) {                
        return false;
    }

    /// <summary>
    /// Only the left button ends a drag; other buttons leave the state unchanged.
    /// </summary>
    public override void MouseReleased(int button) {
         if (button == 0) {
             if (m_validMouseOverStation != null) {
                // t is set to 1 and both ends are set to the new slot, so any remaining
                // interpolation lands there immediately.
                m_subStateT = 1.0f;
                m_subState = SubState.ReturningToStation;
                
                // The old station's highlight, occupant and reservation are cleared before the new
                // reservation is added, so the customer is never reserved at both.
                m_occupyingStation.Highlight(false);
                m_occupyingStation.RemoveOccupant(m_character);
                m_occupyingStation.RemoveReservation(m_character);
                m_occupyingStation = m_validMouseOverStation;
                m_occupyingStation.AddReservation(m_character);
                
                Station.Location targetLocation = m_occupyingStation.GetReservedLocation(m_customer);
                m_moveFromPosition = m_moveToPosition = m_occupyingStation.TransformPointNoScale(targetLocation.Position);
                                
                if (m_customer.PatienceController != null) {
                    m_customer.PatienceController.ResetPatience();
                }
                
                // The brain switches to "AtStation" straight away with the new station.
                m_character.BrainController.ChangeState("AtStation", m_occupyingStation, null);
                
            } else {
                if (m_customer.m_deselectAudioClip != null) {
                    AudioManager.Instance.Play(m_customer.m_deselectAudioClip, m_customer.transform, 1.0f, m_customer.m_customerAudioPitch );
                }
                
                // Invalid drop: interpolate from the current position back to the reserved slot,
                // restarting t at 0.
                m_subStateT = 0.0f;
                m_subState = SubState.ReturningToStation;
                
                m_moveFromPosition = m_character.Position;
                Station.Location occupyingLocation = m_occupyingStation.GetReservedLocation(m_customer);
                m_moveToPosition = m_occupyingStation.TransformPointNoScale(occupyingLocation.Position);
            }         
       }
    }
    
    /// <summary>
    /// MovingToCursor hands over to LockedToCursor when t reaches 1; ReturningToStation ends by
    /// leaving this brain state.
    /// </summary>
    private enum SubState {
        MovingToCursor,
        LockedToCursor,
        ReturningToStation
    }

}
