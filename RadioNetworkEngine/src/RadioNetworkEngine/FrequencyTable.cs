/*
 * Holds a radio unit's address and eight frequency sub-bands, and turns them into a 34-byte
 * big-endian block through GetDataArray. FrequencyTable owns an array of FrequencyRange objects.
 * Its equality, dirty check, serialization and cloning each walk all MAX_SUBBANDS slots and hand
 * each slot to the matching FrequencyRange member. A field holding 0xFFFF counts as unset for the
 * dirty checks, and an address of 0x0000 or 0xFFFF matches any address in Equals.
 */
namespace DalleTro.RadioNetworkEngine
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class FrequencyTable : ICloneable
    {
        public const int MAX_SUBBANDS = 8;
        
        ushort m_unitAddress;
        /// <summary>
        /// Slots start out null. Equals, IsDirty, GetDataArray and Clone call members on every
        /// slot, so all eight must be assigned before any of them runs.
        /// </summary>
        FrequencyRange[] m_freqRanges = new FrequencyRange[MAX_SUBBANDS];

        public ushort UnitAddress
        {
            get { return m_unitAddress; }
            set { m_unitAddress = value; }
        }

        /// <summary>
        /// Returns the live array, so callers fill or replace slots directly rather than through a
        /// setter.
        /// </summary>
        public FrequencyRange[] FreqRanges
        {
            get { return m_freqRanges; }
        }

        public override bool Equals(object obj)
        {
            bool ret = obj is FrequencyTable;
            if (ret)
            {
                FrequencyTable compare = obj as FrequencyTable;
                // The address test passes when the addresses match or when the other table's
                // address is 0xFFFF or 0x0000. For example, this 0x0012 against other 0xFFFF
                // passes, but this 0xFFFF against other 0x0012 fails, so the result depends on
                // which side calls Equals.
                ret = !(compare.UnitAddress != UnitAddress &&
                        compare.UnitAddress != 0xFFFF)
                        || compare.UnitAddress == 0x0000;

                for (int ii = 0; ii < MAX_SUBBANDS; ii++)
                {
                    // Once one pair of ranges differs, ret stays false and the later slots are not
                    // compared.
                    if (ret) ret = compare.FreqRanges[ii].Equals(FreqRanges[ii]);
                }
            }
            return ret;
        }

        public override int GetHashCode()
        {
            return (int)m_unitAddress;
        }

        #region IModified Members

        public bool IsDirty
        {
            get
            {
                bool ret = false;
                // Any address other than the two blank values 0xFFFF and 0x0000 marks the table as
                // changed.
                ret |= !(m_unitAddress == 0xffff || m_unitAddress == 0x0000);
                for (int ii = 0; ii < MAX_SUBBANDS; ii++)
                {
                    ret |= m_freqRanges[ii].IsDirty;
                }
                return ret;
            }
        }

        #endregion

        public List<byte> GetDataArray()
        {
            List<Byte> arrayData = new List<byte>();

            // Address 0x0000 is sent as 0xFF 0xFF, the same bytes as the 0xFFFF blank address.
            if (m_unitAddress == 0x0000)
            {
                arrayData.Add(0xff);
                arrayData.Add(0xff);
            }
            else
            {
                // High byte first: address 0x1234 is written as 0x12 then 0x34.
                arrayData.Add((byte)((m_unitAddress >> 8) & 0xff));
                arrayData.Add((byte)((m_unitAddress >> 0) & 0xff));
            }

            // Each sub-band adds four bytes, start then end, each high byte first, giving 2 + 8 ×
            // 4 = 34 bytes in all.
            for (int ii = 0; ii < MAX_SUBBANDS; ii++)
            {
                arrayData.Add((byte)((m_freqRanges[ii].StartFreq >> 8) & 0xff));
                arrayData.Add((byte)((m_freqRanges[ii].StartFreq >> 0) & 0xff));
                arrayData.Add((byte)((m_freqRanges[ii].EndFreq >> 8) & 0xff));
                arrayData.Add((byte)((m_freqRanges[ii].EndFreq >> 0) & 0xff));
            }

            return arrayData;
        }

        #region ICloneable Members

        public object Clone()
        {
            FrequencyTable ft = new FrequencyTable();
            ft.UnitAddress = m_unitAddress;

            for (int ii = 0; ii < MAX_SUBBANDS; ii++)
            {
                // Each range is cloned, so the copy and the original share no FrequencyRange
                // objects.
                ft.FreqRanges[ii] = (FrequencyRange)m_freqRanges[ii].Clone();
            }
            return ft;
        }
        #endregion
    }

    /// <summary>
    /// A start/end pair of 16-bit frequencies, where 0xFFFF in a field counts as unset.
    /// </summary>
    [Serializable]
    public class FrequencyRange : ICloneable
    {
        ushort m_startFreq;
        ushort m_endFreq;

        public ushort StartFreq
        {
            get { return m_startFreq; }
            set { m_startFreq = value; }
        }

        public ushort EndFreq
        {
            get { return m_endFreq; }
            set { m_endFreq = value; }
        }

        public FrequencyRange() { }
        public FrequencyRange(ushort startFreq, ushort endFreq)
        {
            m_startFreq = startFreq;
            m_endFreq = endFreq;
        }

        public override bool Equals(object obj)
        {
            bool ret = obj is FrequencyRange;
            if (ret)
            {
                FrequencyRange compare = obj as FrequencyRange;
                ret = compare.StartFreq == StartFreq;
                if (ret)
                    ret = compare.EndFreq == EndFreq;
            }
            return ret;
        }

        public override int GetHashCode()
        {
            return m_startFreq << 16 + m_endFreq;
        }

        #region IModified Members

        public bool IsDirty
        {
            get
            {
                bool ret = false;

                // The range is dirty when either bound differs from 0xFFFF, so it is clean only
                // when both are 0xFFFF. A range built by the parameterless constructor has both
                // bounds at 0 and so counts as dirty.
                ret |= !(m_startFreq == 0xffff);
                ret |= !(m_endFreq == 0xffff);

                return ret;
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return new FrequencyRange(m_startFreq, m_endFreq);
        }

        #endregion
    }
}
