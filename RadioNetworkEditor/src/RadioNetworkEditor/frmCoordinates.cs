/*
 * A dialog that edits the latitude and longitude of the RadioNetworkObject the caller puts in Tag
 * before showing it. Depending on the format passed to the constructor, it shows either
 * decimal-degree boxes or degree/minute/second boxes with hemisphere radio buttons. Load fills
 * both sets from the object, and each text change revalidates both sets. OK is enabled only when
 * every box parses and both forms stay within ±90 latitude and ±180 longitude. On OK, only the
 * visible set is written back to the object.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    public class frmCoordinates : Form
    {
        /// <summary>
        /// Fixed once in the constructor. It decides which controls are visible and which set
        /// btnOK_Click reads.
        /// </summary>
        private COORDINATE_FORMAT _coordinateFormat;

        private Panel panel1;
        private Button btnCancel;
        private Button btnOK;
        private TextBox txtLng;
        private TextBox txtLat;
        private Label lblLng;
        private Label lblLat;
        private TextBox txtLngSec;
        private TextBox txtLatSec;
        private TextBox txtLngMin;
        private TextBox txtLatMin;
        private TextBox txtLngDeg;
        private TextBox txtLatDeg;
        private RadioButton rbS;
        private RadioButton rbN;
        private RadioButton rbW;
        private RadioButton rbE;
        private GroupBox gbEW;
        private GroupBox gbNS;
        private System.ComponentModel.IContainer components = null;

        public frmCoordinates(COORDINATE_FORMAT coordinateFormat)
            : base()
        {
            InitializeComponent();
            _coordinateFormat = coordinateFormat;
            // Hidden boxes still receive text in Load, and FieldsValidation parses them as well,
            // so they must stay parseable for OK to be enabled.
            if (_coordinateFormat == COORDINATE_FORMAT.D)
            {
                // hide DMS controls
                txtLatDeg.Visible = false;
                txtLatMin.Visible = false;
                txtLatSec.Visible = false;
                txtLngDeg.Visible = false;
                txtLngMin.Visible = false;
                txtLngSec.Visible = false;
                rbN.Visible = false;
                rbS.Visible = false;
                rbE.Visible = false;
                rbW.Visible = false;
            }
            else
            {
                // hide DD controls
                txtLat.Visible = false;
                txtLng.Visible = false;
            }
        }

        private void frmCoordinates_Load(object sender, EventArgs e)
        {
            // Without a RadioNetworkObject in Tag, every box stays empty, validation fails, and OK
            // closes the dialog without setting DialogResult.OK.
            if (this.Tag is RadioNetworkObject)
            {
                RadioNetworkObject rno = this.Tag as RadioNetworkObject;
                this.Text = string.Format("GPS Coordinates for {0}", rno.ID);
                // Six decimals are kept, so 12.3456789 shows as 12.345679.
                txtLat.Text = rno.Latitude.ToString("0.000000");
                txtLng.Text = rno.Longitude.ToString("0.000000");

                int latDeg, latMin, lngDeg, lngMin;
                double latSec, lngSec;
                bool latNorth, lngEast;
                PointEx pt = new PointEx(rno.Latitude, rno.Longitude);
                // Splits the stored point into degree, minute and second parts plus north and east
                // flags, which set the radio buttons.
                pt.GetDMS(out latDeg, out latMin, out latSec, out latNorth, out lngDeg, out lngMin, out lngSec, out lngEast);
                txtLatDeg.Text = latDeg.ToString();
                txtLatMin.Text = latMin.ToString();
                // Seconds are rounded to two decimals, so confirming in DMS mode can shift the
                // stored value slightly.
                txtLatSec.Text = latSec.ToString("0.00");
                rbN.Checked = latNorth;
                rbS.Checked = !latNorth;
                txtLngDeg.Text = lngDeg.ToString();
                txtLngMin.Text = lngMin.ToString();
                txtLngSec.Text = lngSec.ToString("0.00");
                rbE.Checked = lngEast;
                rbW.Checked = !lngEast;
            }
        }

        private void txtLat_TextChanged(object sender, EventArgs e)
        {
            FieldsValidation();
        }

        private void txtLng_TextChanged(object sender, EventArgs e)
        {
            FieldsValidation();
        }

        /// <summary>
        /// Each text assignment in Load fires this method, and only the last assignment sees every
        /// box filled. It starts with OK enabled and disables it on any range failure or parse
        /// exception. Both sets are checked whatever the format, so 91 in the hidden decimal
        /// latitude blocks OK even in DMS mode.
        /// </summary>
        private void FieldsValidation()
        {
            try
            {
                btnOK.Enabled = true;
                if (Math.Abs(double.Parse(txtLat.Text)) > 90)
                    btnOK.Enabled = false;
                if (Math.Abs(double.Parse(txtLng.Text)) > 180)
                    btnOK.Enabled = false;
                PointEx pt = new PointEx(int.Parse(txtLatDeg.Text), int.Parse(txtLatMin.Text), double.Parse(txtLatSec.Text), rbN.Checked,
                    int.Parse(txtLngDeg.Text), int.Parse(txtLngMin.Text), double.Parse(txtLngSec.Text), rbE.Checked);
                if (Math.Abs(pt.Lat) > 90)
                    btnOK.Enabled = false;
                if (Math.Abs(pt.Lng) > 180)
                    btnOK.Enabled = false;
            }
            catch
            {
                btnOK.Enabled = false;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.Tag is RadioNetworkObject)
            {
                RadioNetworkObject rno = this.Tag as RadioNetworkObject;
                // Reads only the visible set; the hidden set was validated but is ignored here.
                if (_coordinateFormat == COORDINATE_FORMAT.D)
                {
                    rno.Latitude = double.Parse(txtLat.Text);
                    rno.Longitude = double.Parse(txtLng.Text);
                }
                else
                {
                    // The degree, minute and second parts are combined with the hemisphere flags,
                    // and the resulting Lat and Lng are stored.
                    PointEx pt = new PointEx(int.Parse(txtLatDeg.Text), int.Parse(txtLatMin.Text), double.Parse(txtLatSec.Text), rbN.Checked,
                        int.Parse(txtLngDeg.Text), int.Parse(txtLngMin.Text), double.Parse(txtLngSec.Text), rbE.Checked);
                    rno.Latitude = pt.Lat;
                    rno.Longitude = pt.Lng;
                }
                DialogResult = DialogResult.OK;
            }
            Close();
        }

        private void txtLatDeg_TextChanged(object sender, EventArgs e)
        {
            FieldsValidation();
        }

        private void txtLatMin_TextChanged(object sender, EventArgs e)
        {
            FieldsValidation();
        }

        private void txtLatSec_TextChanged(object sender, EventArgs e)
        {
            FieldsValidation();
        }

        private void txtLngDeg_TextChanged(object sender, EventArgs e)
        {
            FieldsValidation();
        }

        private void txtLngMin_TextChanged(object sender, EventArgs e)
        {
            FieldsValidation();
        }

        private void txtLngSec_TextChanged(object sender, EventArgs e)
        {
            FieldsValidation();
        }

        private void frmCoordinates_Shown(object sender, EventArgs e)
        {
            txtLat.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each group box places its decimal box and its degree box at the same point (92,19), so
        /// only the visibility set in the constructor keeps them from overlapping. AcceptButton and
        /// CancelButton map Enter and Escape to OK and Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.gbEW = new GroupBox();
            this.rbE = new RadioButton();
            this.rbW = new RadioButton();
            this.gbNS = new GroupBox();
            this.rbN = new RadioButton();
            this.rbS = new RadioButton();
            this.txtLngSec = new TextBox();
            this.txtLatSec = new TextBox();
            this.txtLngMin = new TextBox();
            this.txtLatMin = new TextBox();
            this.txtLngDeg = new TextBox();
            this.txtLatDeg = new TextBox();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.txtLng = new TextBox();
            this.txtLat = new TextBox();
            this.lblLng = new Label();
            this.lblLat = new Label();
            this.panel1.SuspendLayout();
            this.gbEW.SuspendLayout();
            this.gbNS.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.gbEW);
            this.panel1.Controls.Add(this.gbNS);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Location = new Point(5, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(288, 165);
            this.panel1.TabIndex = 0;
            // 
            // gbEW
            // 
            this.gbEW.Controls.Add(this.rbE);
            this.gbEW.Controls.Add(this.rbW);
            this.gbEW.Controls.Add(this.txtLngSec);
            this.gbEW.Controls.Add(this.lblLng);
            this.gbEW.Controls.Add(this.txtLngMin);
            this.gbEW.Controls.Add(this.txtLngDeg);
            this.gbEW.Controls.Add(this.txtLng);
            this.gbEW.Location = new Point(5, 66);
            this.gbEW.Name = "gbEW";
            this.gbEW.Size = new Size(273, 55);
            this.gbEW.TabIndex = 1;
            this.gbEW.TabStop = false;
            // 
            // rbE
            // 
            this.rbE.AutoSize = true;
            this.rbE.Checked = true;
            this.rbE.Location = new Point(231, 10);
            this.rbE.Name = "rbE";
            this.rbE.Size = new Size(32, 17);
            this.rbE.TabIndex = 5;
            this.rbE.TabStop = true;
            this.rbE.Text = "E";
            this.rbE.UseVisualStyleBackColor = true;
            // 
            // rbW
            // 
            this.rbW.AutoSize = true;
            this.rbW.Location = new Point(231, 28);
            this.rbW.Name = "rbW";
            this.rbW.Size = new Size(36, 17);
            this.rbW.TabIndex = 6;
            this.rbW.Text = "W";
            this.rbW.UseVisualStyleBackColor = true;
            // 
            // gbNS
            // 
            this.gbNS.Controls.Add(this.rbN);
            this.gbNS.Controls.Add(this.rbS);
            this.gbNS.Controls.Add(this.lblLat);
            this.gbNS.Controls.Add(this.txtLatSec);
            this.gbNS.Controls.Add(this.txtLatDeg);
            this.gbNS.Controls.Add(this.txtLatMin);
            this.gbNS.Controls.Add(this.txtLat);
            this.gbNS.FlatStyle = FlatStyle.Flat;
            this.gbNS.Location = new Point(5, 5);
            this.gbNS.Name = "gbNS";
            this.gbNS.Size = new Size(273, 55);
            this.gbNS.TabIndex = 0;
            this.gbNS.TabStop = false;
            // 
            // rbN
            // 
            this.rbN.AutoSize = true;
            this.rbN.Checked = true;
            this.rbN.Location = new Point(231, 10);
            this.rbN.Name = "rbN";
            this.rbN.Size = new Size(33, 17);
            this.rbN.TabIndex = 5;
            this.rbN.TabStop = true;
            this.rbN.Text = "N";
            this.rbN.UseVisualStyleBackColor = true;
            // 
            // rbS
            // 
            this.rbS.AutoSize = true;
            this.rbS.Location = new Point(231, 28);
            this.rbS.Name = "rbS";
            this.rbS.Size = new Size(32, 17);
            this.rbS.TabIndex = 6;
            this.rbS.Text = "S";
            this.rbS.UseVisualStyleBackColor = true;
            // 
            // txtLngSec
            // 
            this.txtLngSec.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtLngSec.Location = new Point(184, 19);
            this.txtLngSec.Name = "txtLngSec";
            this.txtLngSec.Size = new Size(40, 22);
            this.txtLngSec.TabIndex = 4;
            this.txtLngSec.TextChanged += new EventHandler(this.txtLngSec_TextChanged);
            // 
            // txtLatSec
            // 
            this.txtLatSec.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtLatSec.Location = new Point(184, 19);
            this.txtLatSec.Name = "txtLatSec";
            this.txtLatSec.Size = new Size(40, 22);
            this.txtLatSec.TabIndex = 4;
            this.txtLatSec.TextChanged += new EventHandler(this.txtLatSec_TextChanged);
            // 
            // txtLngMin
            // 
            this.txtLngMin.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtLngMin.Location = new Point(138, 19);
            this.txtLngMin.Name = "txtLngMin";
            this.txtLngMin.Size = new Size(40, 22);
            this.txtLngMin.TabIndex = 3;
            this.txtLngMin.TextChanged += new EventHandler(this.txtLngMin_TextChanged);
            // 
            // txtLatMin
            // 
            this.txtLatMin.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtLatMin.Location = new Point(138, 19);
            this.txtLatMin.Name = "txtLatMin";
            this.txtLatMin.Size = new Size(40, 22);
            this.txtLatMin.TabIndex = 3;
            this.txtLatMin.TextChanged += new EventHandler(this.txtLatMin_TextChanged);
            // 
            // txtLngDeg
            // 
            this.txtLngDeg.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtLngDeg.Location = new Point(92, 19);
            this.txtLngDeg.Name = "txtLngDeg";
            this.txtLngDeg.Size = new Size(40, 22);
            this.txtLngDeg.TabIndex = 2;
            this.txtLngDeg.TextChanged += new EventHandler(this.txtLngDeg_TextChanged);
            // 
            // txtLatDeg
            // 
            this.txtLatDeg.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtLatDeg.Location = new Point(92, 19);
            this.txtLatDeg.Name = "txtLatDeg";
            this.txtLatDeg.Size = new Size(40, 22);
            this.txtLatDeg.TabIndex = 2;
            this.txtLatDeg.TextChanged += new EventHandler(this.txtLatDeg_TextChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(154, 127);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(46, 128);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // txtLng
            // 
            this.txtLng.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtLng.Location = new Point(92, 19);
            this.txtLng.Name = "txtLng";
            this.txtLng.Size = new Size(171, 22);
            this.txtLng.TabIndex = 1;
            this.txtLng.TextChanged += new EventHandler(this.txtLng_TextChanged);
            // 
            // txtLat
            // 
            this.txtLat.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtLat.Location = new Point(92, 19);
            this.txtLat.Name = "txtLat";
            this.txtLat.Size = new Size(171, 22);
            this.txtLat.TabIndex = 1;
            this.txtLat.TextChanged += new EventHandler(this.txtLat_TextChanged);
            // 
            // lblLng
            // 
            this.lblLng.AutoSize = true;
            this.lblLng.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblLng.Location = new Point(7, 22);
            this.lblLng.Name = "lblLng";
            this.lblLng.Size = new Size(68, 16);
            this.lblLng.TabIndex = 0;
            this.lblLng.Text = "Longitude:";
            // 
            // lblLat
            // 
            this.lblLat.AutoSize = true;
            this.lblLat.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblLat.Location = new Point(7, 22);
            this.lblLat.Name = "lblLat";
            this.lblLat.Size = new Size(58, 16);
            this.lblLat.TabIndex = 0;
            this.lblLat.Text = "Latitude:";
            // 
            // frmCoordinates
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(295, 173);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCoordinates";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "GPS Coordinates";
            this.TopMost = true;
            this.Load += new EventHandler(this.frmCoordinates_Load);
            this.Shown += new EventHandler(this.frmCoordinates_Shown);
            this.panel1.ResumeLayout(false);
            this.gbEW.ResumeLayout(false);
            this.gbEW.PerformLayout();
            this.gbNS.ResumeLayout(false);
            this.gbNS.PerformLayout();
            this.ResumeLayout(false);
        }

    }
}
