using System;

namespace DalleTro.RadioNetworkEngine
{
    /// <summary>
    /// CRC-16 of the diagnostic protocols' frames. The polynomial is not given by the rest of the code:
    /// this is CRC-16/CCITT, polynomial 0x1021 (x^16 + x^12 + x^5 + 1), most significant bit first,
    /// no final XOR; the caller chooses the initial value.
    /// </summary>
    public class crc_16
    {
        private const ushort POLYNOMIAL = 0x1021;
        private ushort m_crc;

        public void crcInit(ushort init)
        {
            m_crc = init;
        }

        public void crc_addvalue(byte value)
        {
            // The byte goes into the top eight bits because the register is shifted out most
            // significant bit first.
            m_crc ^= (ushort)(value << 8);
            // Each shift XORs in the polynomial only when the bit shifted out was one.
            for (int i = 0; i < 8; i++)
                m_crc = (m_crc & 0x8000) != 0 ? (ushort)((m_crc << 1) ^ POLYNOMIAL) : (ushort)(m_crc << 1);
        }

        public ushort crcGet()
        {
            return m_crc;
        }
    }
}
