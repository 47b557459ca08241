using System;

namespace MHCoder
{
    /// <summary>
    /// The firmware file coder of the Pico radios' firmware upgrade (RadioInterfaceV6).
    /// The coding of the makers' firmware files is not in this tree: here firmware files are stored plain,
    /// so Decode returns the block as it is. MAX_DATA_SIZE lists the valid file sizes, one per upgrade type.
    /// </summary>
    public class MHCoder
    {
        /// <summary>Valid firmware file sizes; the index is the upgrade type id.</summary>
        public static readonly int[] MAX_DATA_SIZE = { 0x10000, 0x20000, 0x40000, 0x80000 };

        /// <summary>
        /// Only checks that upgradeTypeId indexes MAX_DATA_SIZE. The copy returned leaves block16
        /// unchanged when the caller edits it.
        /// </summary>
        public byte[] Decode(int upgradeTypeId, byte[] block16, int blockIndex)
        {
            if (upgradeTypeId < 0 || upgradeTypeId >= MAX_DATA_SIZE.Length)
                throw new ArgumentOutOfRangeException("upgradeTypeId");
            return (byte[])block16.Clone();
        }
    }
}
