/*
 * Builds the progress window: a read-only scrolling text box for the description, a bar that
 * callers switch between still and animated with Start and Stop, and an OK button that closes the
 * form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalleTro.RadioNetworkEngine
{
    /// <summary>The progress window of RadioAccessThread: what the access is doing, a busy indicator and OK.</summary>
    public class wait_message : Form
    {
        public TextBox textBoxDescription;
        public ProgressIndicator progressIndicator;
        public Button okButton;

        public wait_message()
        {
            textBoxDescription = new TextBox();
            progressIndicator = new ProgressIndicator();
            okButton = new Button();

            textBoxDescription.Multiline = true;
            textBoxDescription.ReadOnly = true;
            textBoxDescription.ScrollBars = ScrollBars.Vertical;
            textBoxDescription.Dock = DockStyle.Fill;
            progressIndicator.Dock = DockStyle.Bottom;
            okButton.Text = "OK";
            okButton.Dock = DockStyle.Bottom;
            okButton.Click += delegate { Close(); };

            ClientSize = new Size(400, 260);
            // WinForms docks controls from the last added back to the first, so OK takes the
            // bottom edge, the bar sits above it and the text box fills the rest; reordering these
            // adds changes that layout.
            Controls.Add(textBoxDescription);
            Controls.Add(progressIndicator);
            Controls.Add(okButton);
            StartPosition = FormStartPosition.CenterScreen;
            AcceptButton = okButton;
        }
    }

    /// <summary>A marquee bar that runs between Start and Stop.</summary>
    public class ProgressIndicator : ProgressBar
    {
        public ProgressIndicator()
        {
            Style = ProgressBarStyle.Continuous;
        }

        /// <summary>
        /// Marquee animates without any Value; Stop returns to Continuous, whose Value is never set
        /// here, so the bar shows empty.
        /// </summary>
        public void Start()
        {
            Style = ProgressBarStyle.Marquee;
        }

        public void Stop()
        {
            Style = ProgressBarStyle.Continuous;
        }
    }
}
