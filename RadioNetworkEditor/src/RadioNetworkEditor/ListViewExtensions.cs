using System;
using System.Windows.Forms;

namespace DalleTro.RadioNetworkEditor
{
    public static class ListViewExtensions
    {
        private const string ARROW_ASCENDING = " \u25B2";
        private const string ARROW_DESCENDING = " \u25BC";

        /// <summary>
        /// Shows the sort direction in the header of the sorted column, as an arrow after its
        /// text (the header's own sort image needs the Win32 header API, missing under mono);
        /// the other columns lose theirs.
        /// </summary>
        public static void SetSortIcon(this ListView listView, int columnIndex, SortOrder order)
        {
            if (listView == null)
                return;

            listView.BeginUpdate();
            try
            {
                for (int i = 0; i < listView.Columns.Count; i++)
                {
                    ColumnHeader ch = listView.Columns[i];
                    string text = ch.Text ?? string.Empty;

                    // Remove any earlier arrow first, so repeated calls never stack arrows. A
                    // header whose own text ends in this suffix loses it too.
                    if (text.EndsWith(ARROW_ASCENDING, StringComparison.Ordinal))
                        text = text.Substring(0, text.Length - ARROW_ASCENDING.Length);
                    else if (text.EndsWith(ARROW_DESCENDING, StringComparison.Ordinal))
                        text = text.Substring(0, text.Length - ARROW_DESCENDING.Length);

                    // An out-of-range columnIndex or SortOrder.None leaves every column without an
                    // arrow.
                    if (i == columnIndex && order == SortOrder.Ascending)
                        text += ARROW_ASCENDING;
                    else if (i == columnIndex && order == SortOrder.Descending)
                        text += ARROW_DESCENDING;

                    // Assign only on change, so unchanged headers are not redrawn.
                    if (ch.Text != text)
                        ch.Text = text;
                }
            }
            finally
            {
                // In finally so a throwing header cannot leave the list stuck without repainting.
                listView.EndUpdate();
            }
        }
    }
}
