using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// Sorts the items of a ListView on the text of one column (ListView.ListViewItemSorter):
    /// numbers by value, before any text that is not a number; other text alphabetically,
    /// case ignored. With Order None (the start) nothing moves.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        private int m_sortColumn = 0;
        private SortOrder m_order = SortOrder.None;

        public ListViewColumnSorter()
        {

        }

        /// <summary>Index of the column sorted on</summary>
        public int SortColumn
        {
            get { return m_sortColumn; }
            set { m_sortColumn = value; }
        }

        /// <summary>Direction of the sort; None leaves the items in place</summary>
        public SortOrder Order
        {
            get { return m_order; }
            set { m_order = value; }
        }

        public int Compare(object x, object y)
        {
            if (m_order == SortOrder.None)
                return 0;

            int ret = CompareText(GetText(x as ListViewItem), GetText(y as ListViewItem));

            // Descending order negates the result, and equal texts still give 0.
            return m_order == SortOrder.Descending ? -ret : ret;
        }

        private string GetText(ListViewItem lvi)
        {
            // A missing sub-item gives empty text, which is not a number and so sorts after all
            // numbers.
            if (lvi == null || m_sortColumn < 0 || m_sortColumn >= lvi.SubItems.Count)
                return string.Empty;

            return lvi.SubItems[m_sortColumn].Text ?? string.Empty;
        }

        private static int CompareText(string a, string b)
        {
            double da;
            double db;
            bool aIsNumber = TryParseNumber(a, out da);
            bool bIsNumber = TryParseNumber(b, out db);

            if (aIsNumber && bIsNumber)
                return da.CompareTo(db);
            if (aIsNumber)
                return -1;
            if (bIsNumber)
                return 1;

            return string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
        }

        private static bool TryParseNumber(string text, out double value)
        {
            text = text.Trim();
            // The current culture is tried first and the invariant one second. Under a culture
            // with a decimal comma, "1.5" fails the first parse (Float allows no group separator)
            // and gives 1.5 with the second.
            return Double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value)
                || Double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
