namespace PellaTor.Class
{
    public enum e_MapItem
    {
        ATTRACTION,
        SITE,
        ATM,
        BATHROOM,
        POLICE_STATION,
        HOSPITAL,
        AMBULANCE,
        MEDICAL_ASSISTANCE,
        EVENT,
        HOTEL,
        RESTAURANT,
        TRAVEL_AGENCY,
        TRANSPORT,
        STORE,
        BAR_DISCO,
        CLINIC,
        SUPERMARKET,
        TOUR_GUIDE,
        BOOKSHOP,
        PHARMACY,
        EVENT_PUBLISHER,
        LAWYER
    }
}
