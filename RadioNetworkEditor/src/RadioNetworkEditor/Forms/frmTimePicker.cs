/*
 * Shows the given hour and minute on today's date in an HH:mm up-down picker, and Hour and Minute
 * read them back, ignoring the date part.
 */
using System;
using System.Windows.Forms;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// Picks a time of day (hour and minute).
    /// </summary>
    public partial class frmTimePicker : Form
    {
        public frmTimePicker(int hour, int minute)
        {
            InitializeComponent();
            dtpTime.Value = DateTime.Today.AddHours(hour).AddMinutes(minute);
        }

        public int Hour
        {
            get { return dtpTime.Value.Hour; }
        }

        public int Minute
        {
            get { return dtpTime.Value.Minute; }
        }
    }
}
