using System;
using System.Collections.Generic;

namespace DalleTro.RadioNetworkEngine
{
    /// <summary>One entry of the network's channel frequency tables: a frequency and its bandwidth/direction code.</summary>
    [Serializable]
    public class ChannelTable
    {
        uint m_frequency;
        byte m_bwDir;

        public uint Frequency
        {
            get { return m_frequency; }
            set { m_frequency = value; }
        }

        public byte BwDir
        {
            get { return m_bwDir; }
            set { m_bwDir = value; }
        }

        /// <summary>
        /// Two entries are equal when both frequency and BwDir match. GetHashCode mixes the same
        /// two fields, so equal entries hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            ChannelTable compare = obj as ChannelTable;
            return compare != null && compare.Frequency == Frequency && compare.BwDir == BwDir;
        }

        public override int GetHashCode()
        {
            // BwDir is shifted into the top byte. Frequency 0x00A1B2C3 with BwDir 0x05 hashes to
            // 0x05A1B2C3.
            return (int)m_frequency ^ (m_bwDir << 24);
        }

        /// <summary>The bytes sent for this entry: the frequency, most significant byte first, then BwDir.</summary>
        public List<byte> GetDataArray()
        {
            // The result is always five bytes. Frequency 0x12345678 with BwDir 3 gives 12 34 56 78
            // 03.
            List<byte> arrayData = new List<byte>();
            arrayData.Add((byte)((m_frequency >> 24) & 0xff));
            arrayData.Add((byte)((m_frequency >> 16) & 0xff));
            arrayData.Add((byte)((m_frequency >> 8) & 0xff));
            arrayData.Add((byte)((m_frequency >> 0) & 0xff));
            arrayData.Add(m_bwDir);
            return arrayData;
        }
    }
}
