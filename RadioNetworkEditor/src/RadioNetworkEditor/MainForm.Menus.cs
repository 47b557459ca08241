/*
 * Handles the main window's menus and toolbars for a radio network editor. Most handlers delegate
 * to _RadioNetworkPackExplorer, which holds the open workspace (a pack of networks), its selection
 * and its Modified flag. Close, open, new-workspace and form-closing each ask about unsaved
 * changes first and can stop on Cancel. Printing has two stages: ConstructMemoryImage copies the
 * selected map viewer into memoryImage and memoryText, then printDocument_PrintPage scales that
 * bitmap onto the page. The serial terminal and spectrum tools share the ComInUse flag, so only
 * one of them holds the port at a time.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using DalleTro.RadioNetworkEngine;
using mbrPropertyGrid;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

using Crownwood.Magic.Collections;
using Crownwood.Magic.Common;
using Crownwood.Magic.Controls;
using Crownwood.Magic.Docking;
using Crownwood.Magic.Menus;

using GMap.NET;
using GMap.NET.Internals;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using GMap.NET.WindowsForms.ToolTips;
using MRULib;
using DalleTro.RadioNetworkEditor.Properties;

namespace DalleTro.RadioNetworkEditor
{
	public partial class MainForm : System.Windows.Forms.Form, IMRUClient
	{
		#region RadioLink menu action
		/// <summary>
		/// Gives the explorer focus before saving everything in the workspace.
		/// </summary>
		private void _MenuFileSave_Click(object sender, System.EventArgs e)
		{
			_RadioNetworkPackExplorer.Focus();
			_RadioNetworkPackExplorer._SaveAll();
		}

		/// <summary>
		/// Only runs when a workspace is open and the selection is not the pack itself. A full save
		/// follows through the Save menu item, even if the dialog was cancelled.
		/// </summary>
		private void _MenuFileSaveAs_Click(object sender, System.EventArgs e)
		{
			if (!_RadioNetworkPackExplorer._IsEmpty && !(_RadioNetworkPackExplorer._SelectedObject is RadioNetworkPack))
			{
				SaveFileDialog fileDialog = new SaveFileDialog();
				fileDialog.CheckFileExists = false;
				fileDialog.AddExtension = true;
				fileDialog.DefaultExt = "otd";
				fileDialog.Filter = "RadioNetwork files (*.otd)|*.otd|All files (*.*)|*.*";

				if (DialogResult.OK == fileDialog.ShowDialog(this))
				{
					string fileUrl = fileDialog.FileName;
					_RadioNetworkPackExplorer.Focus();
					_RadioNetworkPackExplorer._SaveCurrentRadioNetworkAs(fileUrl);
				}
				_MenuFileSave.PerformClick();
			}
		}

		/// <summary>
		/// Asks about unsaved changes, then closes every view tied to the workspace. Cancel leaves
		/// everything open. No clears Modified so later checks do not prompt again.
		/// </summary>
		public void _MenuFileClose_Click(object sender, System.EventArgs e)
		{

			if (!_RadioNetworkPackExplorer._IsEmpty)
			{
				if (_RadioNetworkPackExplorer.Modified)
				{
					DialogResult receipt = MessageBox.Show(this,
						"Do you want to save the workspace?",
						"Confirmation",
						MessageBoxButtons.YesNoCancel,
						MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button1);

					if (receipt == DialogResult.Cancel) return;
					if (receipt == DialogResult.No) _RadioNetworkPackExplorer.Modified = false;
					else if (receipt == DialogResult.Yes) _RadioNetworkPackExplorer._SaveAll();
				}
                _PingTestView._Close();
                _SpectrumScanView._Close();
                _RadioNetworkPackExplorer._Close();
				_Property._Close();
                _RadioDiagnosticView._Close();
			}
		}

		/// <summary>
		/// Discovery needs a network whose map viewer can be found from the current selection;
		/// otherwise the user is told to pick one.
		/// </summary>
		private void _MenuToolsDiscoverNetwork_Click(object sender, System.EventArgs e)
		{
			RadioNetworkMapViewer radioNetworkMapViewer = _GetRadioNetworkViewer(_RadioNetworkPackExplorer._SelectedObject);
			if (radioNetworkMapViewer == null)
			{
				MessageBox.Show("Please select a network for scanning.", "Network Scan");
				return;
			}
			_RadioNetworkPackExplorer._DiscoverRadioNetwork();
		}


		/// <summary>
		/// Waits, while still pumping UI messages, until no other tool holds the port. It then
		/// claims ComInUse for as long as the modal terminal is open and releases it afterwards.
		/// </summary>
		private void _MenuToolsTerminal_Click(object sender, System.EventArgs e)
		{
            while (ComInUse)
            {
                Thread.Sleep(10);
                Application.DoEvents();
            }
            ComInUse = true;
            SerialPortTerminal.frmTerminal frm = new SerialPortTerminal.frmTerminal();
			frm.ShowDialog();
            ComInUse = false;
		}

		private void _MenuFileExit_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		/// <summary>
		/// Uses the same ComInUse wait-and-claim as the terminal. The dialog is only shown when the
		/// spectrum form reports itself Valid.
		/// </summary>
		private void _MenuToolsATgSpectrum_Click(object sender, System.EventArgs e)
		{
            while (ComInUse)
            {
                Thread.Sleep(10);
                Application.DoEvents();
            }
            ComInUse = true;
            atgSpectrumForm frm = new atgSpectrumForm();
			if (frm.Valid) frm.ShowDialog();
            ComInUse = false;
		}

		/// <summary>
		/// Toolbar twin of the spectrum menu item, with the same port handling.
		/// </summary>
		private void toolStripSepc_Click(object sender, System.EventArgs e)
		{
            while (ComInUse)
            {
                Thread.Sleep(10);
                Application.DoEvents();
            }
            ComInUse = true;
            atgSpectrumForm frm = new atgSpectrumForm();
			if (frm.Valid) frm.ShowDialog();
            ComInUse = false;

        }

		private void cutToolStripButton_Click(object sender, System.EventArgs e)
		{
			RadioNetworkMapViewer radioNetworkMapViewer = _GetRadioNetworkViewer(_RadioNetworkPackExplorer._SelectedObject);
		}

		private void copyToolStripButton_Click(object sender, System.EventArgs e)
		{
			RadioNetworkMapViewer radioNetworkMapViewer = _GetRadioNetworkViewer(_RadioNetworkPackExplorer._SelectedObject);
		}

		private void pasteToolStripButton_Click(object sender, System.EventArgs e)
		{
			RadioNetworkMapViewer radioNetworkMapViewer = _GetRadioNetworkViewer(_RadioNetworkPackExplorer._SelectedObject);
		}

        /// <summary>
        /// Copies the on-screen pixels of the selected map viewer's client area into memoryImage
        /// and keeps the network name in memoryText for the page header. Returns false when no
        /// viewer is selected, so the print commands stop before showing a dialog. It must run
        /// before printing, because printDocument_PrintPage reads both fields.
        /// </summary>
        private bool ConstructMemoryImage()
        {
			RadioNetworkMapViewer radioNetworkMapViewer = _GetRadioNetworkViewer(_RadioNetworkPackExplorer._SelectedObject);
			if (radioNetworkMapViewer == null) return false;

            memoryText = radioNetworkMapViewer._RadioNetwork.Name;

            Graphics myGraphics = radioNetworkMapViewer.CreateGraphics();
            Size s = radioNetworkMapViewer.ClientSize;
            memoryImage = new Bitmap(s.Width,
                                     s.Height,
                                     myGraphics);
            Graphics memoryGraphics = Graphics.FromImage(memoryImage);
            memoryGraphics.Clear(BackColor);
            // Both device contexts are taken, used for the block copy and then released in pairs
            // before the bitmap's Graphics is disposed.
            IntPtr dc1 = myGraphics.GetHdc();
            IntPtr dc2 = memoryGraphics.GetHdc();
            BitBlt(dc2, 0, 0, (int)s.Width,
                   (int)s.Height, dc1, 0, 0, 13369376);
            myGraphics.ReleaseHdc(dc1);
            memoryGraphics.ReleaseHdc(dc2);
            memoryGraphics.Dispose();
            return true;
        }

        /// <summary>
        /// The snapshot is taken before the preview opens; preview rendering then raises
        /// printDocument_PrintPage. Errors are only written to the console.
        /// </summary>
        private void _MenuFilePrintPreview_Click(object sender, System.EventArgs e)
		{
            try
            {
                PrintPreviewDialog preview = new PrintPreviewDialog();
                if (!ConstructMemoryImage()) return;
                preview.Document = printDocument;
                preview.ShowDialog();

            }
            catch (Exception ex)
            {
            	Console.WriteLine(ex.Message.ToString());
            }
		}

        /// <summary>
        /// Lays out one page inside the margins of DefaultPageSettings. The network name is at top
        /// left, a "Printed on" timestamp is right-aligned on the same line, and the map bitmap is
        /// scaled to fit below a 20-unit header strip.
        /// </summary>
        private void printDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            Console.WriteLine(printDocument.DefaultPageSettings.ToString());
            PageSettings pset = printDocument.DefaultPageSettings;

            Rectangle bounds = pset.Bounds;
            Rectangle r = new Rectangle(pset.Margins.Left, pset.Margins.Top,
                                        bounds.Width - pset.Margins.Left - pset.Margins.Right,
                                        bounds.Height - pset.Margins.Top - pset.Margins.Bottom);

            int w = memoryImage.Width;
            int h = memoryImage.Height;
            float zoom = 0;
            float zoom1 = 0;
            float zoom2 = 0;

            // The zoom is the smaller of the width and height ratios, so the aspect ratio is kept.
            // Example: area 700x1000 and image 1400x800 give zoom1 0.5 and zoom2 (1000-20)/800 =
            // 1.225, so zoom is 0.5 and the image prints at 700x400.
            zoom1 = (float)r.Width / (float)w;
            zoom2 = ((float)r.Height - (float)20) / (float)h;

            if (zoom2 < zoom1)
            {
                zoom = zoom2;
            }
            else
            {
                zoom = zoom1;
            }

            int nw = (int)(w * zoom);
            int nh = (int)(h * zoom);

            e.Graphics.DrawString(memoryText, Font, Brushes.Black, r.Left, r.Top);
            string p = string.Format("Printed on {0}", DateTime.Now.ToString("G"));
            SizeF s = e.Graphics.MeasureString(p, Font);
            e.Graphics.DrawString(p, Font, Brushes.Black, r.Left + r.Width - s.Width, r.Top);

            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            // Drawn 20 units below the header line, which matches the 20 subtracted when zoom2 was
            // computed.
            e.Graphics.DrawImage(memoryImage, new Rectangle(r.Left, r.Top+20, nw, nh), new Rectangle(0, 0, memoryImage.Width,
                              memoryImage.Height), GraphicsUnit.Pixel);

        }

		private void _MenuHelpAbout_Click(object sender, System.EventArgs e)
		{
			AboutBox dlg = new AboutBox();
			dlg.ShowDialog();
		}

        /// <summary>
        /// The chosen settings replace printDocument.DefaultPageSettings, which is what
        /// printDocument_PrintPage uses for bounds and margins.
        /// </summary>
        private void _MenuFilePrintSettings_Click(object sender, System.EventArgs e)
        {
            PageSetupDialog psDialog = new PageSetupDialog();
            psDialog.EnableMetric = true;
            PageSettings psettings = printDocument.DefaultPageSettings;
            psDialog.PageSettings = psettings;
            psDialog.PrinterSettings = printDocument.PrinterSettings;
            if (psDialog.ShowDialog() == DialogResult.OK)
                printDocument.DefaultPageSettings = psDialog.PageSettings;
        }

		/// <summary>
		/// Snapshots the map first. It prints only when the print dialog returns OK, and logs
		/// errors to the console.
		/// </summary>
		private void _MenuFilePrint_Click(object sender, System.EventArgs e)
		{
            try
            {
                PrintDialog printDlg = new PrintDialog();
                if (!ConstructMemoryImage()) return;
                printDlg.Document = printDocument;
                DialogResult result = printDlg.ShowDialog();
                if (result == DialogResult.OK)
                {
                    printDocument.Print();
                }
            }

            catch (Exception ex)
            {
            	Console.WriteLine(ex.Message.ToString());
            }
		}
		#endregion


		private void UnitAddr_Click(object sender, System.EventArgs e)
		{
			UnitAddr.SelectAll();
		}

		private void UnitAddr_Enter(object sender, System.EventArgs e)
		{
			SearchUnit();
		}

		private void SearchUnit()
		{
			try
			{
				UInt16 uintAddr = Convert.ToUInt16(UnitAddr.Text);
				if (_RadioNetworkPackExplorer.getSelectedByUnitAddr(uintAddr)) return;
			}
			catch
			{
			}

			try
			{
				string str = UnitAddr.Text;
				if (_RadioNetworkPackExplorer.getSelectedByUnitId(str)) return;
			}
			catch
			{
			}

			try
			{
				string str = UnitAddr.Text;
				if (_RadioNetworkPackExplorer.getSelectedByIpAddress(str)) return;
			}
			catch
			{
			}

			try
			{
				string str = UnitAddr.Text;
				if (_RadioNetworkPackExplorer.getSelectedByMacAddress(str)) return;
			}
			catch
			{
			}
		}


		private void newToolStripButton_Click(object sender, System.EventArgs e)
		{
			_MenuFileNewNetwork_Click(null, null);
		}

		/// <summary>
		/// Same save prompt as Close. Cancel sets e.Cancel and returns, so tile caching and the
		/// workspace stay untouched. Polling, the ConfigMe server and the ping checker are only
		/// shut down when the close goes ahead.
		/// </summary>
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!_RadioNetworkPackExplorer._IsEmpty)
			{
				if (_RadioNetworkPackExplorer.Modified)
				{
					DialogResult result = MessageBox.Show(this,
						"Do you want to save the workspace?",
						"Confirmation",
						MessageBoxButtons.YesNoCancel,
						MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button1);

					if (result == DialogResult.Yes)
					{
						_RadioNetworkPackExplorer._SaveAll();
					}
					else if (result == DialogResult.No)
					{
						_RadioNetworkPackExplorer.Modified = false;
					}
					else if (result == DialogResult.Cancel)
					{
						e.Cancel = true;
						return;
					}
				}
                Singleton<GMaps>.Instance.CancelTileCaching();
				_RadioNetworkPackExplorer._Close();
			}

            if(!e.Cancel)
            {
				_RadioDiagnosticView.StopPoll();
                _ConfigMeServer.Close();
                _IpPingChecker.Close();
            }
		}

		#region Event handlers for Modules toolbar and Menu
		
		/// <summary>
		/// The menu item's check state is toggled first and then decides show or hide. The string
		/// key must match the title of the content registered with _manager; the other window items
		/// below follow the same pattern.
		/// </summary>
		private void _MenuWindowExplorer_Click(object sender, System.EventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			menuItem.Checked = !menuItem.Checked;

			if (menuItem.Checked)
			{
				_manager.ShowContent(_manager.Contents["Radio Network Explorer"]);
			}
			else
			{
				_manager.HideContent(_manager.Contents["Radio Network Explorer"]);
			}
		}

		private void _MenuWindowProperties_Click(object sender, System.EventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			menuItem.Checked = !menuItem.Checked;

			if (menuItem.Checked)
			{
				_manager.ShowContent(_manager.Contents["Properties"]);
			}
			else
			{
				_manager.HideContent(_manager.Contents["Properties"]);
			}
		}

		private void _MenuWindowMessage_Click(object sender, System.EventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			menuItem.Checked = !menuItem.Checked;

			if (menuItem.Checked)
			{
				_manager.ShowContent(_manager.Contents["Message"]);
			}
			else
			{
				_manager.HideContent(_manager.Contents["Message"]);
			}
		}

		private void _MenuWindowTerminal_Click(object sender, System.EventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			menuItem.Checked = !menuItem.Checked;

			if (menuItem.Checked)
			{
				_manager.ShowContent(_manager.Contents["Terminal"]);
			}
			else
			{
				_manager.HideContent(_manager.Contents["Terminal"]);
			}
		}

		private void _MenuWindowTasks_Click(object sender, System.EventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			menuItem.Checked = !menuItem.Checked;

			if (menuItem.Checked)
			{
				_manager.ShowContent(_manager.Contents["Tasks"]);
			}
			else
			{
				_manager.HideContent(_manager.Contents["Tasks"]);
			}
		}

		private void _MenuWindowDiagnostics_Click(object sender, System.EventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			menuItem.Checked = !menuItem.Checked;

			if (menuItem.Checked)
			{
				_manager.ShowContent(_manager.Contents["Diagnostics"]);
			}
			else
			{
				_manager.HideContent(_manager.Contents["Diagnostics"]);
			}
		}

		private void _MenuWindowNetworkTraffic_Click(object sender, System.EventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			menuItem.Checked = !menuItem.Checked;

			if (menuItem.Checked)
			{
				_manager.ShowContent(_manager.Contents["Network Traffic"]);
			}
			else
			{
				_manager.HideContent(_manager.Contents["Network Traffic"]);
			}
		}

		private void _MenuWindowBandwidthTest_Click(object sender, System.EventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			menuItem.Checked = !menuItem.Checked;

			if (menuItem.Checked)
			{
				_manager.ShowContent(_manager.Contents["Bandwidth Test"]);
			}
			else
			{
				_manager.HideContent(_manager.Contents["Bandwidth Test"]);
			}
		}

		private void _MenuWindowPingTest_Click(object sender, System.EventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			menuItem.Checked = !menuItem.Checked;

			if (menuItem.Checked)
			{
				_manager.ShowContent(_manager.Contents["Ping Test"]);
			}
			else
			{
				_manager.HideContent(_manager.Contents["Ping Test"]);
			}
		}


		private void _MenuWindowSpectrumScan_Click(object sender, System.EventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			menuItem.Checked = !menuItem.Checked;

			if (menuItem.Checked)
			{
				_manager.ShowContent(_manager.Contents["Spectrum Scan"]);
			}
			else
			{
				_manager.HideContent(_manager.Contents["Spectrum Scan"]);
			}
		}



		/// <summary>
		/// Walks every content registered with the docking manager. Menu check marks are not
		/// updated here.
		/// </summary>
		private void _MenuWindowShowAll_Click(object sender, System.EventArgs e)
		{
			for (int index = 0; index < _manager.Contents.Count; index++)
			{
				_manager.ShowContent(_manager.Contents[index]);
			}
		}

		private void _MenuWindowHideAll_Click(object sender, System.EventArgs e)
		{
			for (int index = 0; index < _manager.Contents.Count; index++)
			{
				_manager.HideContent(_manager.Contents[index]);
			}
		}

		/// <summary>
		/// Saves or discards the current workspace and closes it before the file dialog appears, so
		/// cancelling the dialog still leaves no workspace open. After a successful load the lock
		/// button is clicked if it is unchecked. The folder is kept as the next initial directory,
		/// and the path is added to the recent-files list.
		/// </summary>
		public void _MenuFileOpenWorkspace_Click(object sender, System.EventArgs e)
		{
			DialogResult result;
			if (!_RadioNetworkPackExplorer._IsEmpty)
			{
				if (_RadioNetworkPackExplorer.Modified)
				{
					result = MessageBox.Show(this,
						"Do you want to save the current workspace?",
						"Confirmation",
						MessageBoxButtons.YesNoCancel,
						MessageBoxIcon.Question,
						MessageBoxDefaultButton.Button1);

					if (result == DialogResult.Cancel) return;
					if (result == DialogResult.No) _RadioNetworkPackExplorer.Modified = false;
					else if (result == DialogResult.Yes) _RadioNetworkPackExplorer._SaveAll();
				}
				_RadioNetworkPackExplorer._Close();
			}

			OpenFileDialog file = new OpenFileDialog();
			file.InitialDirectory = Settings.Default.InitialDir;
			file.CheckFileExists = false;
			file.AddExtension = true;
			file.FileName = "";
			file.Title = "Open RadioNetwork Workspace";
			file.Filter = String.Format("RadioNetwork Workspace file ({0})|{1}", "*.otp", "*.otp");
			if (DialogResult.OK == file.ShowDialog(this))
			{
				string fileUrl = file.FileName;
				if (!File.Exists(fileUrl))
				{
					MessageBox.Show(this, String.Format("File {0} not found!", fileUrl));
					return;
				}
                Cursor.Current = Cursors.WaitCursor;
                _RadioNetworkPackExplorer._DalleTroPack(fileUrl);

                if(!toolStripBtnLock.Checked) toolStripBtnLock.PerformClick();
                Cursor.Current = Cursors.Default;
                Settings.Default.InitialDir = Path.GetDirectoryName(fileUrl);
				_mruManager.Add(fileUrl);
			}
		}

		/// <summary>
		/// Opens a single network file. With no workspace open, it looks for a workspace in the
		/// same folder that contains the network. With one open, it adds the network to that
		/// workspace.
		/// </summary>
		public void _MenuFileOpenNetwork_Click(object sender, System.EventArgs e)
		{

			OpenFileDialog file = new OpenFileDialog();
			file.InitialDirectory = Settings.Default.InitialDir;
			file.CheckFileExists = false;
			file.AddExtension = true;
			file.Title = "Open RadioNetwork";
			file.Filter = "RadioNetwork files (*.otd)|*.otd";
			if (DialogResult.OK == file.ShowDialog(this))
			{
				string fileUrl = file.FileName;
				if (!File.Exists(fileUrl))
				{
					MessageBox.Show(this, String.Format("File {0} not found!", fileUrl));
					return;
				}

				// remember the last directory.
				Settings.Default.InitialDir = Path.GetDirectoryName(fileUrl);

				// Checks each .otp file in the network's folder and loads the first workspace that
				// contains this network. It closes all tabs and opens a tab only for this network.
				// If no workspace matches, nothing is opened.
				if (_RadioNetworkPackExplorer._IsEmpty)
				{
					string containerPath = Path.GetDirectoryName(fileUrl);
					string matchedRpkPath = string.Empty;
					foreach (string path in Directory.GetFiles(containerPath, "*.otp"))
					{
						string rpkPath = Path.Combine(containerPath, path);
						RadioNetworkPack rpk = new RadioNetworkPack(rpkPath);
						if (rpk != null)
						{
							if(rpk.IsContainNetwork(fileUrl))
							{
								matchedRpkPath = rpkPath;
								break;
							}
						}
					}

					if(matchedRpkPath.Length>0)
					{
                        Cursor.Current = Cursors.WaitCursor;
                        _RadioNetworkPackExplorer._DalleTroPack(matchedRpkPath);
						if(!toolStripBtnLock.Checked) toolStripBtnLock.PerformClick();

						_CloseFillerAll();
						foreach (RadioNetwork rbn in _RadioNetworkPackExplorer._RadioNetworkPack.RadioNetworks)
						{
							if (rbn.Url == fileUrl)
							{
								_OpenFillerTab(rbn);
								break;
							}
						}
                        Cursor.Current = Cursors.Default;
                    }
				}
				else
				{
                    RadioNetwork radioNetwork = new RadioNetwork(fileUrl);
                    radioNetwork = RadioNetwork.LoadRadioNetwork(fileUrl);
                    // A workspace may hold at most one network whose template model is "IPSeries".
                    // A second one is refused before the duplicate check.
                    if(radioNetwork != null && radioNetwork._RadioTemplate.RadioTemplateModelName == "IPSeries")
                    {
                        foreach (RadioNetwork rbn in _radionetworkPackExplorer._RadioNetworkPack.RadioNetworks)
                        {
                            if (rbn._RadioTemplate.RadioTemplateModelName == "IPSeries")
                            {
                                MessageBox.Show("Only one IP and Broadband network could exist in each workspace!" , "Template Invalid", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                    }

					// A network whose Url is already in the workspace is rejected.
					foreach (RadioNetwork rbn in _RadioNetworkPackExplorer._RadioNetworkPack.RadioNetworks)
					{
						if (rbn.Url == fileUrl)
						{
							MessageBox.Show(this, String.Format("File {0} already in the workspace!", fileUrl));
							return;
						}
					}

					if (radioNetwork != null)
					{
						_RadioNetworkPackExplorer._RefreshTreeView(radioNetwork);
						_OpenFillerTab(radioNetwork);
					}
				}
            }
		}

		/// <summary>
		/// An undo point is recorded before deletion, so the removal can be undone in that viewer.
		/// </summary>
		private void _MenuEditDelete_Click(object sender, System.EventArgs e)
		{
			RadioNetworkMapViewer radioNetworkMapViewer = _GetRadioNetworkViewer(_RadioNetworkPackExplorer._SelectedObject);
			if (radioNetworkMapViewer != null)
			{
				radioNetworkMapViewer.AddUndo();
				_RadioNetworkPackExplorer._DeleteSelected(radioNetworkMapViewer._RadioNetwork);
			}
		}

		/// <summary>
		/// Yes saves, No closes without saving, and Cancel keeps the current workspace. The create
		/// dialog is shown again until the name gives a new .otp file. A null Tag after the dialog
		/// ends the command without creating anything.
		/// </summary>
		public void _MenuFileNewWorkspace_Click(object sender, System.EventArgs e)
		{
			if (!_RadioNetworkPackExplorer._IsEmpty)
			{
				DialogResult receipt = MessageBox.Show(this,
					"Workspace is opened, save and close it?",
					"Confirmation",
					MessageBoxButtons.YesNoCancel);

				if (receipt == DialogResult.Cancel) return;
				if (receipt == DialogResult.Yes) _RadioNetworkPackExplorer._SaveAll();
				_RadioNetworkPackExplorer._Close();
			}

			frmCreateWorkspace frm = new frmCreateWorkspace();
			frm.SetDirectory(Settings.Default.InitialDir);
			string fileUrl;
			while(true)
			{
				frm.ShowDialog();
				if (frm.Tag == null) return;
				fileUrl = frm.GetName();
                fileUrl = Path.Combine(frm.GetDirectory(), fileUrl + ".otp");
				if (!File.Exists(fileUrl))
				{
					break;
				}
				System.Windows.Forms.MessageBox.Show(this,
					string.Format("The file {0} already exists, \nplease re-enter a workspace name!", fileUrl),
					"Duplicated file name",
					System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Error);
			}
			// New networks can only be added once a workspace exists, so the menu item is enabled
			// here.
			_RadioNetworkPackExplorer._NewRadioNetworkPack(fileUrl);
            _MenuFileNewNetwork.Enabled = true;
        }

		#endregion
        private void _MenuToolsHardUpgrade_Click(object sender, System.EventArgs e)
        {
			frmHardUpgrade frm = new frmHardUpgrade();
			if (frm.Valid) frm.Show();
        }


		#region Message Box

		/// <summary>
		/// Can be called from any thread. Off the UI thread it re-enters itself through Invoke,
		/// which waits for the UI update. Each line gets a local timestamp. reset replaces the
		/// whole text instead of appending, and the box then scrolls to the caret.
		/// </summary>
		public void UpdateMessageBox(string str, bool reset)
		{
			MethodInvoker m = null;

			if (this._messageBox.InvokeRequired)
			{
				if (m == null)
					m = delegate {UpdateMessageBox(str, reset); };
				this.Invoke(m);
			}
			else
			{
				string timestamp = string.Format("[{0}] ", System.DateTime.Now.ToString("G"));
				if (reset)
				{
					_messageBox.Text = timestamp+str+Environment.NewLine;
				}
				else
				{
					_messageBox.AppendText(timestamp+str+Environment.NewLine);
				}
				_messageBox.ScrollToCaret();
			}
		}

		public void UpdateMessageBox(string str)
		{
			UpdateMessageBox(str, false);
		}

		#endregion

		#region Event Handlers for toolbar buttons 2nd Row
        /// <summary>
        /// Also waits for background tasks, not just for ComInUse, before claiming the port. The
        /// terminal is only shown when it reports itself Valid.
        /// </summary>
        private void toolStripSerialTerminal_Click(object sender, EventArgs e)
        {
            while(BackgroundTaskRunning()||ComInUse)
            {
                Thread.Sleep(10);
                Application.DoEvents();
            }
            ComInUse = true;
            SerialPortTerminal.frmTerminal ad = new SerialPortTerminal.frmTerminal();
            if(ad.Valid)ad.ShowDialog();
            ComInUse = false;
        }

		/// <summary>
		/// When nothing is selected and the workspace has exactly one network, that network is
		/// selected for the user. With more than one network the scan is refused.
		/// </summary>
		private void toolStripNetworkDiscovery_Click(
			object sender, EventArgs e)
		{
			RadioNetworkMapViewer radioNetworkMapViewer = _GetRadioNetworkViewer(_RadioNetworkPackExplorer._SelectedObject);
			if (radioNetworkMapViewer == null)
			{
				if (_RadioNetworkPackExplorer._RadioNetworkPack != null)
				{
					if (_RadioNetworkPackExplorer._RadioNetworkPack.Count == 1)
					{
						_RadioNetworkPackExplorer._SelectObject(_RadioNetworkPackExplorer._RadioNetworkPack.RadioNetworks[0]);
					}
					else
					{
						MessageBox.Show("Please select a network before performing the scan.", "Network Scan");
						return;
					}
				}
			}
			_RadioNetworkPackExplorer._DiscoverRadioNetwork();
		}

        private void toolStripHardUpgrade_Click(object sender, EventArgs e)
        {
			frmHardUpgrade frm = new frmHardUpgrade();
			if (frm.Valid) frm.Show();
        }

		/// <summary>
		/// Acts as a radio group: the clicked tool becomes the only checked one. While the lock
		/// button is checked, any click resets the selection to the pointer tool.
		/// </summary>
		private void toolStripBtn_Click(object sender, EventArgs e)
		{
			if(!toolStripBtnLock.Checked)
			{
				System.Windows.Forms.ToolStripButton btn = sender as System.Windows.Forms.ToolStripButton;
				toolStripBtnPointer.Checked = (btn == toolStripBtnPointer);
				toolStripBtnLink.Checked = (btn == toolStripBtnLink);
				toolStripBtnMaster.Checked = (btn == toolStripBtnMaster);
				toolStripBtnRepeater.Checked = (btn == toolStripBtnRepeater);
				toolStripBtnRemote.Checked = (btn == toolStripBtnRemote);
				toolStripBtnIp.Checked = (btn == toolStripBtnIp);
                toolStripBtnPico.Checked = (btn == toolStripBtnPico);
			}
			else
			{
				toolStripBtnPointer.Checked = true;
				toolStripBtnLink.Checked = false;
				toolStripBtnMaster.Checked = false;
				toolStripBtnRepeater.Checked = false;
				toolStripBtnRemote.Checked = false;
				toolStripBtnIp.Checked = false;
                toolStripBtnPico.Checked = false;

			}
		}
		#endregion

		/// <summary>
		/// Pushes the selected object's values into the grid before asking the grid to redraw.
		/// </summary>
		public void RefreshPropertyGrid()
		{
			_RadioNetworkPackExplorer._SetObjectPropertyValue(_RadioNetworkPackExplorer._SelectedObject);
			_Property._PropertyGrid.RefreshControl(true);
		}

		/// <summary>
		/// Sorts tasks under a lock on _radioTasks. Diagnostic and stats tasks fill a single slot
		/// each and are dropped when that slot is taken. A network scan fills its slot or else
		/// joins the list. Every other task is appended to the list, and only that case reloads the
		/// task view.
		/// </summary>
		public void AddRadioTask(RadioTask radioTask)
		{
			lock (_radioTasks)
			{
				if (radioTask.IsDiag)
				{
					if (_diagTask == null) _diagTask = radioTask;
				}
				else if (radioTask.IsNetworkScan)
				{
					if (_networkScanTask == null) _networkScanTask = radioTask; else _radioTasks.Add(radioTask);
				}
				else if (radioTask.IsStats)
				{
					if (_statsTask == null) _statsTask = radioTask;
				}
				else
				{
					_radioTasks.Add(radioTask);
					_radioTaskView.ReloadTaskView();
				}
			}
		}

		/// <summary>
		/// True while a diagnostic task is stored in its slot.
		/// </summary>
		public bool AwaitingDiagTaskExist
		{
			get
			{
				return (this._diagTask != null);
			}
		}
	}	
}
