using UnityEngine;

/// <summary>
/// Knows every service a desk can offer: which ones exist in the current mode, what they cost, and
/// which micro-game the current screen opens for them.
/// </summary>
public class ServicesManager : Base
{
    public enum ServiceType
    {
        None,
        // Agency (career) services
        Brochure,
        Flight,
        FlightMeal,
        Date,
        Passport,
        Hotel,
        Activities,
        Tickets,
        Pay,
        // Beach destination
        Suntan,
        SuntanTurn,
        Food,
        Pool,
        SeaShell,
        // Sightseeing destination
        Sightseeing,
        Picture,
        Info,
        // Food destination (Food is shared with the beach)
        Menu,
        // Dance destination
        Dance,
    }

    /// <summary>
    /// Same order as Customer.EmotionType, the result a micro-game reports.
    /// </summary>
    public enum ServiceResultType
    {
        Dislike,
        Neutral,
        Like,
    }

    private static ServicesManager m_instance = null;
    public static ServicesManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType(typeof(ServicesManager)) as ServicesManager;
                if (m_instance == null)
                {
                    GameObject go = new GameObject("ServicesManager");
                    m_instance = go.AddComponent<ServicesManager>();
                }
            }
            return m_instance;
        }
    }

    private void OnApplicationQuit()
    {
        m_instance = null;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    /// <summary>
    /// Wallet range the agency's customers aim their chain of services at; it widens with each
    /// location, e.g. Location1 gives 60 to 150.
    /// </summary>
    public static int CustomerWalletMin
    {
        get
        {
            switch (Game.CurrentLocation)
            {
                case Global.LocationType.Location2: return 90;
                case Global.LocationType.Location3: return 120;
            }
            return 60;
        }
    }

    public static int CustomerWalletMax
    {
        get
        {
            switch (Game.CurrentLocation)
            {
                case Global.LocationType.Location2: return 220;
                case Global.LocationType.Location3: return 290;
            }
            return 150;
        }
    }

    /// <summary>
    /// A service is available when it belongs to the current game: the agency desks in the career
    /// modes, and the services of the current destination type on a trip.
    /// </summary>
    public static bool IsServiceAvailable(ServiceType serviceType)
    {
        switch (Game.GameModeType)
        {
            case Global.GameModeType.Career:
            case Global.GameModeType.CareerTutorial:
                switch (serviceType)
                {
                    case ServiceType.Brochure:
                    case ServiceType.Flight:
                    case ServiceType.FlightMeal:
                    case ServiceType.Date:
                    case ServiceType.Passport:
                    case ServiceType.Hotel:
                    case ServiceType.Activities:
                    case ServiceType.Tickets:
                    case ServiceType.Pay:
                        return true;
                }
                return false;

            case Global.GameModeType.Destination:
                switch (Game.CurrentDestination)
                {
                    case Global.DestinationType.Beach:
                        return serviceType == ServiceType.Suntan || serviceType == ServiceType.SuntanTurn ||
                               serviceType == ServiceType.Food || serviceType == ServiceType.Pool ||
                               serviceType == ServiceType.SeaShell;
                    case Global.DestinationType.SightSeeing:
                        return serviceType == ServiceType.Sightseeing || serviceType == ServiceType.Picture ||
                               serviceType == ServiceType.Info;
                    case Global.DestinationType.Food:
                        return serviceType == ServiceType.Menu || serviceType == ServiceType.Food;
                    case Global.DestinationType.Dance:
                        return serviceType == ServiceType.Dance;
                }
                return false;
        }
        return false;
    }

    /// <summary>
    /// True when a station of the current level lists the service.
    /// </summary>
    public static bool DoesAnyStationSatisfyService(ServiceType serviceType)
    {
        Station[] stations = StationManager.Stations;
        if (stations == null)
        {
            return false;
        }

        foreach (Station station in stations)
        {
            if (station != null && station.SatisfiesService(serviceType))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A service has a micro-game when the current screen has one for it (see ShowMicroGame).
    /// </summary>
    public static bool ServiceHasMicroGame(ServiceType serviceType)
    {
        return GetMicroGame(serviceType) != null;
    }

    /// <summary>
    /// Money a customer pays for a service: the full price when liked, half when neutral, nothing
    /// when disliked. Destination services earn no money.
    /// </summary>
    public static int GetServiceCost(ServiceType serviceType, ServiceResultType serviceResult)
    {
        int cost = 0;
        switch (serviceType)
        {
            case ServiceType.Brochure:   cost = 20; break;
            case ServiceType.Flight:     cost = 60; break;
            case ServiceType.FlightMeal: cost = 30; break;
            case ServiceType.Date:       cost = 30; break;
            case ServiceType.Passport:   cost = 30; break;
            case ServiceType.Hotel:      cost = 50; break;
            case ServiceType.Activities: cost = 40; break;
            case ServiceType.Tickets:    cost = 30; break;
        }

        switch (serviceResult)
        {
            case ServiceResultType.Neutral: return cost / 2;
            case ServiceResultType.Dislike: return 0;
        }
        return cost;
    }

    /// <summary>
    /// Opens the current screen's micro-game for the service on the station, for the customer.
    /// </summary>
    public void ShowMicroGame(ServiceType serviceType, Station station, Customer customer)
    {
        BaseMicroGame microGame = GetMicroGame(serviceType);
        if (microGame != null)
        {
            station.ShowMicroGame(microGame, customer);
        }
    }

    /// <summary>
    /// Asks the current game screen, which also consults its game mode; other screens ask their
    /// game mode only.
    /// </summary>
    private static BaseMicroGame GetMicroGame(ServiceType serviceType)
    {
        Screen screen = ScreenManager.Instance.CurrentScreen;
        if (screen == null)
        {
            return null;
        }

        BaseGameScreen baseGameScreen = screen as BaseGameScreen;
        if (baseGameScreen != null)
        {
            return baseGameScreen.GetMicroGameForServiceType(serviceType);
        }

        if (screen.GameMode != null)
        {
            return screen.GameMode.GetMicroGameForServiceType(serviceType);
        }
        return null;
    }
}
