/*
 * Counts a number from one value to another over a set time. It writes each step to a BMTextMesh
 * as money or number text, or to a ProgressBarAdvanced. The starting value is shown on
 * construction. Nothing moves until Start switches the state to Tallying. After that, each Update
 * call advances by the frame time until the end value is set and the state becomes Finished.
 * Callers poll IsFinished or GetProgress.
 */
using UnityEngine;

public class TallyController
{
	//--------------------------------------------------------------------------------------
	// enumerators
	//--------------------------------------------------------------------------------------	
	private enum State{
		Stopped = 0,
		Tallying,
		Finished
	}

	//--------------------------------------------------------------------------------------
	// constructors
	//--------------------------------------------------------------------------------------	
	public TallyController(UnityEngine.Object objectToTally, float fromValue, float toValue, float timeInSeconds, bool isMoney = false) {
		
		m_state 			= State.Stopped;
		m_isMoney			= isMoney;
		m_objectToTally 	= objectToTally;
		m_fromValue 		= fromValue; 
		m_toValue			= toValue;
		m_timeInSeconds		= timeInSeconds;
		m_currentValue		= m_fromValue;
		m_time				= 0.0f;
		// -1 forces the first SetValue to write the text unless the start value itself truncates
		// to -1.
		m_lastIntValue 		= -1;
		SetValue();
	}

	~TallyController() {
		m_objectToTally = null;	
	}

	//--------------------------------------------------------------------------------------
	// functions
	//--------------------------------------------------------------------------------------	
	public void		Update()
	{		
		switch(m_state){
			case State.Tallying:
				
				m_time += Time.deltaTime;
			
				// With timeInSeconds 0, t is infinite and clamps to 1, so the tally finishes on
				// the first update.
				float t = m_time / m_timeInSeconds;
					
				if(t < 0.0f) t = Mathf.Clamp01(t);
				if(t > 1.0f) t = Mathf.Clamp01(t);
					
				// Counting 0 to 100 over 2 seconds, 0.5 seconds in gives t = 0.25 and a value of
				// 25.
				m_currentValue = Mathf.Lerp(m_fromValue, m_toValue, t);
				if(t >= 1.0f){
					//take the safest route, just set the value 
					SetValue();
					m_state = State.Finished;
				} else {
					SetValue();
				}
								
				break;
			
		}
	}
	
	//--------------------------------------------------------------------------------------
	public void SetValue(){
		
		// The cast truncates toward zero, so 24.9 shows as 24.
		m_intValue	= (int)m_currentValue;
		
		if( m_objectToTally is BMTextMesh ){	
			// Text is only rebuilt when the whole number changes. The progress bar gets the exact
			// float on every call.
			if(m_intValue != m_lastIntValue ){			
				if(m_isMoney){
					((BMTextMesh)m_objectToTally).Text = Global.ToMoneyString(m_intValue);				
				} else {	
					((BMTextMesh)m_objectToTally).Text = Global.ToNumberString(m_intValue);				
				}			
			}
		} else if(m_objectToTally is ProgressBarAdvanced ) {	
			((ProgressBarAdvanced)m_objectToTally).SetValue( m_currentValue, 0, true );		
		}			
		m_lastIntValue = m_intValue;
	}
	
	
	//--------------------------------------------------------------------------------------
	public void Start()
	{
		// Time is not reset here, so calling Start after finishing makes the next Update finish
		// again at once.
		m_state 	= State.Tallying;	
	}
	
	//--------------------------------------------------------------------------------------
	public bool IsFinished
	{
		get { return ( m_state == State.Finished ); }
	}

	//--------------------------------------------------------------------------------------
	public float GetProgress()
	{
		// The Stopped and Finished states return fixed values. Only Tallying computes the elapsed
		// fraction.
		if( m_state == State.Stopped ){ return 0.0f; }
		if( m_state == State.Finished ){ return 1.0f; }
		
		float t = m_time / m_timeInSeconds;
					
		if(t < 0.0f) t = Mathf.Clamp01(t);
		if(t > 1.0f) t = Mathf.Clamp01(t);
		
		return t;
	}

	//--------------------------------------------------------------------------------------
	public float GetTallyNumber()
	{
		return m_currentValue;
	}
	
	//--------------------------------------------------------------------------------------
	// attributes
	//--------------------------------------------------------------------------------------		
	private UnityEngine.Object		m_objectToTally;

	//--------------------------------------------------------------------------------------
	// private properties
	//--------------------------------------------------------------------------------------	
	private float				m_fromValue;
	private float				m_toValue;
	private float				m_currentValue;
	private float				m_timeInSeconds;
	private State				m_state;
	private	float				m_time;
	private int					m_intValue;
	private int					m_lastIntValue;
	private bool				m_isMoney;
}
