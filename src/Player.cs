/*
 * Drives the player character from a queue of station tasks. Input calls one of the enqueue
 * methods, which reject calls while not ready, calls when the queue is full and duplicate
 * stations, then mark the station with a numbered checkbox and play a sound. On each Update,
 * PerformTasks takes the head of the queue only when no task is current, and switches the brain
 * controller to the state that matches the task's type. A Finished method must clear the current
 * task before the next one can start.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : Character
{
	public enum TaskType
	{
		PerformServiceOnCustomerAtStation,
		WaitAtStationBeforePerformingService,
		PerformActionAtEmptyStation,
	}
	/// <summary>
	/// Pairs a task type with its target; every enqueue method stores a Station in m_object, which
	/// PerformTasks and ClearTaskQueue cast back to Station.
	/// </summary>
	public class Task
	{
		public TaskType m_taskType;
		public  object m_object;
		public Task ()
		{
		}
		~Task ()
		{	
			m_object = null;
		}
	}
	/// <summary>
	/// Enqueue methods reject once Count &gt;= 8 (this minus one), so at most eight tasks wait;
	/// with a current task as well, nine can be active.
	/// </summary>
	private const int MAXQUEUEDTASKS = 9;

	private int m_customerMaxPatienceStreak;

	public PlayerBrainState_Idle m_brainStateIdle;
	public PlayerBrainState_EnterAgency m_brainStateEnterAgency;
	public PlayerBrainState_PerformServiceOnCustomerAtStation m_brainStatePerformServiceOnCustomerAtStation;
	public PlayerBrainState_PerformActionAtEmptyStation m_brainStatePerformActionAtEmptyStation;
	public PlayerBrainState_WaitAtStationBeforePerformingService m_brainStateWaitAtStationBeforePerformingService;

	public PlayerMotionState_PerformService m_motionStatePerformService;

	/// <summary>
	/// Pending tasks in order; index 0 is the one taken next.
	/// </summary>
	private List<Task> m_taskQueue;
	private Task m_currentTask;

	private bool m_readyToAcceptTasks;

	public AudioClip m_queueTaskAudioClip;

	private float m_performServiceDelay;

	#region Get-Set Properties
	public bool ReadyToAcceptTasks {
		get {
			return m_readyToAcceptTasks;
		}
		set {
			m_readyToAcceptTasks = value;
		}
	}
	
	public float PerformServiceDelay {
		get {
			return m_performServiceDelay;
		}
		set {
			m_performServiceDelay = value;
		}
	}

	public int CustomerMaxPatienceStreak {
		get {
			return m_customerMaxPatienceStreak;
		}
		set {
			m_customerMaxPatienceStreak = value;
			// Unlocks the trophy once the streak reaches 12 while at Location3; the check
			// beforehand means it is unlocked only once.
			if (m_customerMaxPatienceStreak >= 12 && Game.CurrentLocation == Global.LocationType.Location3 && !TrophyManager.Instance.IsTrophyUnlocked(TrophyManager.TrophyType.Trophy17_Location03_Service)) {
				TrophyManager.Instance.UnlockTrophy (TrophyManager.TrophyType.Trophy17_Location03_Service);
			}

		}
	}
	#endregion
	public override void Awake()
	{
		base.Awake ();
		m_taskQueue = new List<Task>();
		m_characterType = CharacterType.Player;
		// These name strings are the same ones that PerformTasks and ClearTaskQueue later pass to
		// ChangeState.
		m_brainStateIdle = new PlayerBrainState_Idle("Idle", m_brainController);
		m_brainStateEnterAgency = new PlayerBrainState_EnterAgency("EnterAgency", m_brainController);
		m_brainStatePerformServiceOnCustomerAtStation = new PlayerBrainState_PerformServiceOnCustomerAtStation("PerformServiceOnCustomerAtStation", m_brainController);
		m_brainStatePerformActionAtEmptyStation = new PlayerBrainState_PerformActionAtEmptyStation("PerformActionAtEmptyStation", m_brainController);
		m_brainStateWaitAtStationBeforePerformingService = new PlayerBrainState_WaitAtStationBeforePerformingService("WaitAtStationBeforePerformingService", m_brainController);


		m_motionStatePerformService = new PlayerMotionState_PerformService("PerformService", m_motionController);

		// If no object carries the PlayerPath tag, m_path keeps whatever value it already had.
		GameObject playerPath = GameObject.FindWithTag ("PlayerPath");
		if (playerPath != null) {
			m_path = playerPath.GetComponent<Path>();
		}
		
		m_motionController.ChangeState("Idle", null, null);

		m_performServiceDelay = 0.0f;
		m_customerMaxPatienceStreak = 0;
    }

	public override void OnDestroy ()
	{
		base.OnDestroy ();
		m_brainStateIdle = null;
		m_brainStateEnterAgency = null;
		m_brainStatePerformServiceOnCustomerAtStation = null;
		m_brainStatePerformActionAtEmptyStation = null;
		m_brainStateWaitAtStationBeforePerformingService = null;

		m_motionStatePerformService = null;
		m_taskQueue = null;
		m_currentTask = null;
		m_queueTaskAudioClip = null;
	}

	public override void Update() 
	{
		base.Update ();

		// Counts down by frame time only while positive, so it can end slightly below zero: 0.01
		// minus a 0.016 frame gives -0.006.
		if (m_performServiceDelay > 0) {
			m_performServiceDelay -= Time.deltaTime;
		}
		
		PerformTasks();
	}
	public override void SpawnedIn ()
	{

	}
	////////////////////////////////////////////////////////////////////////
	///
	///               Tasks
	/// 
	////////////////////////////////////////////////////////////////////////

	public void PerformServiceOnCustomerAtStation(Station station)
	{
		// Each enqueue method checks this first, and Awake never sets it, so tasks are ignored
		// until another caller sets it.
		if (!ReadyToAcceptTasks)
			return;
		if (m_taskQueue.Count >= MAXQUEUEDTASKS - 1)
			return;
		// A station can appear only once, whether queued or current, so repeated requests for it
		// are ignored.
		foreach (Task task in m_taskQueue) {
		 	if (task.m_object == station) {
				return;
			}
		}
		// Only this task type requires the station's occupant to be waiting for service; the other
		// two enqueue methods skip this check.
		if (!station.IsOccupantWaitingForService ()) {
			return;
		}
		if (m_currentTask != null && m_currentTask.m_object == station) {
			return;
		}
		// The checkbox shows the new task's position among the active tasks: with one task current
		// and two queued, the new task shows 3.
		int activeTaskCount = m_taskQueue.Count + ((m_currentTask == null) ? 0 : 1);
		if (activeTaskCount < 0)
			activeTaskCount = 0;
		station.ShowCheckbox (true, activeTaskCount);
		Task newTask = new Task();
		newTask.m_taskType = TaskType.PerformServiceOnCustomerAtStation;
		newTask.m_object = station;
		m_taskQueue.Add(newTask);
		AudioManager.Instance.Play(m_queueTaskAudioClip, transform);
	}


	public void FinishedPerformingServiceOnCustomerAtStation(Station station)
	{
		// Clearing the current task lets PerformTasks start the next queued task on a later
		// Update; the station's checkbox is hidden.
		m_currentTask = null;
		station.ShowCheckbox (false, 0);
	}
	public void FinishedPerformingActionAtEmptyStation(Station station)
	{
		m_currentTask = null;
		station.ShowCheckbox (false, 0);
	}

	public void PerformActionAtEmptyStation(Station station)
	{
		if (!ReadyToAcceptTasks)
			return;
		if (m_taskQueue.Count >= MAXQUEUEDTASKS - 1)
			return;
        foreach (Task task in m_taskQueue)
        {
            if (task.m_object == station)
            {
                return;
            }
		}
		if (m_currentTask != null && m_currentTask.m_object == station) {
			return;
		} 

		int activeTaskCount = m_taskQueue.Count + ((m_currentTask == null) ? 0 : 1);
		if (activeTaskCount < 0)
			activeTaskCount = 0;
		station.ShowCheckbox (true, activeTaskCount);
		Task newTask = new Task();
		newTask.m_taskType = TaskType.PerformActionAtEmptyStation;
		newTask.m_object = station;
		m_taskQueue.Add(newTask);
		AudioManager.Instance.Play(m_queueTaskAudioClip, transform);

	}
	public void WaitAtStationBeforePerformingService(Station station)
	{
		if (!ReadyToAcceptTasks)
			return;
		if (m_taskQueue.Count >= MAXQUEUEDTASKS - 1)
			return;
		foreach (Task task in m_taskQueue) {
			if (task.m_object == station) {
				return;
			}
		}
		
		if (m_currentTask != null && m_currentTask.m_object == station) {
			return;
		} 

		int activeTaskCount = m_taskQueue.Count + ((m_currentTask == null) ? 0 : 1);
		if (activeTaskCount < 0)
			activeTaskCount = 0;
		station.ShowCheckbox (true, activeTaskCount);
		Task newTask = new Task();
		newTask.m_taskType = TaskType.WaitAtStationBeforePerformingService;
		newTask.m_object = station;
		m_taskQueue.Add(newTask);
		AudioManager.Instance.Play(m_queueTaskAudioClip, transform);
		
	}
	public void MoveToEmptyStation(Station station)
	{
		if (!ReadyToAcceptTasks)
			return;

		// Moving is allowed only when the player is fully idle, with nothing queued and nothing
		// current.
		if (m_taskQueue.Count > 0 || m_currentTask != null) {
			return;
		} 
		// If the station returns no location for this character, the player stays put.
		Station.Location location = station.GetAvailableLocation (this);
		if (location == null) {
			return;
		}
		MoveTo (station.TransformPointNoScale (location.Position));
	}
	private void PerformTasks()
	{
		if (m_currentTask != null)
			return;

		if (m_taskQueue.Count > 0) 
		{
			//Move the checkboxes up.
			for (int taskIndex = 0; taskIndex < m_taskQueue.Count; taskIndex++) {
				((Station)m_taskQueue[taskIndex].m_object).SetCheckboxNumber(taskIndex); 
			}			
			// The renumbering loop runs before the removal, so with queued tasks A, B and C, A
			// gets 0 and B shows 1 once A becomes current.
			m_currentTask = m_taskQueue[0];
			m_taskQueue.RemoveAt(0);
			if (m_currentTask.m_taskType == TaskType.PerformServiceOnCustomerAtStation) 
			{
				// The stored station is handed to the new brain state as its argument.
				m_brainController.ChangeState("PerformServiceOnCustomerAtStation", m_currentTask.m_object, null);
			} 
			else if (m_currentTask.m_taskType == TaskType.PerformActionAtEmptyStation)
			{
				m_brainController.ChangeState("PerformActionAtEmptyStation", m_currentTask.m_object, null);
			}
			else if (m_currentTask.m_taskType == TaskType.WaitAtStationBeforePerformingService)
			{
				m_brainController.ChangeState("WaitAtStationBeforePerformingService", m_currentTask.m_object, null);
			}
		}
	}

	public void ClearTaskQueue()
	{
		// In the career tutorial the queue is left untouched and the brain state is not reset.
		if (Game.GameModeType == Global.GameModeType.CareerTutorial) {
			return;
		}

		// The brain returns to Idle even when the queue is empty; the current task itself is not
		// cleared here.
		m_brainController.ChangeState ("Idle", null, null);
		if (m_taskQueue.Count <= 0)
			return;


		foreach (Task task in m_taskQueue)
		{
			((Station)task.m_object).ShowCheckbox (false, 0);
		}
		m_taskQueue.Clear();
	}
    ////////////////////////////////////////////////////////////////////////
    ///
    ///               Animations
    /// 
    ////////////////////////////////////////////////////////////////////////
	protected override string GetAnimationNamePostfix(MotionType motionType)
	{
		// For standing idle and walking, the count of carried items picks the suffix: one item
		// gives _waitress_1 and two or more give _waitress_2. No items, or any other motion, gives
		// an empty string.
		int itemCount = m_itemsBeingCarried.Count;
		switch (motionType) {
		case MotionType.StandIdle:
		case MotionType.Walk:
			if (itemCount > 0) {
				if (itemCount == 1) {
					return "_waitress_1";
				} else {
					return "_waitress_2";                        
				}
			}
			break;
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Returns true as soon as any active employee reports looking after this station; returns
	/// false if none do or the list is empty.
	/// </summary>
	public bool IsEmployeeLookingAfterStation(Station station) 
	{
		List<Employee> employees = CharacterManager.ActiveEmployees;
		foreach (Employee employee in employees) {
			if (employee.IsLookingAfterStation(station)){
				return true;
			}
		}
		return false;

	}
}
