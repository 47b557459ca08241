using System;
using System.Collections.Generic;

namespace DalleTro.RadioNetworkEngine
{
    /// <summary>
    /// The hop pattern a Pico radio reports (RadioInterfaceV6.ReadHopPattern).
    /// A Seed pattern lists channel numbers, StartFreq + (channel - 1) * ChSpace giving their frequency in kHz;
    /// a Table pattern lists the frequencies themselves in Hz.
    /// </summary>
    public class HopPattern
    {
        public enum HopPatternType : byte
        {
            Seed = 0,
            Table = 1
        }

        private List<uint> m_pattern = new List<uint>();

        /// <summary>
        /// Only Type, PatternSize, TxFreq and ChSpace (taken from txBC) are kept. Pattern starts
        /// empty and the caller fills it.
        /// </summary>
        public HopPattern(HopPatternType type, ushort seedOrCount, byte patternSize, ushort txFreq, ushort txBC, ushort rxBW, uint syncWord)
        {
            Type = type;
            PatternSize = patternSize;
            TxFreq = txFreq;
            ChSpace = txBC;
        }

        public HopPattern(HopPatternType type, ushort seedOrCount, byte patternSize, ushort txFreq, ushort txBC, ushort rxBW, uint syncWord, uint rxFreq)
            : this(type, seedOrCount, patternSize, txFreq, txBC, rxBW, syncWord)
        {
        }

        /// <summary>
        /// TxFreq and ChSpace stay 0 here, so a Seed pattern built this way has StartFreq 0.
        /// </summary>
        public HopPattern(HopPatternType type, byte patternSize, uint minRssi, uint maxRssi)
        {
            Type = type;
            PatternSize = patternSize;
        }

        public HopPatternType Type { get; private set; }
        public byte PatternSize { get; private set; }
        public ushort TxFreq { get; private set; }
        /// <summary>Channel spacing in kHz.</summary>
        public ushort ChSpace { get; private set; }
        public List<uint> Pattern { get { return m_pattern; } }

        /// <summary>Lowest frequency of the pattern in kHz (the transmit frequency, read in MHz, for a Seed pattern).</summary>
        public double StartFreq
        {
            // Seed: TxFreq is in MHz, so 915 becomes 915000 kHz. Table: the entries are in Hz, so
            // a lowest entry of 902000000 becomes 902000 kHz.
            get { return Type == HopPatternType.Table ? Edge(true) / 1000.0 : TxFreq * 1000.0; }
        }

        /// <summary>Highest frequency of the pattern in kHz.</summary>
        public double StopFreq
        {
            // Seed example: TxFreq 915, ChSpace 250 and ChMax 5 give 915000 + 4 * 250 = 916000
            // kHz. With an empty pattern ChMax is 0, and the result is StartFreq - ChSpace.
            get { return Type == HopPatternType.Table ? Edge(false) / 1000.0 : StartFreq + (ChMax - 1) * ChSpace; }
        }

        /// <summary>
        /// These are channel numbers, so they only mean something for a Seed pattern. Table entries
        /// are Hz values and are cut to 16 bits here.
        /// </summary>
        public ushort ChMin { get { return (ushort)Edge(true); } }
        public ushort ChMax { get { return (ushort)Edge(false); } }

        /// <summary>
        /// An empty pattern gives 0 for both edges.
        /// </summary>
        private uint Edge(bool min)
        {
            if (m_pattern.Count == 0)
                return 0;
            uint edge = m_pattern[0];
            foreach (uint p in m_pattern)
                edge = min ? Math.Min(edge, p) : Math.Max(edge, p);
            return edge;
        }

        public override string ToString()
        {
            return string.Format("{0} pattern, {1} entries, {2:0.###} - {3:0.###} kHz", Type, PatternSize, StartFreq, StopFreq);
        }
    }
}
