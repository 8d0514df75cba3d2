/*
 * Keeps one global settings record and up to five per-slot player profiles, loading them from XML
 * files in a per-user application-data folder and saving them back. Awake calls ReadProfiles,
 * which fills the global record and one PlayerProfile per slot file, then makes sure the current
 * slot names a loaded profile. OnApplicationQuit calls WriteProfiles, which saves only after a
 * read has happened. Each profile type writes its own XML element in WriteToXml and parses it back
 * with XPath in ReadFromXml, under a savedata root that the manager writes. File text passes
 * through DecryptString before parsing and EncryptString after building, so the two must stay
 * inverses.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.XPath;
using System.Text;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;

public class ProfileManager : Base
{
	/// <summary>
	/// Written as the version attribute on the savedata root by both WriteGlobalProfile and
	/// WritePlayerProfile.
	/// </summary>
	private const	string	VERSION			= "1.0";

	/// <summary>
	/// Shared settings saved to globalsettings.dat. Awake replaces it with a default instance, and
	/// so does a load whose file lacks a global element.
	/// </summary>
	private GlobalProfile									m_globalProfile;
	/// <summary>
	/// Loaded profiles keyed by slot, and null until ReadProfiles runs. Because the dictionary is
	/// sorted, its first key is the lowest slot, which the fallback slot choice in ReadProfiles and
	/// DeleteProfile relies on.
	/// </summary>
	private SortedDictionary<SlotType, PlayerProfile>		m_playerProfiles;
	/// <summary>
	/// Set by ReadProfiles. WriteProfiles does nothing while this is false, so default empty data
	/// cannot overwrite the files before they were loaded.
	/// </summary>
	private bool											m_profilesRead;

	/// <summary>
	/// Slot1 is 0 because None is -1, so the five real slots map to file numbers 000 to 004. Num is
	/// the count and the loop bound, not a slot.
	/// </summary>
	public enum SlotType { None = -1, Slot1, Slot2, Slot3, Slot4, Slot5, Num };

	/// <summary>
	/// A reader standing on the node's own element, so GetAttribute reads that element's attributes.
	/// </summary>
	private static XmlReader ReadElement(XPathNavigator node)
	{
		// ReadSubtree leaves the reader positioned before the node, so the single Read is needed.
		// Without it, GetAttribute would return null for every attribute.
		XmlReader reader = node.ReadSubtree();
		reader.Read();
		return reader;
	}

	/// <summary>
	/// Settings shared by all slots: the current slot, the display mode and two volumes, all stored
	/// as attributes of one global element.
	/// </summary>
	public class GlobalProfile
	{
		public ProfileManager.SlotType m_currentSlotType;
		public bool	m_isFullScreen;
		public float m_musicVolume;
		public float m_soundEffectVolume;

		/// <summary>
		/// These defaults apply when no settings file exists: no current slot, full screen, and
		/// both volumes at full.
		/// </summary>
		public GlobalProfile()
		{
			m_currentSlotType		= ProfileManager.SlotType.None;
			m_isFullScreen			= true;
			m_musicVolume			= 1.0f;
			m_soundEffectVolume		= 1.0f;
		}

		~GlobalProfile()
        {
		}

		/// <summary>
		/// Writes one global element with four attributes. The slot is written as its integer, so
		/// None becomes -1.
		/// </summary>
		public void
		WriteToXml(XmlWriter writer)
		{
			writer.WriteStartElement("global");
			
			writer.WriteStartAttribute("currentSlot");
			writer.WriteValue((int)m_currentSlotType);
			writer.WriteEndAttribute();

			writer.WriteStartAttribute("isFullScreen");
			writer.WriteValue(m_isFullScreen);
			writer.WriteEndAttribute();

			writer.WriteStartAttribute("musicVolume");
			writer.WriteValue(m_musicVolume);
			writer.WriteEndAttribute();

			writer.WriteStartAttribute("soundEffectVolume");
			writer.WriteValue(m_soundEffectVolume);
			writer.WriteEndAttribute();

			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Returns false only when no /savedata/global element exists. A missing or malformed
		/// attribute makes Parse throw instead, and fields assigned before that attribute keep
		/// their new values. ReadGlobalProfile catches the exception.
		/// </summary>
		public bool
		ReadFromXml(XPathNavigator xPathNavigator)
		{
			XPathNavigator	globalUser = xPathNavigator.SelectSingleNode("/savedata/global");
			if (globalUser == null)
			{
				return false;
			}
			XmlReader globalUserReader = ReadElement(globalUser);

			// currentSlot comes back from its integer, so -1 restores None. ReadProfiles later
			// replaces a slot that has no loaded profile.
			m_currentSlotType		= (ProfileManager.SlotType)(System.Int32.Parse(globalUserReader.GetAttribute("currentSlot")));
			m_isFullScreen			= System.Boolean.Parse(globalUserReader.GetAttribute("isFullScreen"));
			// XmlWriter.WriteValue writes floats in an invariant format, so they are parsed with
			// InvariantCulture. This keeps 0.5 reading as 0.5 under locales that use a comma as
			// the decimal separator.
			m_musicVolume			= float.Parse(globalUserReader.GetAttribute("musicVolume"), System.Globalization.CultureInfo.InvariantCulture);
			m_soundEffectVolume		= float.Parse(globalUserReader.GetAttribute("soundEffectVolume"), System.Globalization.CultureInfo.InvariantCulture);

			return true;
		}
		
	}

	/// <summary>
	/// One save slot's progress: name, difficulty, unlock and story flags, per-location economy and
	/// flight data, seen tutorials and unlock sequences, and trophies.
	/// </summary>
	public class PlayerProfile
	{
		/// <summary>
		/// Per-trophy state, stored in m_trophyDictionary under the trophy id and saved as one
		/// trophydata element.
		/// </summary>
		public class TrophyData
		{
			public bool	m_isUnlocked;
			
			public TrophyData()
			{
				m_isUnlocked	= false;
			}
		}

		/// <summary>
		/// Progress in one location: purchases by item name, active flights by destination, a stage
		/// number per destination, which rank-up sequences were seen, money, earned stats, the
		/// current stage and the service rank.
		/// </summary>
		public class LocationData
		{
			public SortedDictionary<string, PurchaseData>		m_purchaseDictionary;
			public SortedDictionary<Global.FlightDestinationType, FlightData>	m_flightDictionary;
			/// <summary>
			/// Sized to FlightDestinationType.Num and indexed by the destination's integer value.
			/// The writer saves every element and the reader restores each one by that index.
			/// </summary>
			public int[]	m_flightDestinationStageNumber;
			/// <summary>
			/// Sized to ServiceRank.Num and indexed by the rank's integer value.
			/// </summary>
			public bool[] m_hasSeenRankUpSequence;
			public int		m_moneyEarned;
			public int		m_moneySpent;
			public int		m_appealEarned;
	        public int      m_satisfactionEarned;
			public int 		m_excitementEarned;
			public int		m_stageNumber;
			public RankManager.ServiceRank	m_serviceRank;
			
			public LocationData()
			{
				m_purchaseDictionary				= new SortedDictionary<string, PurchaseData>();
				m_flightDictionary					= new SortedDictionary<Global.FlightDestinationType, FlightData>();
				m_flightDestinationStageNumber		= new int[(int)Global.FlightDestinationType.Num];
				m_hasSeenRankUpSequence = new bool[(int)RankManager.ServiceRank.Num];
				m_moneyEarned						= 0;
				m_moneySpent						= 0;
				m_appealEarned						= 0;
				m_satisfactionEarned				= 0;
				m_excitementEarned					= 0;
				m_stageNumber						= 0;
				m_serviceRank						= RankManager.ServiceRank.Rank1;

	            for (int iFlightDestination = 0; iFlightDestination < (int)Global.FlightDestinationType.Num; ++iFlightDestination)
	            {
	                m_flightDestinationStageNumber[iFlightDestination] = 0;
	            }

	            for (int iServiceRank = 0; iServiceRank < (int)RankManager.ServiceRank.Num; ++iServiceRank)
	            {
	                m_hasSeenRankUpSequence[iServiceRank] = false;
	            }
	        }

	        ~LocationData()
	        {
				m_purchaseDictionary				= null;
				m_flightDictionary					= null;
				m_flightDestinationStageNumber		= null;
				m_hasSeenRankUpSequence				= null;
				m_flightDestinationStageNumber		= null;
				m_hasSeenRankUpSequence				= null;
	        }

			/// <summary>
			/// Starts a new rank's cycle by clearing appeal, satisfaction, excitement, the location
			/// stage, all flights and every destination stage. Money earned and spent, purchases,
			/// the service rank and the seen rank-up flags are kept.
			/// </summary>
			public void ResetAfterRankUp()
			{
				m_satisfactionEarned	= 0;
				m_appealEarned			= 0;
				m_excitementEarned		= 0;
				m_stageNumber			= 0;
				// Replaced with an empty dictionary, so no flight entries carry over into the new
				// rank or the next save.
				m_flightDictionary		= new SortedDictionary<Global.FlightDestinationType, FlightData>();

				for (int iFlightDestination = 0; iFlightDestination < (int)Global.FlightDestinationType.Num; ++iFlightDestination)
				{
					m_flightDestinationStageNumber[iFlightDestination]	= 0;
				}
			}
		}

		/// <summary>
		/// State of one purchased item. Only its version number is saved, under the item name.
		/// </summary>
		public class PurchaseData
		{
			public int	m_version;

			public PurchaseData()
			{
				m_version	= 0;
			}
		}

		/// <summary>
		/// A flight to one destination. Only the passenger count is saved, under the destination's
		/// integer value.
		/// </summary>
		public class FlightData
		{
			public int	m_numPassengers;

			public FlightData()
			{
				m_numPassengers	= 0;
			}
		}

		#region properties

		private string m_name;
		private ProfileManager.SlotType m_slot;
		private Global.DifficultyType m_difficulty;
		/// <summary>
		/// Entries are created on demand by GetLocationData, so reading any location value adds an
		/// entry that is then saved.
		/// </summary>
		private SortedDictionary<Global.LocationType, LocationData>		m_locationDictionary;
		/// <summary>
		/// A load restores only true entries, and an absent key reads as false, so a stored false
		/// and a missing key behave alike.
		/// </summary>
		private SortedDictionary<Global.TutorialType, bool>				m_hasSeenTutorialDictionary;
		private SortedDictionary<Global.LocationType, bool>				m_hasSeenLocationUnlockSequenceDictionary;
		public SortedDictionary<string, TrophyData>						m_trophyDictionary;

		private	bool	m_isShoppingUnlocked;
		private bool	m_isDestinationTravelUnlocked;
		private bool	m_hasSeenIntroStory;
		private bool	m_hasSeenOutroStory;

		/// <summary>
		/// Saved and loaded as a plain integer attribute of the playerprofile element.
		/// </summary>
		public int		m_microGameDateCalender;
		#endregion

		/// <summary>
		/// Starts with no name and slot None. CreateProfile sets both for a new profile, and
		/// ReadFromXml fills them from a file.
		/// </summary>
		public PlayerProfile()
		{
			m_name									= null;
			m_slot									= ProfileManager.SlotType.None;
			m_difficulty							= Global.DifficultyType.Casual;
			m_locationDictionary					= new SortedDictionary<Global.LocationType, LocationData>();
			m_hasSeenTutorialDictionary				= new SortedDictionary<Global.TutorialType, bool>();
			m_hasSeenLocationUnlockSequenceDictionary	= new SortedDictionary<Global.LocationType, bool>();
			m_trophyDictionary						= new SortedDictionary<string, TrophyData>();

			m_isShoppingUnlocked					= false;
			m_isDestinationTravelUnlocked			= false;
			m_hasSeenIntroStory						= false;
			m_hasSeenOutroStory						= false;
			m_microGameDateCalender					= 0;
		}

		~PlayerProfile()
		{
			m_name									= null;
			m_locationDictionary					= null;
			m_hasSeenTutorialDictionary				= null;
			m_hasSeenLocationUnlockSequenceDictionary	= null;
			m_trophyDictionary						= null;
		}

		/// <summary>
		/// Writes one playerprofile element. Scalar fields become attributes. Each location becomes
		/// a locationdata child holding purchasedata and flightdata entries, one
		/// flightdestinationstage per array index and one hasseenrankupsequence per rank. Tutorial,
		/// unlock-sequence and trophy children follow. Enum keys and values are stored as integers.
		/// </summary>
		public void
		WriteToXml(XmlWriter writer)
		{
			writer.WriteStartElement("playerprofile");
			
			writer.WriteStartAttribute("slot");
			writer.WriteValue((int)m_slot);
			writer.WriteEndAttribute();

			writer.WriteStartAttribute("difficulty");
			writer.WriteValue((int)m_difficulty);
			writer.WriteEndAttribute();

			writer.WriteStartAttribute("name");
			writer.WriteValue(m_name);
			writer.WriteEndAttribute();

			writer.WriteStartAttribute("shoppingUnlocked");
			writer.WriteValue(m_isShoppingUnlocked);
			writer.WriteEndAttribute();

			writer.WriteStartAttribute("destinationTravelUnlocked");
			writer.WriteValue(m_isDestinationTravelUnlocked);
			writer.WriteEndAttribute();
	
			writer.WriteStartAttribute("hasSeenIntroStory");
			writer.WriteValue(m_hasSeenIntroStory);
			writer.WriteEndAttribute();
			
			writer.WriteStartAttribute("hasSeenOutroStory");
			writer.WriteValue(m_hasSeenOutroStory);
			writer.WriteEndAttribute();

			writer.WriteStartAttribute("microGameDateCalender");
			writer.WriteValue(m_microGameDateCalender);
			writer.WriteEndAttribute();

			foreach (KeyValuePair<Global.LocationType, LocationData> locationGroup in m_locationDictionary)
			{
				writer.WriteStartElement("locationdata");

				writer.WriteStartAttribute("type");
				writer.WriteValue((int)locationGroup.Key);
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("moneyearned");
				writer.WriteValue(locationGroup.Value.m_moneyEarned);
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("moneyspent");
				writer.WriteValue(locationGroup.Value.m_moneySpent);
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("appealearned");
				writer.WriteValue(locationGroup.Value.m_appealEarned);
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("satisfactionearned");
				writer.WriteValue(locationGroup.Value.m_satisfactionEarned);
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("excitementearned");
				writer.WriteValue(locationGroup.Value.m_excitementEarned);
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("stagenumber");
				writer.WriteValue(locationGroup.Value.m_stageNumber);
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("servicerank");
				writer.WriteValue((int)locationGroup.Value.m_serviceRank);
				writer.WriteEndAttribute();

				foreach(KeyValuePair<string, PurchaseData> itemGroup in locationGroup.Value.m_purchaseDictionary)
				{
					writer.WriteStartElement("purchasedata");

					writer.WriteStartAttribute("name");
					writer.WriteValue(itemGroup.Key);
					writer.WriteEndAttribute();

					writer.WriteStartAttribute("version");
					writer.WriteValue(itemGroup.Value.m_version);
					writer.WriteEndAttribute();

					writer.WriteEndElement();
				}

				foreach (KeyValuePair<Global.FlightDestinationType, FlightData> flightGroup in locationGroup.Value.m_flightDictionary)
				{
					writer.WriteStartElement("flightdata");

					writer.WriteStartAttribute("type");
					writer.WriteValue((int)flightGroup.Key);
					writer.WriteEndAttribute();

					writer.WriteStartAttribute("numpassengers");
					writer.WriteValue(flightGroup.Value.m_numPassengers);
					writer.WriteEndAttribute();

					writer.WriteEndElement();
				}

				// The index doubles as the destination value, so index 2 is written as destination
				// 2 with its stage. ReadFromXml uses that value to put the stage back in the same
				// slot.
				for (int iStage = 0; iStage < locationGroup.Value.m_flightDestinationStageNumber.Length; ++iStage)
				{
					writer.WriteStartElement("flightdestinationstage");

					writer.WriteStartAttribute("destination");
					writer.WriteValue(iStage);
					writer.WriteEndAttribute();

					writer.WriteStartAttribute("stage");
					writer.WriteValue(locationGroup.Value.m_flightDestinationStageNumber[iStage]);
					writer.WriteEndAttribute();

					writer.WriteEndElement();
				}

				for (int iServiceRank = 0; iServiceRank < locationGroup.Value.m_hasSeenRankUpSequence.Length; ++iServiceRank)
				{
					writer.WriteStartElement("hasseenrankupsequence");

					writer.WriteStartAttribute("rank");
					writer.WriteValue(iServiceRank);
					writer.WriteEndAttribute();

					writer.WriteStartAttribute("value");
					writer.WriteValue(locationGroup.Value.m_hasSeenRankUpSequence[iServiceRank]);
					writer.WriteEndAttribute();

					writer.WriteEndElement();
				}

				writer.WriteEndElement();
			}

			foreach (KeyValuePair<Global.TutorialType, bool> tutorialGroup in m_hasSeenTutorialDictionary)
			{
				writer.WriteStartElement("hasSeenTutorial");

				writer.WriteStartAttribute("type");
				writer.WriteValue((int)tutorialGroup.Key);
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("seen");
				writer.WriteValue(tutorialGroup.Value);
				writer.WriteEndAttribute();

				writer.WriteEndElement();
			}

			foreach (KeyValuePair<Global.LocationType, bool> locationGroup in m_hasSeenLocationUnlockSequenceDictionary)
			{
				writer.WriteStartElement("hasSeenLocationUnlockSequence");

				writer.WriteStartAttribute("type");
				writer.WriteValue((int)locationGroup.Key);
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("seen");
				writer.WriteValue(locationGroup.Value);
				writer.WriteEndAttribute();

				writer.WriteEndElement();
			}

			foreach (KeyValuePair<string, TrophyData> trophyGroup in m_trophyDictionary)
			{
				writer.WriteStartElement("trophydata");

				writer.WriteStartAttribute("id");
				writer.WriteValue(trophyGroup.Key);
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("isUnlocked");
				writer.WriteValue(trophyGroup.Value.m_isUnlocked);
				writer.WriteEndAttribute();

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
		
		/// <summary>
		/// Returns false only when /savedata/playerprofile is missing. The playerprofile attributes
		/// are required, and a missing one makes Parse throw, which fails the load in the caller.
		/// Location attributes are optional and keep LocationData defaults when absent. Duplicate
		/// keys keep the first entry in document order. Existing dictionary entries are never
		/// cleared, so the method is meant for a fresh instance.
		/// </summary>
		public bool
		ReadFromXml(XPathNavigator xPathNavigator)
		{
			XPathNavigator	playerUser = xPathNavigator.SelectSingleNode("/savedata/playerprofile");
			if (playerUser == null)
			{
				return false;
			}
			XmlReader playerUserReader = ReadElement(playerUser);

			// The integer is cast with no range check, so any number becomes a slot value.
			// ReadPlayerProfile then rejects None.
			m_slot								= (ProfileManager.SlotType)(System.Int32.Parse(playerUserReader.GetAttribute("slot")));
			m_difficulty						= (Global.DifficultyType)(System.Int32.Parse(playerUserReader.GetAttribute("difficulty")));
			m_name								= playerUserReader.GetAttribute("name");
			m_isShoppingUnlocked				= System.Boolean.Parse(playerUserReader.GetAttribute("shoppingUnlocked"));
			m_isDestinationTravelUnlocked		= System.Boolean.Parse(playerUserReader.GetAttribute("destinationTravelUnlocked"));
			m_hasSeenIntroStory					= System.Boolean.Parse(playerUserReader.GetAttribute("hasSeenIntroStory"));
			m_hasSeenOutroStory					= System.Boolean.Parse(playerUserReader.GetAttribute("hasSeenOutroStory"));
			m_microGameDateCalender				= System.Int32.Parse(playerUserReader.GetAttribute("microGameDateCalender"));

			// Each locationdata child builds a new LocationData, so anything missing from the file
			// keeps its constructor default, such as Rank1 and zero money.
			foreach (XPathNavigator locationData in playerUser.Select("locationdata"))
			{
				LocationData locationProfile		= new LocationData();
				XmlReader locationDataProfileReader = ReadElement(locationData);

				foreach (XPathNavigator purchaseData in locationData.Select("purchasedata"))
				{
					PurchaseData purchaseProfile		= new PurchaseData();
					XmlReader purchaseDataProfileReader	= ReadElement(purchaseData);
					
					String itemName			= purchaseDataProfileReader.GetAttribute("name");
					purchaseProfile.m_version		= System.Int32.Parse(purchaseDataProfileReader.GetAttribute("version"));
					
					// A repeated item name keeps the first entry and drops the later one.
					if (!locationProfile.m_purchaseDictionary.ContainsKey(itemName))
					{
						locationProfile.m_purchaseDictionary.Add(itemName, purchaseProfile);
					}
				}

				foreach (XPathNavigator flightData in locationData.Select("flightdata"))
				{
					FlightData flightProfile							= new FlightData();
					XmlReader flightDataProfileReader					= ReadElement(flightData);
					
					Global.FlightDestinationType destinationType		= (Global.FlightDestinationType)(System.Int32.Parse(flightDataProfileReader.GetAttribute("type")));
					flightProfile.m_numPassengers		= System.Int32.Parse(flightDataProfileReader.GetAttribute("numpassengers"));
					
					// Only one flight per destination is kept, the first in the file.
					if (!locationProfile.m_flightDictionary.ContainsKey(destinationType))
					{
						locationProfile.m_flightDictionary.Add(destinationType, flightProfile);
					}
				}

				foreach (XPathNavigator flightDestinationStage in locationData.Select("flightdestinationstage"))
				{
					XmlReader flightDestinationStageProfileReader	= ReadElement(flightDestinationStage);
					
					Global.FlightDestinationType destinationType	= (Global.FlightDestinationType)(System.Int32.Parse(flightDestinationStageProfileReader.GetAttribute("destination")));
					// Destination values outside 0 to Num-1 are skipped, so the array is never
					// indexed past its bounds.
					if (((int)destinationType >= 0) && ((int)destinationType < locationProfile.m_flightDestinationStageNumber.Length))
					{
						locationProfile.m_flightDestinationStageNumber[(int)destinationType]	= System.Int32.Parse(flightDestinationStageProfileReader.GetAttribute("stage"));
					}
				}

				foreach (XPathNavigator hasSeenRankUpSequence in locationData.Select("hasseenrankupsequence"))
				{
					XmlReader hasSeenRankUpSequenceReader	= ReadElement(hasSeenRankUpSequence);

					RankManager.ServiceRank serviceRank	= (RankManager.ServiceRank)(System.Int32.Parse(hasSeenRankUpSequenceReader.GetAttribute("rank")));
					locationProfile.m_hasSeenRankUpSequence[(int)serviceRank]	= System.Boolean.Parse(hasSeenRankUpSequenceReader.GetAttribute("value"));
				}

				// A locationdata element without a type attribute is stored under
				// LocationType.None.
				Global.LocationType locationType	= Global.LocationType.None;
				String attributeValue	= locationDataProfileReader.GetAttribute("type");
				if (attributeValue != null)
				{
					locationType	= (Global.LocationType)(System.Int32.Parse(attributeValue));
				}

				attributeValue	= locationDataProfileReader.GetAttribute("moneyearned");
				if (attributeValue != null)
				{
					locationProfile.m_moneyEarned	= System.Int32.Parse(attributeValue);
				}

				attributeValue	= locationDataProfileReader.GetAttribute("moneyspent");
				if (attributeValue != null)
				{
					locationProfile.m_moneySpent	= System.Int32.Parse(attributeValue);
				}

				attributeValue	= locationDataProfileReader.GetAttribute("appealearned");
				if (attributeValue != null)
				{
					locationProfile.m_appealEarned	= System.Int32.Parse(attributeValue);
				}
			
				attributeValue	= locationDataProfileReader.GetAttribute("satisfactionearned");
				if (attributeValue != null)
				{
					locationProfile.m_satisfactionEarned	= System.Int32.Parse(attributeValue);
				}
				
                attributeValue	= locationDataProfileReader.GetAttribute("excitementearned");
				if (attributeValue != null)
				{
					locationProfile.m_excitementEarned	= System.Int32.Parse(attributeValue);
				}

				attributeValue	= locationDataProfileReader.GetAttribute("stagenumber");
				if (attributeValue != null)
				{
					locationProfile.m_stageNumber	= System.Int32.Parse(attributeValue);
				}
				
				attributeValue	= locationDataProfileReader.GetAttribute("servicerank");
				if (attributeValue != null)
				{
					locationProfile.m_serviceRank	= (RankManager.ServiceRank)(System.Int32.Parse(attributeValue));
				}
				
				// If two locationdata elements share a type, the first one wins.
				if (!m_locationDictionary.ContainsKey(locationType))
				{
					m_locationDictionary.Add(locationType, locationProfile);
				}
			}

			foreach (XPathNavigator tutorialData in playerUser.Select("hasSeenTutorial"))
			{
				XmlReader tutorialDataReader = ReadElement(tutorialData);

				String attributeValue	= tutorialDataReader.GetAttribute("type");
				if (attributeValue != null)
				{
					Global.TutorialType tutorialType	= (Global.TutorialType)(System.Int32.Parse(attributeValue));
					bool hasSeenTutorial				= System.Boolean.Parse(tutorialDataReader.GetAttribute("seen"));

					// Only true entries are stored. False ones are dropped because
					// GetHasSeenTutorial already returns false for a missing key.
					if (hasSeenTutorial)
					{
						if (!m_hasSeenTutorialDictionary.ContainsKey(tutorialType))
						{
							m_hasSeenTutorialDictionary.Add(tutorialType, hasSeenTutorial);
						}
					}
				}
			}

			foreach (XPathNavigator locationUnlockData in playerUser.Select("hasSeenLocationUnlockSequence"))
			{
				XmlReader locationUnlockDataReader	= ReadElement(locationUnlockData);

				String attributeValue	= locationUnlockDataReader.GetAttribute("type");
				if (attributeValue != null)
				{
					Global.LocationType locationType	= (Global.LocationType)(System.Int32.Parse(attributeValue));
					bool hasSeenLocationUnlockSequence	= System.Boolean.Parse(locationUnlockDataReader.GetAttribute("seen"));

					// Same rule as for tutorials: only seen sequences are kept.
					if (hasSeenLocationUnlockSequence)
					{
						if (!m_hasSeenLocationUnlockSequenceDictionary.ContainsKey(locationType))
						{
							m_hasSeenLocationUnlockSequenceDictionary.Add(locationType, hasSeenLocationUnlockSequence);
						}
					}
				}
			}

			foreach (XPathNavigator trophyData in playerUser.Select("trophydata"))
			{
				TrophyData trophyProfile		= new TrophyData();
				XmlReader	trophyDataReader	= ReadElement(trophyData);

				String trophyName				= trophyDataReader.GetAttribute("id");
				// Trophy elements without an id are skipped. One with an id but no isUnlocked
				// attribute makes Boolean.Parse throw, which fails the whole load.
				if (trophyName != null)
				{
					trophyProfile.m_isUnlocked	= System.Boolean.Parse(trophyDataReader.GetAttribute("isUnlocked"));
				
					if (!m_trophyDictionary.ContainsKey(trophyName))
					{
						m_trophyDictionary.Add(trophyName, trophyProfile);
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the stored entry, or creates, stores and returns a default one, so it never
		/// returns null. Every location accessor below goes through it and thereby adds the
		/// location to what gets saved.
		/// </summary>
		public LocationData GetLocationData(Global.LocationType locationType)
		{
			LocationData locationData;
			if (m_locationDictionary.TryGetValue(locationType, out locationData))
			{
				return locationData;
			}

			locationData	= new LocationData();
			m_locationDictionary.Add(locationType, locationData);

			return locationData;
		}

		/// <summary>
		/// Returns null when the item was never purchased at that location, though the location
		/// entry is still created.
		/// </summary>
		public PurchaseData GetPurchaseData(Global.LocationType locationType, string itemName)
		{
			LocationData locationData	= GetLocationData(locationType);

			PurchaseData purchaseData;
			if (locationData.m_purchaseDictionary.TryGetValue(itemName, out purchaseData))
			{
				return purchaseData;
			}

			return null;
		}

		/// <summary>
		/// If an entry with the same name exists, it is kept and the new one is ignored.
		/// </summary>
		public void AddPurchaseData(Global.LocationType locationType, string itemName, PurchaseData purchaseData)
		{
			LocationData locationData	= GetLocationData(locationType);

			if (!locationData.m_purchaseDictionary.ContainsKey(itemName))
			{
				locationData.m_purchaseDictionary.Add(itemName, purchaseData);
			}
		}

		/// <summary>
		/// Returns null when no flight to that destination exists.
		/// </summary>
		public FlightData GetFlightData(Global.LocationType locationType, Global.FlightDestinationType flightDestinationType)
		{
			LocationData locationData	= GetLocationData(locationType);
			
			FlightData flightData;
			if (locationData.m_flightDictionary.TryGetValue(flightDestinationType, out flightData))
			{
				return flightData;
			}

			return null;
		}

		/// <summary>
		/// An existing flight to the destination is kept. Remove it first to replace it.
		/// </summary>
		public void AddFlightData(Global.LocationType locationType, Global.FlightDestinationType flightDestinationType, FlightData flightData)
		{
			LocationData locationData	= GetLocationData(locationType);

			if (!locationData.m_flightDictionary.ContainsKey(flightDestinationType))
			{
				locationData.m_flightDictionary.Add(flightDestinationType, flightData);
			}
		}

		/// <summary>
		/// Removing a destination that has no flight does nothing.
		/// </summary>
		public void RemoveFlightData(Global.LocationType locationType, Global.FlightDestinationType flightDestinationType)
		{
			LocationData locationData	= GetLocationData(locationType);

			locationData.m_flightDictionary.Remove(flightDestinationType);
		}

		public RankManager.ServiceRank GetServiceRank(Global.LocationType locationType)
		{
			LocationData locationData	= GetLocationData(locationType);
			
			return locationData.m_serviceRank;
		}

		public void SetServiceRank(Global.LocationType locationType, RankManager.ServiceRank rank)
		{
			LocationData locationData	= GetLocationData(locationType);

			locationData.m_serviceRank	= rank;
		}

		public int GetLocationStageNumber(Global.LocationType locationType)
		{
			LocationData locationData	= GetLocationData(locationType);
			
			return locationData.m_stageNumber;
		}

		/// <summary>
		/// Wraps the stage by the stage count for the location's current rank. With a count of 4,
		/// for example, 5 becomes 1 and 4 becomes 0. The count must be nonzero, since % by zero
		/// throws.
		/// </summary>
		public void SetLocationStageNumber(Global.LocationType locationType, int stageNumber)
		{
			LocationData locationData = GetLocationData(locationType);

			locationData.m_stageNumber	= stageNumber % Global.GetNumLocationStagesForLocationAndRank(locationType, locationData.m_serviceRank);
		}

		/// <summary>
		/// Indexes the array directly, so the destination must lie in 0 to Num-1 or an
		/// IndexOutOfRangeException is thrown.
		/// </summary>
		public int GetFlightDestinationStageNumber(Global.LocationType locationType, Global.FlightDestinationType flightDestinationType)
		{
			LocationData locationData	= GetLocationData(locationType);
			
			return locationData.m_flightDestinationStageNumber[(int)flightDestinationType];
		}

		/// <summary>
		/// Wraps the same way as SetLocationStageNumber, using the count for this destination at
		/// the location's rank. Set the rank first, because the count depends on it.
		/// </summary>
		public void SetFlightDestinationStageNumber(Global.LocationType locationType, Global.FlightDestinationType flightDestinationType, int stageNumber)
		{
			LocationData locationData = GetLocationData(locationType);

			locationData.m_flightDestinationStageNumber[(int)flightDestinationType]	= stageNumber % Global.GetNumFlightDestinationStagesForFlightDestinationAndRank(flightDestinationType, locationData.m_serviceRank);
		}

		/// <summary>
		/// Returns earned minus spent, so 2000 earned and 750 spent gives 1250. Both totals are
		/// kept rather than a single balance.
		/// </summary>
		public int GetMoneyAvailable(Global.LocationType locationType)
		{
			LocationData locationData	= GetLocationData(locationType);
			
			return locationData.m_moneyEarned - locationData.m_moneySpent;
		}

		/// <summary>
		/// Indexes by the rank's integer value, so the rank must be below ServiceRank.Num.
		/// </summary>
		public bool GetHasSeenRankUpSequenceFor(Global.LocationType locationType, RankManager.ServiceRank serviceRank)
		{
			LocationData locationData	= GetLocationData(locationType);

			return locationData.m_hasSeenRankUpSequence[(int)serviceRank];
		}

		public void SetHasSeenRankUpSequenceFor(Global.LocationType locationType, RankManager.ServiceRank serviceRank, bool value)
		{
			LocationData locationData	= GetLocationData(locationType);

			locationData.m_hasSeenRankUpSequence[(int)serviceRank]	= value;
		}

		/// <summary>
		/// Returns false for a tutorial that was never recorded.
		/// </summary>
		public bool GetHasSeenTutorial(Global.TutorialType tutorialType)
		{
			bool hasSeenTutorial;
			if (m_hasSeenTutorialDictionary.TryGetValue(tutorialType, out hasSeenTutorial))
			{
				return hasSeenTutorial;
			}

			return false;
		}

		/// <summary>
		/// Adds the flag or overwrites it, so this can also clear a flag.
		/// </summary>
		public void SetHasSeenTutorial(Global.TutorialType tutorialType, bool value)
		{
			if (!m_hasSeenTutorialDictionary.ContainsKey(tutorialType))
			{
				m_hasSeenTutorialDictionary.Add(tutorialType, value);
			}
			else
			{
				m_hasSeenTutorialDictionary[tutorialType]	= value;
			}
		}

		/// <summary>
		/// Returns false for a location whose unlock sequence was never recorded.
		/// </summary>
		public bool GetHasSeenLocationUnlockSequence(Global.LocationType locationType)
		{
			bool hasSeenLocationUnlockSequence;
			if (m_hasSeenLocationUnlockSequenceDictionary.TryGetValue(locationType, out hasSeenLocationUnlockSequence))
			{
				return hasSeenLocationUnlockSequence;
			}

			return false;
		}

		public void SetHasSeenLocationUnlockSequence(Global.LocationType locationType, bool value)
		{
			if (!m_hasSeenLocationUnlockSequenceDictionary.ContainsKey(locationType))
			{
				m_hasSeenLocationUnlockSequenceDictionary.Add(locationType, value);
			}
			else
			{
				m_hasSeenLocationUnlockSequenceDictionary[locationType]	= value;
			}
		}

		/// <summary>
		/// Unlocks shopping and destination travel, then reads two numbers from the profile name:
		/// the text after its first six characters is split on hyphens. The first part sets how
		/// many locations are set up and the second is a stage value. Each of those locations gets
		/// 2000 money earned and a service rank. Four world-map tutorials are marked seen in every
		/// case. The name must be at least six characters long.
		/// </summary>
		public void ApplyCheats()
		{
			m_isShoppingUnlocked = true;
			m_isDestinationTravelUnlocked = true;
			
			// For example, if the part after the first six characters is 3-4, names becomes
			// {"3","4"}, giving 3 locations and a stage value of 4.
			string [] names = Regex.Split(m_name.Substring(6), "-");
			
			if (names.Length >= 2)
			{
				// Convert.ToInt32 throws FormatException on a non-numeric part, and the exception
				// reaches the caller of CreateProfile.
				int locations = System.Convert.ToInt32(names[0]);
				int stages = System.Convert.ToInt32(names[1]);
				
				// Locations are taken by enum value from 0 to locations-1. With 3, values 0 and 1
				// get Rank5 and value 2 is the last, unless one of them is Location3 with a stage
				// value of 5.
				for (int index = 0; index < locations; index++)
				{
					LocationData locationData = GetLocationData((Global.LocationType) index);
					
					locationData.m_moneyEarned = 2000;

					// Location3 is given Rank4 with maxed stats only when the stage value is 5.
					// Otherwise Location3 follows the same rule as any other location.
					if (index == (int) Global.LocationType.Location3 && stages - 1 == 4)
					{
						SetServiceRank((Global.LocationType) index, RankManager.ServiceRank.Rank4);

						locationData.m_appealEarned = 9999999;
						locationData.m_satisfactionEarned = 9999999;
						locationData.m_excitementEarned = 9999999;
					}
					else if (index == locations - 1)
					{
						if (stages <= 1)
						{
							SetServiceRank((Global.LocationType) index, (RankManager.ServiceRank) (stages - 1));
						}
						else
						{
							SetServiceRank((Global.LocationType) index, (RankManager.ServiceRank) (stages - 2));

							locationData.m_appealEarned = 9999999;
							locationData.m_satisfactionEarned = 9999999;
							locationData.m_excitementEarned = 9999999;
						}
					}
					else
					{
						SetServiceRank((Global.LocationType) index, RankManager.ServiceRank.Rank5);
					}
				}
			}

			SetHasSeenTutorial(Global.TutorialType.WorldMapExplainBars, true);
			SetHasSeenTutorial(Global.TutorialType.WorldMapExplainMoneyEarned, true);
			SetHasSeenTutorial(Global.TutorialType.WorldMapExplainSatisfaction, true);
			SetHasSeenTutorial(Global.TutorialType.WorldMapPlaneFull, true);
		}
		
		/// <summary>
		/// Returns null for an unknown trophy id.
		/// </summary>
		public TrophyData GetTrophyData(string trophyName)
		{
			TrophyData trophyProfile;
			if (m_trophyDictionary.TryGetValue(trophyName, out trophyProfile))
			{
				return trophyProfile;
			}

			return null;
		}

		/// <summary>
		/// If an entry with the same id exists, it is kept and the new one is ignored.
		/// </summary>
		public void AddTrophyData(string trophyName, TrophyData trophyData)
		{
			if (!m_trophyDictionary.ContainsKey(trophyName))
			{
				m_trophyDictionary.Add(trophyName, trophyData);
			}
		}

		public string Name
		{
			get {return m_name;}
			set {m_name = value;}
		}

		public ProfileManager.SlotType Slot
		{
			get {return m_slot;}
			set {m_slot = value;}
		}
		
		public Global.DifficultyType Difficulty
		{
			get {return m_difficulty;}
			set {m_difficulty = value;}
		}

		public bool ShoppingUnlocked
		{
			get {return m_isShoppingUnlocked;}
			set {m_isShoppingUnlocked = value;}
		}

		public bool DestinationTravelUnlocked
		{
			get {return m_isDestinationTravelUnlocked;}
			set {m_isDestinationTravelUnlocked = value;}
		}

		public bool HasSeenIntroStory
		{
			get {return m_hasSeenIntroStory;}
			set {m_hasSeenIntroStory = value;}
		}

		public bool HasSeenOutroStory
		{
			get {return m_hasSeenOutroStory;}
			set {m_hasSeenOutroStory = value;}
		}
	}

	public ProfileManager()
	{
	}
	
	/// <summary>
	/// Cleared in OnApplicationQuit and OnDestroy, so the next access finds or creates a fresh
	/// instance.
	/// </summary>
	private static ProfileManager m_instance = null;
	/// <summary>
	/// Returns the cached instance, else one found in the scene, else a new GameObject with the
	/// component added. Unity runs Awake during AddComponent on an active object, so the profiles
	/// are already read when this returns.
	/// </summary>
	public static ProfileManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance	=
					(ProfileManager)FindObjectOfType(typeof(ProfileManager));
				
				if (m_instance == null)
				{
					GameObject profileManager	= new GameObject("ProfileManager");
					m_instance	= profileManager.AddComponent<ProfileManager>();
				}
			}
			
			return m_instance;
		}
	}

	/// <summary>
	/// Saves everything on exit, before the instance reference is dropped.
	/// </summary>
	void
	OnApplicationQuit()
	{
		WriteProfiles();
		
		m_instance	= null;
	}
	
	/// <summary>
	/// Starts from default global settings and no profiles, reads both from disk, and keeps the
	/// object across scene loads so the loaded data stays available.
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		m_profilesRead		= false;
		m_globalProfile		= new GlobalProfile();
		m_playerProfiles	= null;
		
		ReadProfiles();

		DontDestroyOnLoad(gameObject);		
	}
	
	/// <summary>
	/// Drops the profiles and the static reference. Nothing is saved here, only in
	/// OnApplicationQuit or through the Write methods.
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();

		m_playerProfiles	= null;

		m_instance	= null;
	}

	/// <summary>
	/// Replaces the profile dictionary, reads the global file and then one file per slot, and
	/// finally checks the current slot. If no loaded profile has that slot, the lowest loaded slot
	/// is chosen, or None if nothing loaded. A saved current Slot3 with only Slot2 and Slot4 loaded
	/// becomes Slot2.
	/// </summary>
	public void
	ReadProfiles()
	{
		// Set before the files are read, so a later WriteProfiles saves even if some files failed
		// to load.
		m_profilesRead		= true;
		m_playerProfiles	= new SortedDictionary<SlotType, PlayerProfile>();

		ReadGlobalProfile();
		for (int iSlot = (int)SlotType.Slot1; iSlot < (int)SlotType.Num; ++iSlot)
		{
			ReadPlayerProfile((SlotType)iSlot);
		}

		if (!m_playerProfiles.ContainsKey(m_globalProfile.m_currentSlotType))
		{
			m_globalProfile.m_currentSlotType	= SlotType.None;
		
			// Takes the first key in sorted order, the lowest slot, and stops. With no profiles
			// the loop never runs and None remains.
			foreach (var playerProfile in m_playerProfiles.Keys)
			{
				m_globalProfile.m_currentSlotType	= playerProfile;
				break;
			}
		}
	}

	/// <summary>
	/// A missing file keeps the current global settings. A file without a global element resets
	/// them to defaults. Any exception, including a parse error, is printed and swallowed.
	/// </summary>
	private void
	ReadGlobalProfile()
	{
		try
		{
			XmlReaderSettings settings		= new XmlReaderSettings();
			settings.IgnoreWhitespace		= true;
			settings.CloseInput				= true;

            String path = System.IO.Path.Combine(PathForDocumentsFile(), "globalsettings.dat");

			if (!File.Exists(path))
			{
				return;
			}

			StringReader stringReader		= new StringReader(DecryptString(File.ReadAllText(path, System.Text.Encoding.UTF8)));
			XmlReader reader				= XmlReader.Create(stringReader, settings);
			if (reader != null)
			{
				XPathDocument	xPathDocument	= new XPathDocument(reader);
				if (xPathDocument != null)
				{
					XPathNavigator navigator	= xPathDocument.CreateNavigator();
				
					if (!m_globalProfile.ReadFromXml(navigator))
					{
						m_globalProfile	= new GlobalProfile();
					}
				}
				
				reader.Close();
			}
		}
		catch (Exception ex)
		{
			print(ex);
		}
	}

	/// <summary>
	/// Loads playerprofileNNN.dat, where NNN is the slot value padded to three digits, so Slot2
	/// reads playerprofile001.dat. The profile is stored under the slot written inside the file,
	/// not the slot whose file was read. It is skipped when that slot is None or already filled.
	/// Errors are printed and leave the slot empty.
	/// </summary>
	private void
	ReadPlayerProfile(SlotType slotType)
	{
		try
		{
			XmlReaderSettings settings		= new XmlReaderSettings();
			settings.IgnoreWhitespace		= true;
			settings.CloseInput				= true;
			
			int iSlot = (int)slotType;
            String path = System.IO.Path.Combine(PathForDocumentsFile(), "playerprofile" + iSlot.ToString("D3") + ".dat");

			if (!File.Exists(path))
			{
				return;
			}

			StringReader stringReader		= new StringReader(DecryptString(File.ReadAllText(path, System.Text.Encoding.UTF8)));
			XmlReader reader				= XmlReader.Create(stringReader, settings);
			if (reader != null)
			{
				XPathDocument xPathDocument	= new XPathDocument(reader);
				if (xPathDocument != null)
				{
					XPathNavigator navigator	= xPathDocument.CreateNavigator();
					
					PlayerProfile playerProfile	= new PlayerProfile();
					if (playerProfile.ReadFromXml(navigator))
					{
						if (playerProfile.Slot != SlotType.None && !m_playerProfiles.ContainsKey(playerProfile.Slot))
						{
							m_playerProfiles.Add(playerProfile.Slot, playerProfile);
						}
					}
				}
				
				reader.Close();
			}
		}
		catch (Exception ex)
		{
			print(ex);
		}
	}
	
	/// <summary>
	/// Saves the global file and one file per loaded profile. Files of slots with no loaded profile
	/// are left untouched.
	/// </summary>
	public void
	WriteProfiles()
	{
		if (!m_profilesRead)
		{
			return;
		}

		WriteGlobalProfile();
		
		foreach (var profiles in m_playerProfiles)
		{
			WritePlayerProfile(profiles.Value);
		}
	}
	
	/// <summary>
	/// Creates the save folder if needed, builds the whole XML document in memory under a savedata
	/// root with the version attribute, and writes the file only once the document is complete.
	/// </summary>
	public void
	WriteGlobalProfile()
	{
		XmlWriterSettings settings		= new XmlWriterSettings();
		settings.CloseOutput			= true;
		settings.Indent					= true;
		settings.IndentChars			= "  ";
		settings.Encoding				= new UTF8Encoding(true);

        String path = PathForDocumentsFile();
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        path = System.IO.Path.Combine(path, "globalsettings.dat");

		StringBuilder output			= new StringBuilder();
		XmlWriter writer				= XmlWriter.Create(output, settings);
		
		try
		{
			writer.WriteStartDocument();
			writer.WriteStartElement("savedata");

			writer.WriteStartAttribute("version");
			writer.WriteValue(VERSION);
			writer.WriteEndAttribute();

			m_globalProfile.WriteToXml(writer);

			writer.WriteEndElement();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.ToString());
			// XML that failed to build is never written, so the last good file is kept.
			return;
		}
		
		// Flushes before the StringBuilder is read, so no buffered output is missing from the
		// saved text.
		writer.Flush(); 
		writer.Close();

		string myEncryptedText			= EncryptString(output.ToString());
		File.WriteAllText(path, myEncryptedText);
	}

	/// <summary>
	/// Same flow as WriteGlobalProfile, writing to the file named after the profile's slot, so
	/// Slot5 goes to playerprofile004.dat.
	/// </summary>
	public void
	WritePlayerProfile(PlayerProfile playerProfile)
	{
		XmlWriterSettings settings		= new XmlWriterSettings();
		settings.CloseOutput			= true;
		settings.Indent					= true;
		settings.IndentChars			= "  ";
		settings.Encoding				= new UTF8Encoding(true);
		
		int iSlot = (int)playerProfile.Slot;
        String path = PathForDocumentsFile();
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        path = System.IO.Path.Combine(path, "playerprofile" + iSlot.ToString("D3") + ".dat");

		StringBuilder output			= new StringBuilder();
		XmlWriter writer				= XmlWriter.Create(output, settings);
		
		try
		{
			writer.WriteStartDocument();
			writer.WriteStartElement("savedata");

			writer.WriteStartAttribute("version");
			writer.WriteValue(VERSION);
			writer.WriteEndAttribute();

			playerProfile.WriteToXml(writer);

			writer.WriteEndElement();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.ToString());
			// XML that failed to build is never written, so the last good file is kept.
			return;
		}
		
		writer.Flush(); 
		writer.Close();

		string myEncryptedText			= EncryptString(output.ToString());
		File.WriteAllText(path, myEncryptedText);
	}
	
	/// <summary>
	/// Returns null before settings exist or while no profile is loaded or created.
	/// </summary>
	public PlayerProfile CurrentPlayerProfile
	{
		get
		{
			if (m_globalProfile == null)
			{
				return null;
			}

			if (m_playerProfiles == null || m_playerProfiles.Count <= 0)
			{
				return null;
			}

			// Null while the current slot holds no loaded profile, as the slot setter leaves None
			// for a slot without one.
			return GetPlayerProfile(m_globalProfile.m_currentSlotType);
		}
	}

	/// <summary>
	/// The getter reads m_globalProfile directly, so it needs Awake to have run.
	/// </summary>
	public SlotType CurrentPlayerProfileSlot
	{
		get
		{
			return m_globalProfile.m_currentSlotType;
		}

		// Only a slot with a loaded profile is accepted. Any other value, None included, stores
		// None.
		set
		{
			if (GetPlayerProfile(value) != null)
			{
				m_globalProfile.m_currentSlotType	= value;
			}
			else
			{
				m_globalProfile.m_currentSlotType	= SlotType.None;
			}
		}
	}

	/// <summary>
	/// Adds a new named profile in the given slot. Dictionary Add throws ArgumentException if the
	/// slot is already taken, so check with GetPlayerProfile first. The first profile becomes
	/// current even when not requested. Nothing reaches disk until a Write method runs.
	/// </summary>
	public void
	CreateProfile(SlotType slot, string profileName, bool setAsCurrentProfile)
	{ 
		PlayerProfile profile		= new PlayerProfile();
		profile.Slot				= slot;
		profile.Name				= profileName;

		m_playerProfiles.Add(profile.Slot, profile);
		
		if (setAsCurrentProfile || m_playerProfiles.Count <= 1)
		{
			CurrentPlayerProfileSlot	= slot;
		}
		
		// The cheats apply to the current profile, which is the new one only if it was just made
		// current.
		if (Global.CheatEnabled())
		{
			PlayerProfile thePlayerProfile = ProfileManager.Instance.CurrentPlayerProfile;
			thePlayerProfile.ApplyCheats();
		}
	}

	/// <summary>
	/// Removes the profile from memory and deletes its file. If the current slot then has no
	/// profile, the lowest remaining slot is selected, or None. Passing None deletes nothing but
	/// still rechecks the current slot.
	/// </summary>
	public void
	DeleteProfile(SlotType slotToDelete)
	{
        if (slotToDelete != SlotType.None)
        {
            m_playerProfiles.Remove(slotToDelete);

            int iSlot = (int)slotToDelete;
            String path = PathForDocumentsFile();
            path = System.IO.Path.Combine(path, "playerprofile" + iSlot.ToString("D3") + ".dat");
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

		if (!m_playerProfiles.ContainsKey(m_globalProfile.m_currentSlotType))
		{
			m_globalProfile.m_currentSlotType	= SlotType.None;

			// The sorted keys make the first entry the lowest remaining slot.
			foreach (var playerProfile in m_playerProfiles.Keys)
			{
				m_globalProfile.m_currentSlotType	= playerProfile;
				break;
			}
		}
	}

	/// <summary>
	/// Returns null for a slot with no loaded profile. ReadProfiles must have run, since the
	/// dictionary is null before that.
	/// </summary>
	public PlayerProfile
	GetPlayerProfile(SlotType slot)
	{
		PlayerProfile playerProfile;
		if (m_playerProfiles.TryGetValue(slot, out playerProfile))
		{
			return playerProfile;
		}

		return null;
	}

	/// <summary>
	/// Compares with ==, so the match is exact and case-sensitive.
	/// </summary>
	public bool
	ProfileNameAlreadyExists(string name)
	{
		foreach (var playerProfile in m_playerProfiles)
		{
			if (playerProfile.Value.Name == name)
			{
				return true;
			}
		}

		return false;
	}

    /// <summary>
    /// Gets the local folder path for save files.
    /// </summary>
    /// <returns>The local folder path for save files.</returns>
    public static string PathForDocumentsFile()
    {
        string path = string.Empty;
        // A fixed subfolder of the per-user application-data folder. The write methods create it
        // when missing, and reads simply find no files when it is absent.
        path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        path = System.IO.Path.Combine(path, "PeltaVan/JetSetGo");
        return path;
    }

	/// <summary>
	/// The setter assigns only on a change. The new value reaches disk at the next global save.
	/// </summary>
	public bool FullScreen
	{
		get
		{
			return m_globalProfile.m_isFullScreen;
		}
		set
		{
			if (value != m_globalProfile.m_isFullScreen)
			{
				m_globalProfile.m_isFullScreen = value;
			}
		}
	}

	/// <summary>
	/// The setter clamps to 0 to 1, so 1.4 is stored as 1 and -0.2 as 0.
	/// </summary>
	public float MusicVolume
	{
		get
		{
			return m_globalProfile.m_musicVolume;
		}
		set
		{
			m_globalProfile.m_musicVolume = Mathf.Clamp01( value );
		}
	}

	/// <summary>
	/// Clamped the same way as MusicVolume, and saved with the global settings.
	/// </summary>
	public float SoundEffectVolume
	{
		get
		{
			return m_globalProfile.m_soundEffectVolume;
		}
		set
		{
			m_globalProfile.m_soundEffectVolume = Mathf.Clamp01( value );
		}
	}

	/// <summary>
	/// Applied to each file's complete XML text before it is written. DecryptString must undo it
	/// for the saved files to load again.
	/// </summary>
	private string EncryptString (string clearText)
	{
	    string encryptedText = clearText;
	    return encryptedText;
	}
	
	private string DecryptString (string encryptedText)
	{
		     string decryptedText = encryptedText;
		     return decryptedText;
	}
}
