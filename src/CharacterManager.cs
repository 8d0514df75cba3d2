/*
 * Spawns and tracks the game's characters. A scene-wide singleton creates the player once in
 * Awake, then each frame counts down separate customer and pedestrian timers and, within per-kind
 * caps, spawns a weighted-random template from the object pool. GetNextCharacterToSpawn picks the
 * template from a SpawnData record, and SpawnCharacter creates the pooled instance and updates
 * that same record's streak and per-type counts. AddCharacter and RemoveCharacter keep the active
 * lists in step with the pool, and static properties expose the player, the active lists and an
 * animated warning phase and arrow offset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharacterManager : Base {

    private static CharacterManager m_instance = null;
    /// <summary>
    /// Returns the existing manager, searching the scene first and only creating a new GameObject
    /// with the component when none exists, so a first read of any static property below can create
    /// the manager.
    /// </summary>
    public static CharacterManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType(typeof(CharacterManager)) as CharacterManager;
                if (m_instance == null)
                {
                    GameObject gameObject = new GameObject("CharacterManager");
                    m_instance = gameObject.AddComponent<CharacterManager>();
                }
            }
            return m_instance;
        }
    }

    public int m_maxCustomers = 10;

    public int m_maxPedestrians = 3;

    /// <summary>
    /// Serializable so arrays of it can be filled in the Unity inspector.
    /// </summary>
    [Serializable]
    public class CharacterSpawnInfo
    {
        public Character m_character;
        /// <summary>
        /// Read as a percentage weight, since GetNextCharacterToSpawn compares it against each
        /// type's share of spawns scaled to 100.
        /// </summary>
        public float m_probability;

        public CharacterSpawnInfo()
        {
            m_character = null;
        }

        ~CharacterSpawnInfo()
        {
            m_character = null;
        }
    }

    /// <summary>
    /// Per-kind spawn history shared by GetNextCharacterToSpawn (reads it) and SpawnCharacter
    /// (writes it); customers and pedestrians each keep their own instance.
    /// </summary>
    public class SpawnData
    {
        /// <summary>
        /// Holds the template hash code once for each consecutive spawn of the same type;
        /// SpawnCharacter clears it on a different type, and a length of two or more makes the next
        /// pick skip that type.
        /// </summary>
        public List<int> m_previousSpawnStack;

        /// <summary>
        /// Maps a template's hash code to how many of it have been spawned through this record.
        /// </summary>
        public Dictionary<int, int> m_spawnedOfTypeDictionary;

        public CharacterSpawnInfo[] m_spawnInfo;

        public int m_numSpawned;

        public float m_spawnTimer;

        public SpawnData(CharacterSpawnInfo[] spawnInfo)
        {
            m_previousSpawnStack = new List<int>();
            m_spawnedOfTypeDictionary = new Dictionary<int, int>();
            m_spawnInfo = spawnInfo;
            m_numSpawned = 0;
            m_spawnTimer = 0.0f;
        }

        ~SpawnData()
        {
            m_previousSpawnStack = null;
            m_spawnedOfTypeDictionary = null;
            m_spawnInfo = null;
        }
    }

    public float m_minCustomerSpawnTime = 3.0f;
    public float m_maxCustomerSpawnTime = 3.0f;

    public float m_minPedestrianSpawnTime = 3.0f;
    public float m_maxPedestrianSpawnTime = 3.0f;

    public CharacterSpawnInfo[] m_customerSpawnInfo;
    public CharacterSpawnInfo m_playerSpawnInfo;
    public CharacterSpawnInfo[] m_pedestrianSpawnInfo;

    private List<Character> m_activeCharacters;
    private List<Customer> m_activeCustomers;
    private List<Pedestrian> m_activePedestrians;
    private List<Employee> m_activeEmployees;

    private Player m_player;

    private bool m_spawnCustomers;

    private float m_warningScalePhase;

    private Vector3 m_balloonArrowLocalPosition;

    private SpawnData m_customerSpawnData;
    private SpawnData m_pedestrianSpawnData;

    private void OnApplicationQuit()
    {
        // Clearing the static reference stops Instance from handing back a destroyed manager after
        // the application quits.
        m_instance = null;
    }

    public override void Awake()
    {
        base.Awake();

        // Employees get no list here; ActiveEmployees builds it lazily on first read.
        m_activeCharacters = new List<Character>();
        m_activeCustomers = new List<Customer>();
        m_activePedestrians = new List<Pedestrian>();

        // preinitialize objects for pool
        foreach (CharacterSpawnInfo info in m_customerSpawnInfo)
        {
            List<Character> tempChars = new List<Character>();
            for (int i = 0; i < 5; i++)
            {
                Character character = ObjectPoolManager.Instance.CreatePooled(info.m_character.gameObject).GetComponent<Character>();
                if (character != null)
                {
                    tempChars.Add(character);
                }
                if (character is Customer)
                {
                    Customer customer = (Customer)character;
                    // Each customer's portrait prefab is warmed in the pool the same way, one per
                    // customer created.
                    MicroGamePortrait portrait = ObjectPoolManager.Instance.CreatePooled(customer.m_microGamePortraitPrefab).GetComponent<MicroGamePortrait>();
                    ObjectPoolManager.Instance.DestroyPooled(portrait.gameObject);
                }
            }
            foreach (Character tempChar in tempChars)
            {
                ObjectPoolManager.Instance.DestroyPooled(tempChar.gameObject);
            }
        }
        foreach (CharacterSpawnInfo info in m_pedestrianSpawnInfo)
        {
            List<Character> tempChars = new List<Character>();
            for (int i = 0; i < 5; i++)
            {
                Character character = ObjectPoolManager.Instance.CreatePooled(info.m_character.gameObject).GetComponent<Character>();
                if (character != null)
                {
                    tempChars.Add(character);
                }
            }
            foreach (Character tempChar in tempChars)
            {
                ObjectPoolManager.Instance.DestroyPooled(tempChar.gameObject);
            }
        }

        // The spawn records must exist before the first Update, which decrements their timers
        // unconditionally.
        m_customerSpawnData = new SpawnData(m_customerSpawnInfo);
        m_pedestrianSpawnData = new SpawnData(m_pedestrianSpawnInfo);

        m_warningScalePhase = 0.0f;

        // spawn player
        Character newChar = (Character)Instantiate(m_playerSpawnInfo.m_character);
        newChar.transform.parent = transform;
        m_activeCharacters.Add(newChar);
        newChar.SpawnedIn();
        m_player = (Player)newChar;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        m_customerSpawnInfo = null;
        m_playerSpawnInfo = null;
        m_pedestrianSpawnInfo = null;
        m_activeCharacters = null;
        m_activeCustomers = null;
        m_activePedestrians = null;
        m_activeEmployees = null;
        m_player = null;
        m_customerSpawnData = null;
        m_pedestrianSpawnData = null;
    }

    public override void Start()
    {
        base.Start();
    }

    void Update()
    {
        // The phase grows by 2 per second; the arrow's x then oscillates between 24 and 28 around
        // 26, with sin advancing 7 radians per second, so one swing takes about 0.9 seconds.
        m_warningScalePhase += 2.0f * Time.deltaTime;
        m_balloonArrowLocalPosition = new Vector3(26.0f + (Mathf.Sin(m_warningScalePhase * 3.5f) * 2.0f), 2.0f, 5.0f);
        // The customer timer keeps counting down while spawning is off or the cap is reached, so
        // once it is at or below zero a customer spawns on the first frame all conditions hold.
        m_customerSpawnData.m_spawnTimer -= Time.deltaTime;
        if (m_customerSpawnData.m_spawnTimer <= 0.0f && m_spawnCustomers && m_activeCustomers.Count < m_maxCustomers)
        {
            // The timer is reset before the waiting-station check, so a frame with no free station
            // still waits a full new interval.
            m_customerSpawnData.m_spawnTimer = UnityEngine.Random.Range(m_minCustomerSpawnTime, m_maxCustomerSpawnTime);
            if (StationManager.Instance.FindAvailableStationOfType(Station.StationType.Waiting, Character.CharacterType.Customer))
            {
                Character character = GetNextCharacterToSpawn(m_customerSpawnData);
                if (character != null)
                {
                    Character newCustomer = SpawnCharacter(m_customerSpawnData, character);
                    if (newCustomer != null)
                    {
                        newCustomer.SpawnedIn();
                    }
                }
            }
        }
        // Pedestrian spawning is skipped entirely when no pedestrian templates are configured, and
        // unlike customers it needs no station.
        if (m_pedestrianSpawnInfo.Length > 0)
        {
            m_pedestrianSpawnData.m_spawnTimer -= Time.deltaTime;
            if (m_pedestrianSpawnData.m_spawnTimer <= 0.0f && m_activePedestrians.Count < m_maxPedestrians)
            {
                m_pedestrianSpawnData.m_spawnTimer = UnityEngine.Random.Range(m_minPedestrianSpawnTime, m_maxPedestrianSpawnTime);
                Character character = GetNextCharacterToSpawn(m_pedestrianSpawnData);
                if (character != null)
                {
                    Character newPedestrian = SpawnCharacter(m_pedestrianSpawnData, character);
                    if (newPedestrian != null)
                    {
                        newPedestrian.SpawnedIn();
                    }
                }
            }
        }
    }

    /// <summary>
    /// A character is added to the general list and, by its runtime type, to the customer or
    /// pedestrian list as well; employees are never added here.
    /// </summary>
    public void AddCharacter(Character character)
    {
        m_activeCharacters.Add(character);
        if (character is Customer)
        {
            m_activeCustomers.Add((Customer)character);
        }
        if (character is Pedestrian)
        {
            m_activePedestrians.Add((Pedestrian)character);
        }
    }

    /// <summary>
    /// Removes the first matching entry from each list it belongs to, tolerating characters that
    /// were never added, then returns the object to the pool.
    /// </summary>
    public void RemoveCharacter(Character character)
    {
        int index = m_activeCharacters.IndexOf(character);
        if (index != -1)
        {
            m_activeCharacters.RemoveAt(index);
        }
        if (character is Customer)
        {
            index = m_activeCustomers.IndexOf((Customer)character);
            if (index != -1)
            {
                m_activeCustomers.RemoveAt(index);
            }
        }
        if (character is Pedestrian)
        {
            index = m_activePedestrians.IndexOf((Pedestrian)character);
            if (index != -1)
            {
                m_activePedestrians.RemoveAt(index);
            }
        }

        ObjectPoolManager.Instance.DestroyPooled(character.gameObject);
    }

    /// <summary>
    /// Takes an instance from the pool, names it, parents it under the manager and registers it as
    /// active.
    /// </summary>
    public Character SpawnCharacter(GameObject template, string name)
    {
        Character character = ObjectPoolManager.Instance.CreatePooled(template).GetComponent<Character>();
        character.name = name;
        character.transform.parent = transform;
        AddCharacter(character);
        return character;
    }

    public Character SpawnCharacter(SpawnData spawnData, Character template)
    {
        // The name is the template name plus the running count, so a template named X with three
        // earlier spawns in this record becomes X(3).
        Character character = SpawnCharacter(template.gameObject, template.name + "(" + spawnData.m_numSpawned + ")");

        if (character != null)
        {
            // Streak tracking: spawning A on an empty stack gives [A], a second A gives [A, A],
            // and a different type clears the stack without recording itself.
            if (spawnData.m_previousSpawnStack.Count > 0)
            {
                if (spawnData.m_previousSpawnStack[0] == template.GetHashCode())
                {
                    spawnData.m_previousSpawnStack.Add(template.GetHashCode());
                }
                else
                {
                    spawnData.m_previousSpawnStack.Clear();
                }
            }
            else
            {
                spawnData.m_previousSpawnStack.Add(template.GetHashCode());
            }

            // The stored count (0 on a miss) plus this spawn; the first spawn of a type is recorded
            // as 1.
            int spawnedOfType = 0;
            spawnData.m_spawnedOfTypeDictionary.TryGetValue(template.GetHashCode(), out spawnedOfType);
            spawnedOfType++;
            // Removing and re-adding stores the new count whether or not the key was already
            // present.
            spawnData.m_spawnedOfTypeDictionary.Remove(template.GetHashCode());
            spawnData.m_spawnedOfTypeDictionary.Add(template.GetHashCode(), spawnedOfType);

            spawnData.m_numSpawned++;
        }
        return character;
    }

    /// <summary>
    /// Weighted random choice of the next template, excluding the type that just spawned twice in a
    /// row and damping types that already exceed their share.
    /// </summary>
    public Character GetNextCharacterToSpawn(SpawnData spawnData)
    {
        int prevSpawnType = 0;
        // A streak of two or more is consumed here: the stack is cleared, and its type is excluded
        // only when there is more than one template to choose from; zero means nothing is
        // excluded.
        if (spawnData.m_previousSpawnStack.Count >= 2)
        {
            if (spawnData.m_spawnInfo.Length > 1)
            {
                prevSpawnType = spawnData.m_previousSpawnStack[0];
            }
            spawnData.m_previousSpawnStack.Clear();
        }

        // Only the templates still eligible contribute to the total, so the random draw below
        // covers just their weights.
        float totalProbability = 0.0f;
        for (int j = 0; j < spawnData.m_spawnInfo.Length; j++)
        {
            if (spawnData.m_spawnInfo[j].m_character.GetHashCode() != prevSpawnType)
            {
                totalProbability += spawnData.m_spawnInfo[j].m_probability;
            }
        }
        Character characterToSpawn = null;
        int safetyNet = 0;
        while (spawnData.m_spawnInfo.Length > 0)
        {
            // Subtracting weights in order selects the first entry where the draw reaches zero;
            // with weights 40 and 60 and a draw of 55, the first leaves 15 and the second brings
            // it to -45, so the second is the candidate.
            float randomComp = UnityEngine.Random.Range(0.0f, totalProbability);
            for (int j = 0; j < spawnData.m_spawnInfo.Length; j++)
            {
                if (spawnData.m_spawnInfo[j].m_character.GetHashCode() != prevSpawnType)
                {
                    randomComp -= spawnData.m_spawnInfo[j].m_probability;
                    if (randomComp <= 0.0f)
                    {
                        int spawnedOfType = 0;
                        spawnData.m_spawnedOfTypeDictionary.TryGetValue(spawnData.m_spawnInfo[j].m_character.GetHashCode(), out spawnedOfType);
                        float ratio = 0.0f;
                        if (spawnData.m_numSpawned > 0)
                        {
                            // Share of this record's spawns already of this type, as a percentage;
                            // with 5 of 10 spawned the ratio is 50.
                            ratio = ((float)spawnedOfType / spawnData.m_numSpawned) * 100.0f;
                        }
                        // A candidate is rejected when 90% of its share exceeds its weight (50
                        // gives 45, so a weight of 40 rejects it); later entries then become
                        // candidates in turn, and after eleven failed passes the check is
                        // bypassed.
                        if (ratio * 0.9f <= spawnData.m_spawnInfo[j].m_probability || safetyNet > 10)
                        {
                            characterToSpawn = spawnData.m_spawnInfo[j].m_character;
                        }
                    }
                }
                if (characterToSpawn != null)
                {
                    break;
                }
            }
            if (characterToSpawn != null)
            {
                break;
            }
            // Each full pass without a pick redraws; an empty template array skips the loop and
            // returns null.
            safetyNet++;
        }
        return characterToSpawn;
    }

    public static Player Player
    {
        get { return Instance.m_player; }
    }

    public static bool SpawnCustomers
    {
        get { return Instance.m_spawnCustomers; }
        set { Instance.m_spawnCustomers = value; }
    }

    public static int NumActiveCustomers
    {
        get { return Instance.m_activeCustomers.Count; }
    }

    /// <summary>
    /// Returns the live list, so changes made by callers alter the manager's own state.
    /// </summary>
    public static List<Customer> ActiveCustomers
    {
        get { return Instance.m_activeCustomers; }
    }

    /// <summary>
    /// Built once by searching the scene; employees that appear after the first read are not picked
    /// up.
    /// </summary>
    public static List<Employee> ActiveEmployees
    {
        get
        {
            CharacterManager instance = Instance;
            if (instance.m_activeEmployees == null)
            {
                instance.m_activeEmployees = new List<Employee>();

                Employee[] employees = FindObjectsOfType(typeof(Employee)) as Employee[];
                if (employees != null)
                {
                    foreach (Employee btRunner in employees)
                    {
                        instance.m_activeEmployees.Add(btRunner);
                    }
                }
            }

            return instance.m_activeEmployees;
        }
    }

    public static List<Character> ActiveCharacters
    {
        get { return Instance.m_activeCharacters; }
    }

    /// <summary>
    /// Checks for a manager without creating one, unlike the other static accessors.
    /// </summary>
    public static bool HasInstance()
    {
        return (m_instance != null);
    }

    public static float WarningScalePhase
    {
        get { return Instance.m_warningScalePhase; }
    }

    public static Vector3 BalloonArrowLocalPosition
    {
        get
        {
            return Instance.m_balloonArrowLocalPosition;
        }
    }

    public SpawnData CustomerSpawnData
    {
        get
        {
            return m_customerSpawnData;
        }
    }
}
