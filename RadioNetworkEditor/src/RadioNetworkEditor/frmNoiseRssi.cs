/*
 * Reads the selected radio's hop pattern, keeps one table row per pattern entry, then fetches
 * noise and RSSI readings for each entry and plots them against frequency. When the form is
 * activated for the first time it waits until the main form's COM port is free and claims it;
 * FormClosing releases it. Shown triggers GetHopPattern, which fills m_hopPattern, seeds the rows,
 * sets the chart's x range and enables the signal group. Get opens a connection, calls
 * ProcessNoiseRssi once for each checked series to write a table column, then UpdateChart rebuilds
 * every curve from the table. Clear sends the reset actions for the checked series and then runs
 * Get again.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;
using ZedGraph;

namespace DalleTro.RadioNetworkEditor
    {
    public partial class frmNoiseRssi : Form
        {
        private MainForm m_mainForm;

        /// <summary>
        /// Pairs a display name with an action and selection code of the kind passed to
        /// ProcessNoiseRssi; ToString returns Name, so list controls show that text.
        /// </summary>
        private class Item
            {
            public string Name;
            public byte Action;
            public byte Selection;

            public Item ( string name, byte action, byte selection )
                {
                Name = name;
                Action = action;
                Selection = selection;
                }

            public override string ToString ()
                {
                return Name;
                }
            }

        /// <summary>
        /// The radio whose unit address is queried; its RadioNetwork supplies the connection
        /// settings for every RadioInterfaceV6 this form creates.
        /// </summary>
        private BasePicoRadio m_bpr;

        private BindingSource m_bs;
        /// <summary>
        /// Column layout: 0 is Index and 1 to 8 hold the series that chk0 to chk7 select, in that
        /// order. AddLine reads column index + 1, and ProcessNoiseRssi writes column action * 3 +
        /// selection + 1.
        /// </summary>
        private DataTable m_dataTable;

        private HopPattern m_hopPattern;
        /// <summary>
        /// Indexed by series / 2, so chk0 and chk1 are orange, chk2 and chk3 green, chk4 and chk5
        /// red, and chk6 and chk7 blue.
        /// </summary>
        private Color[] m_color = { Color.Orange , Color.Green, Color.Red, Color.Blue };

        private bool m_meshNetwork;

        /// <summary>
        /// Set once the first Activated wait has claimed the COM port, so that later activations
        /// skip the wait.
        /// </summary>
        private bool m_comReady = false;

        /// <summary>
        /// m_poll keeps the Poll loop running; m_quering is true while a Get is in progress, so the
        /// loop does not start another Get.
        /// </summary>
        private bool m_poll = false;
        private bool m_quering = false;

        public frmNoiseRssi ( MainForm mainForm , BasePicoRadio bpr )
            {
            m_mainForm = mainForm;
            m_bpr = bpr;
            InitializeComponent ();

            // In a mesh network the even-numbered (master) checkboxes and their row labels are
            // hidden, leaving only the odd-numbered series selectable.
            m_meshNetwork = bpr.RadioNetwork.NetworkType == "Mesh";
            if ( m_meshNetwork )
                {
                lblSlave.Visible = false;
                lblMaster.Visible = false;
                chk0.Visible = false;
                chk2.Visible = false;
                chk4.Visible = false;
                chk6.Visible = false;
                }

            gbSignal.Text = string.Format ( "{0} - {1}", bpr.ID , Utils.FormatMac ( Utils.ByteArrayToString ( bpr.UnitAddress ) ) );

            m_dataTable = new DataTable ();
            m_dataTable.Columns.Add ( "Index" , typeof ( int ) );
            m_dataTable.Columns.Add ( "Noise" , typeof ( int ) );
            m_dataTable.Columns.Add ( "Noise (Slave)" , typeof ( int ) );
            m_dataTable.Columns.Add ( "Noise (Min)" , typeof ( int ) );
            m_dataTable.Columns.Add ( "Noise (Min - Slave)" , typeof ( int ) );
            m_dataTable.Columns.Add ( "Noise (Max)" , typeof ( int ) );
            m_dataTable.Columns.Add ( "Noise (Max - Slave)" , typeof ( int ) );
            m_dataTable.Columns.Add ( "RSSI" , typeof ( int ) );
            m_dataTable.Columns.Add ( "RSSI (Slave)" , typeof ( int ) );
            m_bs = new BindingSource ();
            m_bs.DataSource = m_dataTable;
            dataGridView1.DataSource = m_bs;

            // The initial x range of 900000 to 1000000 lasts only until UpdateScale fits the axis
            // to the hop pattern that was read.
            zgc.GraphPane.XAxis.Title.Text = "Freq (kHz)";
            zgc.GraphPane.XAxis.Scale.Min = 900000;
            zgc.GraphPane.XAxis.Scale.Max = 1000000;
            zgc.GraphPane.YAxis.Title.Text = "Signal Level (dBm)";
            zgc.GraphPane.Title.Text = "Noise/RSSI Level";
            zgc.IsShowPointValues = true;
            zgc.AxisChange ();

            if ( m_mainForm.Options.Advance ) button1.Visible = true;
            }

        /// <summary>
        /// index runs from 0 to 7 and matches chk0 to chk7. Even indexes get doubled symbol size so
        /// that a master point stays visible under the slave point of the same colour. Lines are
        /// hidden, so each reading plots as a separate marker.
        /// </summary>
        private void AddLine ( int index , string legend )
            {
            SymbolType symbolType = SymbolType.Default;
            switch ( index )
                {
                case 0:
                case 1:
                case 6:
                case 7:
                    symbolType = SymbolType.Circle;
                    break;
                case 2:
                case 3:
                    symbolType = SymbolType.TriangleDown;
                    break;
                case 4:
                case 5:
                    symbolType = SymbolType.Triangle;
                    break;
                }

            PointPairList ppl = new PointPairList ();
            for ( int i = 0 ; i < m_dataTable.Rows.Count ; i++ )
                {
                // Row i is placed at the frequency of hop pattern entry i, so m_hopPattern must
                // hold at least as many entries as the table has rows.
                ppl.Add ( CalFreqFromIndex ( i ) , (int)m_dataTable.Rows[i][index + 1] );
                }

            LineItem curve = zgc.GraphPane.AddCurve ( legend , ppl , m_color[index / 2] , symbolType );
            if ( index % 2 == 0 ) curve.Symbol.Size = curve.Symbol.Size * 2;
            curve.Line.IsVisible = false;
            }

        /// <summary>
        /// For example, StartFreq 902000, ChSpace 500 and channel 3 give 902000 + 2 * 500 = 903000.
        /// Channel 1 maps to StartFreq itself.
        /// </summary>
        private double CalFreqFromChannel ( ushort channel )
            {
            return ( m_hopPattern.StartFreq + ( channel - 1 ) * m_hopPattern.ChSpace );
            }

        /// <summary>
        /// Table-type patterns hold frequencies directly and are divided by 1000 to match the axis.
        /// Other patterns hold channel numbers that are converted through CalFreqFromChannel.
        /// </summary>
        private double CalFreqFromIndex ( int index )
            {
            if ( m_hopPattern.Type == HopPattern.HopPatternType.Table )
                return m_hopPattern.Pattern[index] / 1000.0;
            else return CalFreqFromChannel ( (ushort)m_hopPattern.Pattern[index] );
            }

        /// <summary>
        /// Adds 500 of margin on each side. For example, ChMin 1, ChMax 50, StartFreq 902000 and
        /// ChSpace 500 give an axis from 901500 to 927000.
        /// </summary>
        private void UpdateScale ()
            {
            if ( m_hopPattern.Type == HopPattern.HopPatternType.Table )
                {
                zgc.GraphPane.XAxis.Scale.Min = m_hopPattern.StartFreq - 500;
                zgc.GraphPane.XAxis.Scale.Max = m_hopPattern.StopFreq + 500;
                }
            else
                {
                zgc.GraphPane.XAxis.Scale.Min = CalFreqFromChannel ( m_hopPattern.ChMin ) - 500;
                zgc.GraphPane.XAxis.Scale.Max = CalFreqFromChannel ( m_hopPattern.ChMax ) + 500;
                }
            zgc.AxisChange ();
            zgc.Invalidate ();
            zgc.Refresh ();
            }

        /// <summary>
        /// Every curve is rebuilt from the current table contents for the boxes checked now, so
        /// unchecking a box hides its series only after the next call.
        /// </summary>
        private void UpdateChart ()
            {
            zgc.GraphPane.CurveList.Clear ();

            if ( chk0.Checked ) AddLine ( 0 , "Noise" );
            if ( chk1.Checked ) AddLine ( 1 , m_meshNetwork ? "Noise" : "Noise (Slave)" );
            if ( chk2.Checked ) AddLine ( 2 , "Noise Min" );
            if ( chk3.Checked ) AddLine ( 3 , m_meshNetwork ? "Noise Min" : "Noise Min (Slave)" );
            if ( chk4.Checked ) AddLine ( 4 , "Noise Max" );
            if ( chk5.Checked ) AddLine ( 5 , m_meshNetwork ? "Noise Max" : "Noise Max (Slave)" );
            if ( chk6.Checked ) AddLine ( 6 , "RSSI" );
            if ( chk7.Checked ) AddLine ( 7 , m_meshNetwork ? "Noise Slave": "RSSI (Slave)" );

            zgc.AxisChange ();
            zgc.Invalidate ();
            zgc.Refresh ();
            }

        /// <summary>
        /// Sends one request and prints every returned byte, converted through Utils.GetRSSI, to
        /// txtResult. The reply is stored in the table only for action 0 (selections 0 to 5,
        /// columns 1 to 6) and action 2 (selections 0 and 1, columns 7 and 8); other actions only
        /// display the text. It returns false when the reply is null.
        /// </summary>
        private bool ProcessNoiseRssi ( RadioInterfaceV6 radioInterface , byte[] ua , byte action , byte selection , bool refresh )
            {
            Cursor = Cursors.WaitCursor;
            byte[] b = radioInterface.ProcessNoiseRssi ( ua , action , selection );
            if ( null != b )
                {
                StringBuilder sb = new StringBuilder ();
                for ( int i = 0 ; i < b.Length ; i++ )
                    {
                    sb.AppendLine ( string.Format ( "{0:00}: {1}" , i , Utils.GetRSSI ( b[i].ToString () ) ) );
                    if ( action == 0 || action == 2 )
                        {
                        // Reply byte i goes to row i, so the reply must not be longer than the hop
                        // pattern that seeded the rows.
                        m_dataTable.Rows[i][( action * 3 + selection + 1 )] = Utils.GetRSSI ( b[i].ToString () );
                        }
                    }
                txtResult.Text = sb.ToString ();
                if ( refresh ) dataGridView1.Refresh ();
                }
            else
                {
                txtResult.Text = "Read Error";
                }
            Cursor = Cursors.Default;
            return ( null != b );
            }

        /// <summary>
        /// m_quering stays true for the whole call, so the Poll loop does not start an overlapping
        /// read.
        /// </summary>
        private void btnGet_Click ( object sender , EventArgs e )
            {
            m_quering = true;
            lblError.Visible = false;
            RadioInterfaceV6 radioInterface = new RadioInterfaceV6 ( m_bpr.RadioNetwork );
            if ( radioInterface.OpenConnection () )
                {
                if ( m_mainForm.LoginCheck ( radioInterface ) )
                    {   
                    // Binding notifications are suspended while many cells change and are then
                    // replayed once by ResetBindings.
                    m_bs.RaiseListChangedEvents = false;
                    // Each read runs only while lblError is hidden, so the first failed read makes
                    // every later checked series be skipped for this click.
                    if ( chk0.Checked && !lblError.Visible ) lblError.Visible = !ProcessNoiseRssi ( radioInterface , m_bpr.UnitAddress , 0 , 0 , true );
                    if ( chk1.Checked && !lblError.Visible ) lblError.Visible = !ProcessNoiseRssi ( radioInterface , m_bpr.UnitAddress , 0 , 1 , true );
                    if ( chk2.Checked && !lblError.Visible ) lblError.Visible = !ProcessNoiseRssi ( radioInterface , m_bpr.UnitAddress , 0 , 2 , true );
                    if ( chk3.Checked && !lblError.Visible ) lblError.Visible = !ProcessNoiseRssi ( radioInterface , m_bpr.UnitAddress , 0 , 3 , true );
                    if ( chk4.Checked && !lblError.Visible ) lblError.Visible = !ProcessNoiseRssi ( radioInterface , m_bpr.UnitAddress , 0 , 4 , true );
                    if ( chk5.Checked && !lblError.Visible ) lblError.Visible = !ProcessNoiseRssi ( radioInterface , m_bpr.UnitAddress , 0 , 5 , true );
                    if ( chk6.Checked && !lblError.Visible ) lblError.Visible = !ProcessNoiseRssi ( radioInterface , m_bpr.UnitAddress , 2 , 0 , true );
                    if ( chk7.Checked && !lblError.Visible ) lblError.Visible = !ProcessNoiseRssi ( radioInterface , m_bpr.UnitAddress , 2 , 1 , true );
                    m_bs.RaiseListChangedEvents = true;
                    m_bs.ResetBindings ( false );
                    }
                radioInterface.CloseConnection ();
                }
            // The chart is redrawn even when the connection or login fails, so it then shows the
            // values that were already in the table.
            UpdateChart ();
            m_quering = false;
            }

        /// <summary>
        /// Uses actions 1 and 3, the counterparts of Get's actions 0 and 2, with the same
        /// selections. ProcessNoiseRssi does not store these replies in the table. The Get that
        /// follows rereads the values and redraws the chart.
        /// </summary>
        private void btnClear_Click ( object sender , EventArgs e )
            {
            lblError.Visible = false;
            RadioInterfaceV6 radioInterface = new RadioInterfaceV6 ( m_bpr.RadioNetwork );
            if ( radioInterface.OpenConnection () )
                {
                if ( m_mainForm.LoginCheck ( radioInterface ) )
                    {
                    m_bs.RaiseListChangedEvents = false;
                    if ( chk0.Checked && !lblError.Visible ) lblError.Visible = !ProcessNoiseRssi ( radioInterface , m_bpr.UnitAddress , 1 , 0 , true );
                    if ( chk1.Checked && !lblError.Visible ) lblError.Visible = !ProcessNoiseRssi ( radioInterface , m_bpr.UnitAddress , 1 , 1 , true );
                    if ( chk2.Checked && !lblError.Visible ) lblError.Visible = !ProcessNoiseRssi ( radioInterface , m_bpr.UnitAddress , 1 , 2 , true );
                    if ( chk3.Checked && !lblError.Visible ) lblError.Visible = !ProcessNoiseRssi ( radioInterface , m_bpr.UnitAddress , 1 , 3 , true );
                    if ( chk4.Checked && !lblError.Visible ) lblError.Visible = !ProcessNoiseRssi ( radioInterface , m_bpr.UnitAddress , 1 , 4 , true );
                    if ( chk5.Checked && !lblError.Visible ) lblError.Visible = !ProcessNoiseRssi ( radioInterface , m_bpr.UnitAddress , 1 , 5 , true );
                    if ( chk6.Checked && !lblError.Visible ) lblError.Visible = !ProcessNoiseRssi ( radioInterface , m_bpr.UnitAddress , 3 , 0 , true );
                    if ( chk7.Checked && !lblError.Visible ) lblError.Visible = !ProcessNoiseRssi ( radioInterface , m_bpr.UnitAddress , 3 , 1 , true );
                    m_bs.RaiseListChangedEvents = true;
                    m_bs.ResetBindings ( false );
                    }
                radioInterface.CloseConnection ();
                }
            btnGet.PerformClick ();
            }

        /// <summary>
        /// Sets all four slave boxes unless all four are already checked, in which case it clears
        /// them. Each change fires chk_CheckedChanged.
        /// </summary>
        private void lblSlave_Click ( object sender , EventArgs e )
            {
            if ( chk1.Checked && chk3.Checked && chk5.Checked && chk7.Checked )
                {
                chk1.Checked = chk3.Checked = chk5.Checked = chk7.Checked = false;
                }
            else
                {
                chk1.Checked = chk3.Checked = chk5.Checked = chk7.Checked = true;
                }
            }

        private void lblMaster_Click ( object sender , EventArgs e )
            {
            if ( chk0.Checked && chk2.Checked && chk4.Checked && chk6.Checked )
                {
                chk0.Checked = chk2.Checked = chk4.Checked = chk6.Checked = false;
                }
            else
                {
                chk0.Checked = chk2.Checked = chk4.Checked = chk6.Checked = true;
                }
            }

        /// <summary>
        /// In a mesh network only the visible odd-numbered box is toggled. Otherwise the master and
        /// slave pair is cleared when both are checked, and set in every other case.
        /// </summary>
        private void lblNoise_Click ( object sender , EventArgs e )
            {
            if ( m_meshNetwork ) chk1.Checked = !chk1.Checked;
            else
                {
                if ( chk0.Checked && chk1.Checked )
                    {
                    chk0.Checked = chk1.Checked = false;
                    }
                else
                    {
                    chk0.Checked = chk1.Checked = true;
                    }
                }
            }

        private void lblNoiseMin_Click ( object sender , EventArgs e )
            {
            if ( m_meshNetwork ) chk3.Checked = !chk3.Checked;
            else
                {
                if ( chk2.Checked && chk3.Checked )
                    {
                    chk2.Checked = chk3.Checked = false;
                    }
                else
                    {
                    chk2.Checked = chk3.Checked = true;
                    }
                }
            }

        private void lblNoiseMax_Click ( object sender , EventArgs e )
            {
            if ( m_meshNetwork ) chk5.Checked = !chk5.Checked;
            else
                {
                if ( chk4.Checked && chk5.Checked )
                    {
                    chk4.Checked = chk5.Checked = false;
                    }
                else
                    {
                    chk4.Checked = chk5.Checked = true;
                    }
                }
            }

        private void lblRSSI_Click ( object sender , EventArgs e )
            {
            if ( m_meshNetwork ) chk7.Checked = !chk7.Checked;
            else
                {
                if ( chk6.Checked && chk7.Checked )
                    {
                    chk6.Checked = chk7.Checked = false;
                    }
                else
                    {
                    chk6.Checked = chk7.Checked = true;
                    }
                }
            }

        private void btnGetHopPattern_Click ( object sender , EventArgs e )
            {
            GetHopPattern ();
            }

        /// <summary>
        /// The button stays disabled after a successful read, so the pattern is read once per form.
        /// After a failure it is re-enabled for a retry.
        /// </summary>
        private void GetHopPattern ()
            {
            btnGetHopPattern.Enabled = false;

            bool b = false;
            lblHopPatternStatus.Text = "Reading Hop Pattern...";
            lblHopPatternStatus.ForeColor = SystemColors.ControlText;

            RadioInterfaceV6 radioInterface = new RadioInterfaceV6 ( m_bpr.RadioNetwork );
            if ( radioInterface.OpenConnection () )
                {
                if ( m_mainForm.LoginCheck ( radioInterface ) )
                    {
                    // Pico400 templates use the overload that takes a modem type: 1 when ModemType
                    // contains "Freq Hop 900", 2 when it contains "Freq Hop 400", otherwise 0. The
                    // hop type is always 1.
                    if ( m_bpr.RadioNetwork._RadioTemplate.RadioTemplateName.StartsWith ( "Pico400" ) )
                        {
                        byte modemType = 0;
                        if ( m_bpr.RadioNetwork.ModemType.Contains ( "Freq Hop 900" ) ) modemType = 1;
                        else if ( m_bpr.RadioNetwork.ModemType.Contains ( "Freq Hop 400" ) ) modemType = 2;
							byte hopType = 1;
							b = radioInterface.ReadHopPattern ( ref m_hopPattern , modemType , hopType );                        
                        }
                    else
                        b = radioInterface.ReadHopPattern ( ref m_hopPattern );
                    }
                radioInterface.CloseConnection ();
                }
            if ( b )
                {
                // Re-seeding discards any earlier readings. Noise, maximum and RSSI columns start
                // at -255 and the two minimum columns start at 0.
                m_dataTable.Rows.Clear ();
                for ( int i = 0 ; i < m_hopPattern.PatternSize ; i++ )
                    {
                    m_dataTable.Rows.Add ( new object[] { i , -255 , -255 , 0 , 0 , -255 , -255 , -255 , -255 } );
                    }
                lblHopPatternStatus.Text = m_hopPattern.ToString ();
                UpdateScale ();
                // The signal group stays disabled until a pattern has been read, because AddLine
                // and UpdateScale need m_hopPattern.
                gbSignal.Enabled = true;
                }
            else
                {
                lblHopPatternStatus.Text = "Read Hop Pattern failed!";
                lblHopPatternStatus.ForeColor = Color.Red;
                btnGetHopPattern.Enabled = true;
                }
            }

        private void frmNoiseRssi_Shown ( object sender , EventArgs e )
            {
            GetHopPattern ();
            }

        /// <summary>
        /// Get and Clear are enabled exactly when at least one of the eight boxes is checked. The
        /// chart is not redrawn here.
        /// </summary>
        private void chk_CheckedChanged ( object sender , EventArgs e )
            {
            if ( chk0.Checked || chk1.Checked || chk2.Checked || chk3.Checked ||
                chk4.Checked || chk5.Checked || chk6.Checked || chk7.Checked )
                {
                btnGet.Enabled = btnClear.Enabled = true;
                }
            else
                {
                btnGet.Enabled = btnClear.Enabled = false;
                }
            }

        private void frmNoiseRssi_Activated ( object sender , EventArgs e )
            {
            // The form is disabled and the message pump is kept running in 10 ms steps until the
            // main form reports no background task and no COM use. The port is then marked in use,
            // and FormClosing clears that mark.
            if ( !m_comReady )
                {
                Enabled = false;
                lblHopPatternStatus.Text = "Waiting for COM port connection...";
                while ( m_mainForm.BackgroundTaskRunning () || m_mainForm.ComInUse )
                    {
                    System.Threading.Thread.Sleep ( 10 );
                    Application.DoEvents ();
                    }
                m_comReady = true;
                m_mainForm.ComInUse = true;
                lblHopPatternStatus.Text = string.Empty;
                Enabled = true;
                }
            }

        /// <summary>
        /// Clearing m_poll lets a running Poll loop exit on its next pass.
        /// </summary>
        private void frmNoiseRssi_FormClosing ( object sender , FormClosingEventArgs e )
            {
            m_poll = false;
            m_mainForm.ComInUse = false;
            }

        /// <summary>
        /// A second click while the loop runs re-enters this handler through DoEvents. There the
        /// flag flips to false, so the inner call only resets the text, and the outer loop then
        /// ends. s counts 100 ms sleeps, so Get runs about every 11 ticks (roughly 1.1 s plus the
        /// read time) and is skipped while a query is already in progress.
        /// </summary>
        private void button1_Click ( object sender , EventArgs e )
            {
            int s = 0;
            m_poll = !m_poll;
            if ( m_poll ) button1.Text = "Stop";
            while ( m_poll )
                {
                s++;
                if ( !m_quering && s > 10 )
                    {
                    btnGet.PerformClick ();
                    s = 0;
                    }
                System.Threading.Thread.Sleep ( 100 );
                Application.DoEvents ();
                }
            button1.Text = "Poll";
            }
        }
    }
