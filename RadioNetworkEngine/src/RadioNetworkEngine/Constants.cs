/*
 * Shared enumerations and a delegate for the engine: coordinate and distance display formats,
 * serial baud rates, viewer actions, communication methods, a latitude/longitude selector, and a
 * status-message callback.
 */
namespace DalleTro.RadioNetworkEngine
{
    public enum COORDINATE_FORMAT { 
        DMS = 0,    //deg min secs
        DM  = 1,    //deg min
        D   = 2     //deg
    }
    public enum DISTANCE_FORMAT {
        KMS = 0,
        MILES = 1,
        NONE = 2
    }
    /// <summary>
    /// Numbers run opposite to speed: B230400 is 0 and B300 is 14, so numeric comparisons treat
    /// faster rates as smaller values.
    /// </summary>
    public enum BaudRate
    {
        B300 = 14,
        B600 = 13,
        B1200 = 12,
        B2400 = 11,
        B3600 = 10,
        B4800 = 9,
        B7200 = 8,
        B9600 = 7,
        B14400 = 6,
        B19200 = 5,
        B28800 = 4,
        B38400 = 3,
        B57600 = 2,
        B115200 = 1,
        B230400 = 0
    }
    public enum RadioNetworkViewerAction
    {
        Select,
        Add,
        Delete,
        Connect,
        None
    }
    public enum CommunicationMethod {

        DIAGNOSTIC_PORT = 0,
        AT_COMMAND = 1,
        IP_DIAGNOSTIC = 2,
    }
    public enum LAT_LNG {
        LAT = 0,
        LNG = 1
    }
    public delegate void UpdateStatusCallbackType(string msg);
 }
