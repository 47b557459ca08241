using System;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// A radio named by its network and its ID, with the image the views show for it.
    /// Two instances are the same radio when Network and Radio match: the image index is
    /// only for display (the diagnostic view looks an embedded radio up with another image
    /// than the one it was stored with). Sorted by network, then radio.
    /// </summary>
    public class NetworkRadio : IComparable<NetworkRadio>, IComparable
    {
        private readonly string m_network;
        private readonly string m_radio;
        private readonly int m_imageIndex;

        public NetworkRadio(string network, string radio, int imageIndex)
        {
            // Null becomes empty, so Compare, Equals and GetHashCode never see null. GetHashCode
            // would throw on a null field.
            m_network = network ?? string.Empty;
            m_radio = radio ?? string.Empty;
            m_imageIndex = imageIndex;
        }

        /// <summary>Name of the radio network</summary>
        public string Network
        {
            get { return m_network; }
        }

        /// <summary>ID of the radio within its network</summary>
        public string Radio
        {
            get { return m_radio; }
        }

        /// <summary>Index of the radio's image in the views' image lists</summary>
        public int ImageIndex
        {
            get { return m_imageIndex; }
        }

        public int CompareTo(NetworkRadio other)
        {
            // A null sorts before every radio.
            if (ReferenceEquals(other, null))
                return 1;

            // Network decides first and radio only breaks ties, so "B:1" sorts after "A:9".
            int ret = Compare(m_network, other.m_network);
            if (ret == 0)
                ret = Compare(m_radio, other.m_radio);
            return ret;
        }

        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;

            NetworkRadio other = obj as NetworkRadio;
            if (other == null)
                throw new ArgumentException("Object is not a NetworkRadio", "obj");

            return CompareTo(other);
        }

        public override bool Equals(object obj)
        {
            NetworkRadio other = obj as NetworkRadio;
            if (other == null)
                return false;

            // This is exact ordinal equality, the same test as Compare's ordinal tie-break, so
            // CompareTo returns 0 exactly when Equals is true.
            return m_network == other.m_network && m_radio == other.m_radio;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The multiplier makes ("a","b") and ("b","a") hash differently in general.
                // unchecked lets the product wrap on overflow instead of throwing.
                return (m_network.GetHashCode() * 397) ^ m_radio.GetHashCode();
            }
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", m_network, m_radio);
        }

        //Natural order for display, made consistent with Equals: names that the culture
        //sees as equal but that differ are still told apart
        private static int Compare(string a, string b)
        {
            int ret = string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
            // "NET" and "net" are equal when case is ignored. The ordinal step then puts "NET"
            // first, because 'N' (78) is less than 'n' (110).
            if (ret == 0)
                ret = string.CompareOrdinal(a, b);
            return ret;
        }
    }
}
