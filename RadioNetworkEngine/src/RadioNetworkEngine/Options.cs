/*
 * Holds the program's settings as public fields with defaults, marked serializable. TaskWorker
 * passes ReadCommunity, WriteCommunity and Timeout to every SNMP session and IP scan, and
 * BroadcastRepeatTimes to each Pico firmware upgrade.
 */
using System;

namespace DalleTro.RadioNetworkEngine
{
    /// <summary>
    /// The program's settings (Tools > Options). Times are in milliseconds; the defaults lie in the
    /// ranges of the Options dialog's controls.
    /// </summary>
    [Serializable]
    public class Options
    {
        public COORDINATE_FORMAT CoordinateFormat = COORDINATE_FORMAT.D;
        public DISTANCE_FORMAT DistanceFormat = DISTANCE_FORMAT.KMS;
        public bool ShowOtherNetworks = false;
        public bool ShowRanges = false;
        public int Ranges = 10;
        public int ScanIntervalIndex = 0;
        /// <summary>
        /// Passed to RadioInterfaceV6.UpgradeRadio for both single-radio and broadcast upgrades.
        /// </summary>
        public int BroadcastRepeatTimes = 1;
        public int PingTestTimeout = 3000;
        public string ReadCommunity = "public";
        public string WriteCommunity = "private";
        /// <summary>
        /// Also used by BaseIpRadio.LoadDynamicRadios and IpScan.NetworkScan.
        /// </summary>
        public int Timeout = 10000;
        public bool UsePingDiagnostic = false;
        public int PingTimeout = 5000;
        public bool UsePingChecker = false;
        public int PingCheckerInterval = 1000;
        public int PingCheckerTimeout = 8000;
        public int PingCheckerRetry = 4;
        public int DiagnosticPollIntervalIndex = 0;
        public int DiagnosticDailyHr = 0;
        public int DiagnosticDailyMin = 0;
        public bool Advance = false;
        public string EmailAddress = string.Empty;
        public string PortNumber = string.Empty;
        public string Password = string.Empty;
    }
}
