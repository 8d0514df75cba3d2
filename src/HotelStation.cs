/*
 * A Station subclass that marks itself as a hotel when it wakes.
 */
using UnityEngine;

public class HotelStation : Station {
    
    public int m_numLikeHotels = 1;
    
    public override void Awake()
    {
        base.Awake();
        m_stationType = StationType.Hotel;       
    }
}
