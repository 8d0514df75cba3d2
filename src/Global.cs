/*
 * Holds game-wide constants and enumerations, plus static helpers for number formatting,
 * progression rules and choosing a screen resolution. The progression helpers read the current
 * player profile through ProfileManager and the current location through Game, so both must be set
 * up before these helpers are used. GetBestFullScreenResolution calls FindMatchingScreenResolution
 * with progressively looser filters until one succeeds. GetBestWindowedResolution derives a size
 * from the desktop alone, without consulting the list of supported resolutions.
 */
using UnityEngine;
using System.Globalization;

public class Global {

    // Game Constants
    public const int SCREEN_WIDTH                               = 1024;
    /// <summary>
    /// Together with SCREEN_WIDTH this gives a 4:3 base size.
    /// </summary>
    public const int SCREEN_HEIGHT                              = 768;
    public const string STUDIO_NAME                             = "SampleStudio";
    public const string GAME_NAME                               = "JetSetGo";
    public const string MORE_GAMES_URL                          = "http://itunes.com/mac/samplestudio";
    public const string FACEBOOK_URL                            = "http://www.facebook.com/SampleStudio";
    public const string TWITTER_URL                             = "http://www.twitter.com/SampleStudio";
    /// <summary>
    /// Starting volume levels, counted in bars.
    /// </summary>
    public const int DEFAULT_MUSIC_VOLUMEBARS                   = 6;
    public const int DEFAULT_SOUNDEFFECT_VOLUMEBARS             = 6;

    // Game Enums
    public enum GameModeType
    {
        None = -1,
        Career = 0,
        Shop,
        Destination,
        CareerTutorial,

        /// <summary>
        /// Since the first real value is 0, Num equals the count of real modes, 4 here, and None
        /// sits below the valid range.
        /// </summary>
        Num
    };

    public enum Layer
    {
        /// <summary>
        /// These values are Unity layer indices, so they must match the layer numbering set up in
        /// the project.
        /// </summary>
        MouseOver = 8,
        MouseDragRelease = 9,
        Character = 10,
        Station = 11,
        Interface2D = 12,
        MicroGameInterface3D = 13,
        Background3D = 14,
        MicroGameDragAndDrop = 15
    }

    public enum LayerMask
    {
        /// <summary>
        /// Each entry is the single bit for the matching layer; for example, MouseOver at layer 8
        /// becomes 256. Entries can be combined with | and cast to int where Unity expects a layer
        /// mask.
        /// </summary>
        MouseOver = ( 1 << (int)Layer.MouseOver ),
        MouseDragRelease = ( 1 << (int)Layer.MouseDragRelease ),        
        Character = ( 1 << (int)Layer.Character ),
        Station = ( 1 << (int)Layer.Station ),
        Interface2D = ( 1 << (int)Layer.Interface2D ),
        MicroGameInterface3D = ( 1 << (int)Layer.MicroGameInterface3D ),
        Background3D = ( 1 << (int)Layer.Background3D ),
        MicroGameDragAndDrop = ( 1 << (int)Layer.MicroGameDragAndDrop )
    }

    // Input constants
    public const POINTER_INFO.INPUT_EVENT BUTTONPRESS_CLICK     = POINTER_INFO.INPUT_EVENT.TAP;
    /// <summary>
    /// Aliases for the input events that are treated as a click and as a press.
    /// </summary>
    public const POINTER_INFO.INPUT_EVENT BUTTONPRESS_PRESS     = POINTER_INFO.INPUT_EVENT.PRESS;

    // Destinations
    public enum DestinationType
    {
        None = -1,
        Beach = 0,
        SightSeeing,
        Food,
        Dance,

        Num
    }

    // Directions
    public enum DirectionType
    {
        Left = 0,
        Right,
        Up,
        Down,

        Num
    }

    // Flight Destinations
    public enum FlightDestinationType
    {
        None = -1,
        MayanRiviera = 0,
        NiagaraFalls,
        Paris,
        Galapagos,
        NewYork,
        Hawaii,
        GrandCanyon,
        Carribbean,
        Italy,
        Brazil,
        Venice,
        RockyMountains,

        /// <summary>
        /// There are 12 real destinations, so Num is 12.
        /// </summary>
        Num
    }

    // Locations
    public enum LocationType
    {
        None = -1,
        Location1 = 0,
        Location2,
        Location3,

        Num
    }

    public enum DifficultyType
    {
        Beginner = 0,
        Casual,
        Expert,

        Num
    }

    // Story Types
    public enum StoryType
    {
        None = -1,
        Intro = 0,
        Outro,

        Num
    }

    // Tutorials
    public enum TutorialType
    {
        Career = 0,
        MicroGameActivities,
        MicroGameDance,
        MicroGameDate,
        MicroGameFlight,
        MicroGameHotel,
        MicroGamePhotograph,
        MicroGameSightSeeing,
        MicroGameSlush,
        MicroGameGestureWindow,
        WorldMapExplainBars,
        WorldMapExplainMoneyEarned,
        WorldMapExplainSatisfaction,
        WorldMapPlaneFull,
        DestinationGeneric,
        DestinationBeach,
        DestinationDance,
        DestinationFood,
        DestinationSightSeeing,
        DestinationBeachStartSlush,
        DestinationFoodTakeOrder,

        /// <summary>
        /// Num is 21, the number of tutorials listed.
        /// </summary>
        Num
    }

    // Helper Functions
    public static string ToMoneyString(int value)
    {
        // Zero is handled first because the custom '#' digit placeholder prints no digit for a
        // zero value, which would leave just the dollar sign.
        if (value == 0)
            return "$0";

        // Invariant culture keeps comma grouping regardless of the device locale: 1234567 becomes
        // $1,234,567 and -1500 becomes -$1,500.
        return value.ToString("$#,#", CultureInfo.InvariantCulture);
    }

    public static string ToNumberString(int value)
    {
        if (value == 0)
            return "0";

        // No grouping separators, unlike ToMoneyString.
        return value.ToString();
    }

    /// <summary>
    /// Destinations grow with the service rank at the current location; any rank not checked here
    /// gets the full list of four.
    /// </summary>
    public static FlightDestinationType[] GetAvailableFlightDestinationTypeArray()
    {
        ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;

        LocationType locationType = Game.CurrentLocation;

        // Rank is stored per location, so progress at one location does not widen another
        // location's list.
        RankManager.ServiceRank serviceRank = playerProfile.GetServiceRank( locationType );

        // Hardcode the destinations for first location
        if (locationType == LocationType.Location1)
        {
            // Rank1 gives two destinations and Rank2 gives three; Rank3, Rank4 and any other rank
            // all give the same four. Each call returns a new array, so callers may modify it.
            if (serviceRank == RankManager.ServiceRank.Rank1)
                return new FlightDestinationType[] 
                {   
                    FlightDestinationType.MayanRiviera,
                    FlightDestinationType.NewYork
                };
            else if (serviceRank == RankManager.ServiceRank.Rank2)
                return new FlightDestinationType[]
                {
                    FlightDestinationType.MayanRiviera,
                    FlightDestinationType.NewYork,
                    FlightDestinationType.NiagaraFalls
                };
            else if (serviceRank == RankManager.ServiceRank.Rank3)
                return new FlightDestinationType[]
                {
                    FlightDestinationType.MayanRiviera,
                    FlightDestinationType.NewYork,
                    FlightDestinationType.NiagaraFalls,
                    FlightDestinationType.Galapagos
                };
            else if (serviceRank == RankManager.ServiceRank.Rank4)
                return new FlightDestinationType[]
                {
                    FlightDestinationType.MayanRiviera,
                    FlightDestinationType.NewYork,
                    FlightDestinationType.NiagaraFalls,
                    FlightDestinationType.Galapagos
                };
            else
                return new FlightDestinationType[]
                {
                    FlightDestinationType.MayanRiviera,
                    FlightDestinationType.NewYork,
                    FlightDestinationType.NiagaraFalls,
                    FlightDestinationType.Galapagos
                };
        }
        else if( locationType == LocationType.Location2 )
        {
            // The second location follows the same rank pattern.
            if (serviceRank == RankManager.ServiceRank.Rank1)
                return new FlightDestinationType[]
                {
                    FlightDestinationType.Hawaii,
                    FlightDestinationType.GrandCanyon
                };
            else if (serviceRank == RankManager.ServiceRank.Rank2)
                return new FlightDestinationType[]
                {
                    FlightDestinationType.Hawaii,
                    FlightDestinationType.GrandCanyon,
                    FlightDestinationType.Carribbean
                };
            else if (serviceRank == RankManager.ServiceRank.Rank3)
                return new FlightDestinationType[]
                {
                    FlightDestinationType.Hawaii,
                    FlightDestinationType.GrandCanyon,
                    FlightDestinationType.Carribbean,
                    FlightDestinationType.Italy
                };
            else if (serviceRank == RankManager.ServiceRank.Rank4)
                return new FlightDestinationType[]
                {
                    FlightDestinationType.Hawaii,
                    FlightDestinationType.GrandCanyon,
                    FlightDestinationType.Carribbean,
                    FlightDestinationType.Italy
                };
            else
                return new FlightDestinationType[]
                {
                    FlightDestinationType.Hawaii,
                    FlightDestinationType.GrandCanyon,
                    FlightDestinationType.Carribbean,
                    FlightDestinationType.Italy
                };
        }
        else
        {
            // Reached for the third location and for any other value, including None.
            if( serviceRank == RankManager.ServiceRank.Rank1 )
                return new FlightDestinationType[]
                {
                    FlightDestinationType.Brazil,
                    FlightDestinationType.Paris
                };
            else if (serviceRank == RankManager.ServiceRank.Rank2)
                return new FlightDestinationType[]
                {
                    FlightDestinationType.Brazil,
                    FlightDestinationType.Paris,
                    FlightDestinationType.Venice
                };
            else if (serviceRank == RankManager.ServiceRank.Rank3)
                return new FlightDestinationType[]
                {
                    FlightDestinationType.Brazil,
                    FlightDestinationType.Paris,
                    FlightDestinationType.Venice,
                    FlightDestinationType.RockyMountains
                };
            else if (serviceRank == RankManager.ServiceRank.Rank4)
                return new FlightDestinationType[]
                {
                    FlightDestinationType.Brazil,
                    FlightDestinationType.Paris,
                    FlightDestinationType.Venice,
                    FlightDestinationType.RockyMountains
                };
            else
                return new FlightDestinationType[]
                {
                    FlightDestinationType.Brazil,
                    FlightDestinationType.Paris,
                    FlightDestinationType.Venice,
                    FlightDestinationType.RockyMountains
                };
        }
    }

    public static int GetNumLocationStagesForLocationAndRank(LocationType locationType, RankManager.ServiceRank serviceRank)
    {
        // Returns the same count for every location and rank; the arguments are not read.
        return 5;
    }

    public static int GetNumFlightDestinationStagesForFlightDestinationAndRank(FlightDestinationType flightDestinationType, RankManager.ServiceRank serviceRank)
    {
        // Returns three for every destination and rank.
        return 3;
    }

    public static bool CheatEnabled()
    {

        // Always returns false.
        return false;
    }

    /// <summary>
    /// Location1 is always open. Location2 needs Rank3 or higher at Location1, and Location3 needs
    /// Rank3 or higher at both earlier locations. The &gt;= checks depend on ServiceRank values
    /// increasing with rank.
    /// </summary>
    public static bool IsLocationUnlocked(LocationType locationType)
    {
        ProfileManager.PlayerProfile playerProfile = ProfileManager.Instance.CurrentPlayerProfile;

        if (locationType == LocationType.Location1)
            return true;
        else if (locationType == LocationType.Location2)
        {
            RankManager.ServiceRank location1ServiceRank = playerProfile.GetServiceRank(LocationType.Location1);

            if (location1ServiceRank >= RankManager.ServiceRank.Rank3)
                return true;
        }
        else if (locationType == LocationType.Location3)
        {
            RankManager.ServiceRank location1ServiceRank = playerProfile.GetServiceRank(LocationType.Location1);
            RankManager.ServiceRank location2ServiceRank = playerProfile.GetServiceRank(LocationType.Location2);

            if (location1ServiceRank >= RankManager.ServiceRank.Rank3 &&
                location2ServiceRank >= RankManager.ServiceRank.Rank3)
                return true;
        }

        // Reached for None, Num, or a rank requirement that is not met.
        return false;
    }

    public static string GetFlightDestinationNameString(Global.FlightDestinationType flightDestinationType)
    {
        // Text keys are one-based and zero-padded to two digits: Paris (2) reads
        // STR_DESTINATION_03, RockyMountains (11) reads STR_DESTINATION_12, and None maps to 00.
        int index = ((int)flightDestinationType) + 1;
        return TextManager.Instance.GetText("STR_DESTINATION_" + index.ToString("D2"));
    }
       
    public static int GetMaxPlaneSeats()
    {
        LocationType locationType = Game.CurrentLocation;

        // Seat count grows by location: 8, then 10, then 12 for Location3 and any other value.
        switch (locationType)
        {
            case LocationType.Location1:
                return 8;
            case LocationType.Location2:
                return 10;
            default:
                return 12;
        }
    }

    /// <summary>
    /// Turns on a log of the supported resolutions and the chosen one. GetBestFullScreenResolution
    /// clears it on every exit, so an enabled dump covers only a single call.
    /// </summary>
    private static bool m_debugDisplay = false;
    /// <summary>
    /// Picks the 4:3 or widescreen family from the desktop's aspect ratio, then tries four filters
    /// from strict to loose: at least the desired size at exactly 60 Hz, at least the desired size
    /// at any rate, any size at 60 Hz, and any size at any rate. The first filter that matches
    /// wins, and within it the height closest to desiredHeight is chosen. A 1280x1024 desktop
    /// (ratio 1.25) uses the 4:3 family; 1920x1080 (about 1.78) uses the widescreen one.
    /// </summary>
    public static Resolution GetBestFullScreenResolution( int desiredWidth, int desiredHeight )
    {
        // Get the supported resolutions
        Resolution[] resolutions = UnityEngine.Screen.resolutions;        

        // The best resolution to use defaults to the desktop resolution
        Resolution bestResolution = Game.Instance.DesktopResolution;

        string debugText = string.Empty;

        if (m_debugDisplay)
        {
            // Log out the resolutions we have to choose from
            debugText += "------------------------------------------------------------\n";
            debugText += "Supported resolutions:\n";

            foreach (Resolution resolution in resolutions)
            {
                debugText += "Resolution: (" + resolution.width + "x" + resolution.height + ") " + resolution.refreshRate + "hz ";

                // These labels only annotate the log; the selection never reads them.
                if (Mathf.Approximately((float)resolution.width / (float)resolution.height, 1.7777778f))
                    debugText += "(16:9)\n";
                else if (Mathf.Approximately((float)resolution.width / (float)resolution.height, 1.6f))
                    debugText += "(16:10)\n";
                else if (Mathf.Approximately((float)resolution.width / (float)resolution.height, 1.3333334f))
                    debugText += "(4:3)\n";
                else
                    debugText += "(other)\n";
            }
        }

        // Get the desktop resolution
        Resolution desktopResolution = Game.Instance.DesktopResolution;

        // Calculate the aspect ratio
        float desktopAspectRatio = (float)desktopResolution.width / (float)desktopResolution.height;

        // Check if the desktop is 4:3 or not
        if (desktopAspectRatio < 1.34f)
        {
            // This is a 4:3 screen
            if (FindMatchingScreenResolution(resolutions, desiredWidth, desiredHeight, 1.3333334f, 1.3333334f, 60, 60, desiredWidth, 99999999, desiredHeight, 99999999, 0, out bestResolution))
            {
                if (m_debugDisplay)
                    debugText += "Found a 4:3 resolution at 60hz\n";
            }
            else if (FindMatchingScreenResolution(resolutions, desiredWidth, desiredHeight, 1.3333334f, 1.3333334f, 0, 99999, desiredWidth, 99999999, desiredHeight, 99999999, 0, out bestResolution))
            {
                if (m_debugDisplay)
                    debugText += "Found a 4:3 resolution at any refresh rate\n";
            }
            else if (FindMatchingScreenResolution(resolutions, desiredWidth, desiredHeight, 1.3333334f, 1.3333334f, 60, 60, 0, 99999999, 0, 99999999, 0, out bestResolution))
            {
                if (m_debugDisplay)
                    debugText += "Found a 4:3 resolution at 60hz (no minimum size)\n";
            }
            else if (FindMatchingScreenResolution(resolutions, desiredWidth, desiredHeight, 1.3333334f, 1.3333334f, 0, 99999, 0, 99999999, 0, 99999999, 0, out bestResolution))
            {
                if (m_debugDisplay)
                    debugText += "Found a 4:3 resolution at any refresh rate (no minimum size)\n";
            }
            else
            {
                // Just use default desktop resolution
                bestResolution = Game.Instance.DesktopResolution;

                if (m_debugDisplay)
                    debugText += "Failed to find a suitable resolution defaulting to desktop resolution\n";
            }
        }
        else 
        {
            // This is some kind of widescreen screen

            // NOTE: On PC in windowed mode the actual resolution returned by Screen.resolutions is slightly smaller than the requested height
            // so we find will only find widescreen resolutions if we just shift the height up by a little bit 
            int padHeight = 0;
            
            // Widescreen covers every ratio from 1.34 up and uses the same four-step loosening as
            // the 4:3 branch. padHeight is 0, so the padded calls ask for the same height as the
            // others. Each failed search overwrites bestResolution with an empty value through its
            // out parameter, which is why the final fallback reassigns the desktop resolution.
            if (FindMatchingScreenResolution(resolutions, desiredWidth, desiredHeight + padHeight, 1.34f, 999f, 60, 60, desiredWidth, 99999999, desiredHeight, 99999999, 0, out bestResolution))
            {
                if (m_debugDisplay)
                    debugText += "Found any widescreen resolution at 60hz\n";
            }
            else if (FindMatchingScreenResolution(resolutions, desiredWidth, desiredHeight + padHeight, 1.34f, 999f, 0, 99999, desiredWidth, 99999999, desiredHeight, 99999999, 0, out bestResolution))
            {
                if (m_debugDisplay)
                    debugText += "Found any widescreen resolution at any refresh rate\n";
            }
            else if (FindMatchingScreenResolution(resolutions, desiredWidth, desiredHeight, 1.34f, 999f, 60, 60, 0, 99999999, 0, 99999999, 0, out bestResolution))
            {
                if (m_debugDisplay)
                    debugText += "Found any widescreen resolution at 60hz (no minimum size)\n";
            }
            else if (FindMatchingScreenResolution(resolutions, desiredWidth, desiredHeight, 1.34f, 999f, 0, 99999, 0, 99999999, 0, 99999999, 0, out bestResolution))
            {
                if (m_debugDisplay)
                    debugText += "Found any widescreen resolution at any refresh rate (no minimum size)\n";
            }
            else
            {
                // Just use default desktop resolution
                bestResolution = Game.Instance.DesktopResolution;

                if (m_debugDisplay)
                    debugText += "Failed to find a suitable resolution defaulting to desktop resolution\n";
            }
        }

        if (m_debugDisplay)
        {
            // Display debug info
            debugText += "......Setting resolution (" + bestResolution.width + "x" + bestResolution.height + ") " + bestResolution.refreshRate + "hz\n";
            Debug.Log(debugText.ToString());
        }

        m_debugDisplay = false;

        return bestResolution;
    }

    /// <summary>
    /// Filters the list with inclusive ranges on aspect ratio, refresh rate, width and height, plus
    /// an optional height divisor, then keeps the survivor whose height is nearest desiredHeight.
    /// Returns false, with an empty Resolution, when nothing passes. Example: desired height 768
    /// with survivors 720 and 800 gives distances 48 and 32, so 800 is chosen.
    /// </summary>
    public static bool FindMatchingScreenResolution( Resolution[] resolutions, int desiredWidth, int desiredHeight, float minAspectRatio, float maxAspectRatio, int minRefreshRate, int maxRefreshRate, int minWidth, int maxWidth, int minHeight, int maxHeight, int snapToHeightMultiple, out Resolution bestResolution)
    {
        int closestHeightSize = 9999999;

        bool foundResolution = false;

        bestResolution = new Resolution();

        foreach (Resolution resolution in resolutions)
        {
            // Calculate aspect ratio
            float aspectRatio = (float)resolution.width / (float)resolution.height;

            // Check aspect ratio
            if (aspectRatio < (minAspectRatio - 0.0001f))
                continue;

            // The 0.0001 tolerance on both bounds lets float ratios such as 4/3 match the
            // 1.3333334 bound despite rounding.
            if (aspectRatio > (maxAspectRatio + 0.0001f))
                continue;

            // Check refresh rate
            if (resolution.refreshRate < minRefreshRate)
                continue;

            if (resolution.refreshRate > maxRefreshRate)
                continue;

            // Check size requirements
            if (resolution.width < minWidth)
                continue;

            if (resolution.width > maxWidth)
                continue;

            if (resolution.height < minHeight)
                continue;

            if (resolution.height > maxHeight)
                continue;

            // Check for snap to height multiple
            if (snapToHeightMultiple != 0)
            {
                // A snapToHeightMultiple of 0 turns this check off, which also avoids a modulo by
                // zero.
                if (resolution.height % snapToHeightMultiple != 0)
                    continue;
            }

            // Find the closest resolution by the height distance
            int heightDistance = Mathf.Abs(desiredHeight - resolution.height);

            // The strict comparison keeps the first of several equally close heights, in list
            // order.
            if (heightDistance < closestHeightSize)
            {
                closestHeightSize = heightDistance;
                bestResolution = resolution;
                foundResolution = true;
            }
        }

        return foundResolution;
    }

    /// <summary>
    /// Starts from the desired size, and only if that is too tall for the desktop, shrinks the
    /// height to the desktop height minus 80 and recomputes the width at 4:3; otherwise the desired
    /// width is kept. Example: desktop height 800 and desired 1024x768 give 960x720, since 768
    /// exceeds 720. The refresh rate is left at its default.
    /// </summary>
    public static Resolution GetBestWindowedResolution(int desiredWidth, int desiredHeight)
    {
        // Start from the desired windowed size
        Resolution windowedResolution = new Resolution();

        // Get the desktop
        Resolution desktopResolution = Game.Instance.DesktopResolution;

        windowedResolution.width = desiredWidth;
        windowedResolution.height = desiredHeight;

        // Make some room for mac title bar (30 pixels) and windows task bar (40)
        // and we'll make some room on bottom since this is normal
        if( windowedResolution.height > desktopResolution.height - 80 )
        {
            windowedResolution.height = desktopResolution.height - 80;
            windowedResolution.width = (int)((float)windowedResolution.height * (4.0f / 3.0f));
        }

        return windowedResolution;
    }
}
