/*
 * Handles the main form's Tools menu, option persistence, map zoom commands, toolbar visibility,
 * radio callbacks, opening recent files and the diagnostic logger and ping monitor panels. Options
 * flow one way on edit: the dialog returns a new options object, SaveOptions writes it into
 * application settings, and the dependent views, ping checker and scan timer are refreshed from
 * it; LoadOptions reads the same fields back. Map commands act on the first child control of the
 * selected docking tab, and only when that control is a RadioNetworkMapViewer. ConfigMe keeps
 * configMeHistory of mac, ip and time records so that a repeated request within 10 seconds is
 * ignored.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Net;
using Crownwood.Magic.Docking;
using System.Drawing.Imaging;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using DalleTro.RadioNetworkEngine; 
using MRULib;
using DalleTro.RadioNetworkEditor.Properties;

namespace DalleTro.RadioNetworkEditor
{
	public partial class MainForm : System.Windows.Forms.Form, IMRUClient
	{
		/// <summary>
		/// Only on OK is the dialog's result adopted; it is then saved and pushed to the property
		/// grid, the ping checker, the scan timer and the current map, and the window title is set
		/// from the Advance flag.
		/// </summary>
		private void _MenuToolsOptions_Click(object sender, System.EventArgs e)
		{
			// Captured before the dialog because _options is replaced on OK, so the old index
			// could not be compared afterwards.
			int old_scan_interval_index = _options.ScanIntervalIndex;
			frmOptions options = new frmOptions(_options);
			if (DialogResult.OK == options.ShowDialog(this))
			{
				_options = options.GetOptions();
				SaveOptions();
				RefreshPropertyGrid();
				_IpPingChecker.UpdateOptions(_options);
				// The scan timer is reconfigured only when the interval changed, so other option
				// edits do not restart its countdown.
				if (_options.ScanIntervalIndex != old_scan_interval_index)
				{
					SetupScanInterval();
				}
                if (_filler.SelectedTab != null)
                {
                    // The `as` cast yields null when the tab holds something other than a map
                    // viewer, and the refresh is then skipped.
                    RadioNetworkMapViewer rnMapView = _filler.SelectedTab.Control.Controls[0] as RadioNetworkMapViewer;
                    if (rnMapView != null)
                        rnMapView._Refresh();
                }
                if(_options.Advance)
                    this.Text = "RadioNetworkEditor (Engineering Mode)";
                else
                    this.Text = "RadioNetworkEditor";

			}
		}

		/// <summary>
		/// Maps ScanIntervalIndex to the network scan timer in milliseconds: 0 stops it, and 1 to 4
		/// give 5, 10, 30 and 60 minutes; for example index 2 gives 10 * 60 * 1000 = 600000 ms.
		/// </summary>
		private void SetupScanInterval()
		{
			switch (_options.ScanIntervalIndex)
			{
				case 0:
					{
						timerNetworkScan.Stop();
						break;
				}
				case 1:
					{
						timerNetworkScan.Interval = 5 * 60 * 1000;
						timerNetworkScan.Start();
						break;
				}
				case 2:
					{
						timerNetworkScan.Interval = 10 * 60 * 1000;
						timerNetworkScan.Start();
						break;
				}
				case 3:
					{
						timerNetworkScan.Interval = 30 * 60 * 1000;
						timerNetworkScan.Start();
						break;
				}
				case 4:
					{
						timerNetworkScan.Interval = 60 * 60 * 1000;
						timerNetworkScan.Start();
						break;
					}
				// Any index outside 0 to 4 falls back to the 5 minute interval and starts the
				// timer.
				default:
					{
						timerNetworkScan.Interval = 5 * 60 * 1000;
						timerNetworkScan.Start();
						break;
					}
			}
		}

		/// <summary>
		/// The enum formats are stored as their names so that LoadOptions can turn them back with
		/// Enum.Parse; the list of fields written here matches the list LoadOptions reads.
		/// </summary>
		public void SaveOptions()
		{
			//Save Options.
			Settings.Default.CoordinateFormat = _options.CoordinateFormat.ToString();
			Settings.Default.DistanceFormat = _options.DistanceFormat.ToString();
			Settings.Default.ShowOtherNetworks = _options.ShowOtherNetworks;
			Settings.Default.ShowRanges = _options.ShowRanges;
			Settings.Default.Ranges = _options.Ranges;
			Settings.Default.ScanIntervalIndex = _options.ScanIntervalIndex;
			Settings.Default.BroadcastRepeatTimes = _options.BroadcastRepeatTimes;
			Settings.Default.PingTestTimeout = _options.PingTestTimeout;
			Settings.Default.ReadCommunity = _options.ReadCommunity;
			Settings.Default.WriteCommunity = _options.WriteCommunity;
			Settings.Default.Timeout = _options.Timeout;
			Settings.Default.UsePingDiagnostic = _options.UsePingDiagnostic;
			Settings.Default.PingTimeout = _options.PingTimeout;
			Settings.Default.UsePingChecker = _options.UsePingChecker;
			Settings.Default.PingCheckerInterval = _options.PingCheckerInterval;
			Settings.Default.PingCheckerTimeout = _options.PingCheckerTimeout;
			Settings.Default.PingCheckerRetry = _options.PingCheckerRetry;
			Settings.Default.DiagnosticPollIntervalIndex = _options.DiagnosticPollIntervalIndex;
			Settings.Default.DiagnosticDailyHr = _options.DiagnosticDailyHr;
			Settings.Default.DiagnosticDailyMin = _options.DiagnosticDailyMin;

			// Without Save the values would only change in memory for the current session.
			Settings.Default.Save();

		}

		/// <summary>
		/// Enum.Parse throws ArgumentException when a stored format string is not a member name of
		/// its enum.
		/// </summary>
		private void LoadOptions()
		{
			//Load Options.
			_options.CoordinateFormat = (COORDINATE_FORMAT)Enum.Parse(typeof(COORDINATE_FORMAT), Settings.Default.CoordinateFormat);
			_options.DistanceFormat = (DISTANCE_FORMAT)Enum.Parse(typeof(DISTANCE_FORMAT), Settings.Default.DistanceFormat);
			_options.ShowOtherNetworks = Settings.Default.ShowOtherNetworks;
			_options.ShowRanges = Settings.Default.ShowRanges;
			_options.Ranges = Settings.Default.Ranges;
			_options.ScanIntervalIndex = Settings.Default.ScanIntervalIndex;
			_options.BroadcastRepeatTimes = Settings.Default.BroadcastRepeatTimes;
			_options.PingTestTimeout = Settings.Default.PingTestTimeout;
			_options.ReadCommunity = Settings.Default.ReadCommunity;
			_options.WriteCommunity = Settings.Default.WriteCommunity;
			_options.Timeout = Settings.Default.Timeout;
			_options.UsePingDiagnostic = Settings.Default.UsePingDiagnostic;
			_options.PingTimeout = Settings.Default.PingTimeout;
			_options.UsePingChecker = Settings.Default.UsePingChecker;
			_options.PingCheckerInterval = Settings.Default.PingCheckerInterval;
			_options.PingCheckerTimeout = Settings.Default.PingCheckerTimeout;
			_options.PingCheckerRetry = Settings.Default.PingCheckerRetry;
			_options.DiagnosticPollIntervalIndex = Settings.Default.DiagnosticPollIntervalIndex;
			_options.DiagnosticDailyHr = Settings.Default.DiagnosticDailyHr;
			_options.DiagnosticDailyMin = Settings.Default.DiagnosticDailyMin;
		}

		/// <summary>
		/// Steps the selected map viewer one zoom level out; nothing happens when no tab is
		/// selected or the tab holds no map viewer.
		/// </summary>
		private void toolStripButtonZoomOut_Click(object sender, System.EventArgs e)
		{
			if (_filler.SelectedTab != null)
			{
				RadioNetworkMapViewer rnMapView = _filler.SelectedTab.Control.Controls[0] as RadioNetworkMapViewer;
				if (rnMapView != null)
					rnMapView.Zoom -= 1;
			}
		}

		private void toolStripSplitButtonZoomIn_ButtonClick(object sender, System.EventArgs e)
		{
			if (_filler.SelectedTab != null)
			{
				RadioNetworkMapViewer rnMapView = _filler.SelectedTab.Control.Controls[0] as RadioNetworkMapViewer;
				if (rnMapView != null)
					rnMapView.Zoom += 1;
			}
		}

		/// <summary>
		/// Fits the view to the markers of the "radios" group, then steps one level out from the
		/// fitted zoom.
		/// </summary>
		private void toolStripMenuItemZoomInNetwork_Click(object sender, System.EventArgs e)
		{
			if (_filler.SelectedTab != null)
			{
				RadioNetworkMapViewer rnMapView = _filler.SelectedTab.Control.Controls[0] as RadioNetworkMapViewer;
				if (rnMapView != null)
				{
					rnMapView.ZoomAndCenterMarkers("radios");
					rnMapView.Zoom -= 1;
				}
			}
		}

        private void toolStripMenuItemZoomInWorkspace_Click(object sender, System.EventArgs e)
		{
			if (_filler.SelectedTab != null)
			{
				RadioNetworkMapViewer rnMapView = _filler.SelectedTab.Control.Controls[0] as RadioNetworkMapViewer;
				if (rnMapView != null)
				{
					// With other networks shown, null is passed so the fit takes in all markers;
					// otherwise only the "radios" group is fitted.
					if (Options.ShowOtherNetworks)
						rnMapView.ZoomAndCenterMarkers(null);
					else
						rnMapView.ZoomAndCenterMarkers("radios");
					rnMapView.Zoom -= 1;
				}
			}
		}

		/// <summary>
		/// Restores the docking layout from the configuration held in _dockConfig.
		/// </summary>
		private void _MenuWindowDefaultLayout_Click(object sender, System.EventArgs e)
		{
			_manager.LoadConfigFromArray(_dockConfig);
		}

		/// <summary>
		/// All the buttons are first made visible, and then each branch hides the ones that do not
		/// apply. For a null network, Master, Repeater, Remote, IP and Pico are hidden, while Link,
		/// HardUpgrade and Local stay. The branches are checked in order, so a template with both
		/// UseSnmp and UseUAV6 set takes the SNMP branch.
		/// </summary>
		public void UpdateRadioMenuOptions(RadioNetwork rn)
		{
			toolStripBtnLink.Visible = true;
			toolStripBtnMaster.Visible = true;
			toolStripBtnRepeater.Visible = true;
			toolStripBtnRemote.Visible = true;
            toolStripBtnIp.Visible = true;
            toolStripBtnPico.Visible = true;

			toolStripHardUpgrade.Visible = true;
			toolStripLocal.Visible = true;

			if (rn == null)
			{
                toolStripBtnMaster.Visible = false;
                toolStripBtnRepeater.Visible = false;
                toolStripBtnRemote.Visible = false;
                toolStripBtnIp.Visible = false;
                toolStripBtnPico.Visible = false;
            }
            else if (rn._RadioTemplate.UseSnmp)
            {
                toolStripBtnMaster.Visible = false;
                toolStripBtnRepeater.Visible = false;
                toolStripBtnRemote.Visible = false;
                toolStripHardUpgrade.Visible = false;
                toolStripLocal.Visible = false;
                toolStripBtnPico.Visible = false;
            }
            else if (rn._RadioTemplate.UseUAV6)
            {
                toolStripBtnLink.Visible = false;
                toolStripBtnMaster.Visible = false;
                toolStripBtnRepeater.Visible = false;
                toolStripBtnRemote.Visible = false;
                toolStripHardUpgrade.Visible = false;
                toolStripBtnIp.Visible = false;
            }
            else if (rn._RadioTemplate.RadioTemplateName.Contains("Trans"))
            {
                toolStripBtnLink.Visible = false;
                toolStripBtnMaster.Visible = false;
                toolStripBtnIp.Visible = false;
                toolStripBtnPico.Visible = false;
            }
            else
            {
                toolStripBtnIp.Visible = false;
                toolStripBtnPico.Visible = false;
            }
		}

		/// <summary>
		/// Replaces _IpInfos with a fresh snapshot on each tick.
		/// </summary>
		private void timerArp_Tick(object sender, System.EventArgs e)
		{
			_IpInfos = IPInfo.GetIPInfo();
		}

		public void ShowDistance(string str)
		{
			toolStripStatusLabelDistance.Text = str;
		}

		public void RemoveNetwork(RadioNetwork rn)
		{
			_PingTestView.RemoveNetwork(rn);
			_SpectrumScanView.RemoveNetwork(rn);
		}

		/// <summary>
		/// ObjectId is forced to 5000, and the single info is wrapped in a list and handed only to
		/// the first network whose template uses SNMP. With no pack loaded, or no SNMP network in
		/// it, the info is dropped.
		/// </summary>
		public void DiscoverMe(DiscoveryInfo di)
		{
			// Snmp.
			di.ObjectId = 5000;
			List<DiscoveryInfo> di_list = new List<DiscoveryInfo>();
			di_list.Add(di);
			if (_radionetworkPackExplorer._RadioNetworkPack != null)
			{
				foreach (RadioNetwork rn in _radionetworkPackExplorer._RadioNetworkPack.RadioNetworks)
				{
					if (rn._RadioTemplate.UseSnmp)
					{
						ProcessDiscoveryInfoList(rn, di_list);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Finds an IP radio by MAC address across all networks and copies the RSSI and temperature
		/// into its Carrier_RSSI and Carrier_Core_Temp attributes when they exist. Diagnostics are
		/// re-run after each update, and the radio is marked accessible. Exceptions are shown in a
		/// message box rather than passed to the caller.
		/// </summary>
		public void ReportStatus(string macAddress, int rssi, int temperature)
		{
			try
			{
				if (_radionetworkPackExplorer._RadioNetworkPack != null)
				{
					foreach (RadioNetwork rn in _radionetworkPackExplorer._RadioNetworkPack.RadioNetworks)
					{
						foreach (RadioNetworkObject rno in rn.RadioNetworkObjects)
						{
							if (rno is BaseIpRadio)
							{
								BaseIpRadio bir = rno as BaseIpRadio;
								if (bir.MacAddress == macAddress)
								{
									CustomizedAttribute ca;
									ca = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "Carrier_RSSI"; });
									if (ca != null)
									{
										ca.Value = rssi.ToString();
										_radioDiagnosticView.ProcessDiagnostics(bir,true);
									}
									ca = bir.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "Carrier_Core_Temp"; });
									if (ca != null)
									{
										ca.Value = temperature.ToString();
										_radioDiagnosticView.ProcessDiagnostics(bir, true);
									}

									//Set it accessible.
									bir.Accessible = true;

									// Returning here means only the first radio with this MAC
									// address is updated.
									return;
								}
							}
						}
					}
				}
			}
			catch (Exception x)
			{
				MessageBox.Show(x.ToString(), "Error");
			}
		}

		public void ConfigMe(string macAddress,string ipAddress)
		{
			try
			{
				//Clean up the configMeHistory.
				ArrayList recordToBeRemoved = new ArrayList();
				DateTime now = System.DateTime.Now;
				ArrayList record;
				foreach (object o in configMeHistory)
				{
					record = (ArrayList)o;
                    // Each record is an ArrayList of mac, ip and time, so index 2 is the time.
                    // Math.Abs also expires records stamped in the future. For example, a record
                    // made at t = 0 s blocks a repeat at t = 5 s, but is purged at t = 11 s, which
                    // lets the request through.
                    if (Math.Abs(now.Subtract((DateTime)record[2]).TotalSeconds) > 10)
						recordToBeRemoved.Add(record);
				}
				foreach (object o in recordToBeRemoved)
				{
					record = (ArrayList)o;
					configMeHistory.Remove(record);
				}

				//If already in the list, return.
				foreach (object o in configMeHistory)
				{
					record = (ArrayList)o;
					if ((string)record[0] == macAddress && (string)record[1] == ipAddress)
						return;
				}

				// The request is recorded before the launch, so a repeat within 10 seconds is
				// ignored even if the launch below throws.
				configMeHistory.Add(new ArrayList { macAddress, ipAddress, now});				

				if (_radionetworkPackExplorer._RadioNetworkPack != null)
				foreach (RadioNetwork rn in _radionetworkPackExplorer._RadioNetworkPack.RadioNetworks)
				{
					foreach (RadioNetworkObject rno in rn.RadioNetworkObjects)
					{
						if (rno is BaseIpRadio)
						{
							BaseIpRadio bir = rno as BaseIpRadio;
							if (bir.MacAddress == macAddress &&
								bir.IpAddress == ipAddress)
							{
								// The loop goes on after a match, so each radio with both this MAC
								// and this IP becomes the only selection in its own network.
								rn.SelectedElements.Clear();
								rn.SelectedElements.Add(bir);
								_RadioNetworkPackExplorer._SelectObject(bir);
							}
						}
					}
				}


				// The web UI is launched even when no radio in the pack matched.
				UpdateMessageBox(string.Format("Launch Web UI command received from {0}", ipAddress));
				LaunchWebUi(ipAddress);
			}
			catch (Exception x)
			{
				MessageBox.Show(x.ToString(), "Error");
			}

		}

		/// <summary>
		/// Does nothing unless the string parses as an IP address; otherwise Process.Start hands
		/// the http URL to the system's default handler.
		/// </summary>
		public void LaunchWebUi(string ipAddress)
		{
			IPAddress address;
			if (!IPAddress.TryParse(ipAddress, out address))
				return;
			Process.Start(string.Format("http://{0}", ipAddress));
		}

		private void clearToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			_messageBox.Text = string.Empty;
		}

		private void copyToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			if (!string.IsNullOrEmpty(_messageBox.Text))
				Clipboard.SetText(_messageBox.Text);
		}

		/// <summary>
		/// The write is committed only if it succeeded, so the result is false either on a failed
		/// write or on a failed commit.
		/// </summary>
		public bool WriteDescription(BaseIpRadio bir, string value)
		{
			SnmpInterface spi = new SnmpInterface(bir, _options.ReadCommunity, _options.WriteCommunity, _options.Timeout);
			if (spi.WriteDescription(value))
			{
				return spi.CommitWrite();
			}
			else
				return false;

		}

		/// <summary>
		/// When the open workspace is modified, Cancel aborts the open, No discards the changes by
		/// clearing Modified, and Yes saves everything; the workspace is then closed before the new
		/// file is loaded.
		/// </summary>
		public void OpenMRUFile(string fileName)
		{
			if (!_RadioNetworkPackExplorer._IsEmpty)
			{
				if (_RadioNetworkPackExplorer.Modified)
				{
					DialogResult result = MessageBox.Show(this, "Do you want to save the current workspace?", "Confirmation", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
					if (result == DialogResult.Cancel)
						return;
					else if (result == DialogResult.No)
						_RadioNetworkPackExplorer.Modified = false;
					else if (result == DialogResult.Yes)
						_RadioNetworkPackExplorer._SaveAll();
				}
				_RadioNetworkPackExplorer._Close();
			}

			if (!File.Exists(fileName))
			{
				MessageBox.Show(this, string.Format("File {0} not found!", fileName));
				// Update MRU.
				_mruManager.Remove(fileName);
				return;
			}

			Cursor.Current = Cursors.WaitCursor;
			_RadioNetworkPackExplorer._DalleTroPack(fileName);
			// PerformClick is used instead of setting Checked so that the lock button's own click
			// handler runs.
			if (!toolStripBtnLock.Checked)
				toolStripBtnLock.PerformClick();
			Cursor.Current = Cursors.Default;

            // The setting is assigned but not saved here.
            Settings.Default.InitialDir = Path.GetDirectoryName(fileName);

			_mruManager.Add(fileName);
		}

        public void AddMRU(string fileName)
        {
            _mruManager.Add(fileName);
        }

		
		/// <summary>
		/// A ReadStats task for the logged radio is queued only when the COM port is free, the
		/// logger is active and no stats task is pending; a null radio is skipped.
		/// </summary>
		private void timerDiagLogger_Tick(object sender, System.EventArgs e)
		{
			if (!ComInUse)
			{
				if (_diagLogger.Active)
				{
					if (_statsTask == null)
					{
						RadioTask rt = new RadioTask(_diagLogger.GetRadio(), RadioTask.TaskType.ReadStats);
						if (rt.Radio != null)
							AddRadioTask(rt);
					}
				}
			}
		}

		/// <summary>
		/// The dialog edits a copy seeded with the current logger, whose result replaces
		/// _diagLogger. When the logger is active but has no radio, the status label is left as it
		/// was.
		/// </summary>
		private void _MenuToolsDiagLogger_Click(object sender, System.EventArgs e)
		{
			if (_RadioNetworkPackExplorer._RadioNetworkPack != null)
			{
				frmDiagLogger frmDiagLogger = new frmDiagLogger(_RadioNetworkPackExplorer._RadioNetworkPack.RadioNetworks, _diagLogger);
				frmDiagLogger.Initialize();
				frmDiagLogger.ShowDialog();
				_diagLogger = frmDiagLogger.DiagLogger;
				if (_diagLogger.Active)
				{
					if (_diagLogger.GetRadio() != null)
					{
						toolStripStatusLabelLog.Text = "Serial Log Enabled";
						toolStripStatusLabelLog.BackColor = Color.Green;
					}
				}
				else
				{
					toolStripStatusLabelLog.Text = "Serial Log Disabled";
					toolStripStatusLabelLog.BackColor = SystemColors.Control;
				}
			}
		}

		private void toolStripStatusLabelLog_Click(object sender, System.EventArgs e)
		{
   			// Clicking the status label opens the same dialog as the menu item.
   			_MenuToolsDiagLogger.PerformClick();
		}
		
		private void _MenuWindowPingChecker_Click(object sender, System.EventArgs e)
		{
			// The sender is assumed to be the menu item itself; its checked state is flipped and
			// drives whether the panel is shown.
			MenuItem mi = sender as MenuItem;
			mi.Checked = !mi.Checked;

			if (mi.Checked)
			{
				// The panel is looked up by its docking content title "Ping Monitor".
				_manager.ShowContent(_manager.Contents["Ping Monitor"]);
			}
			else
			{
				_manager.HideContent(_manager.Contents["Ping Monitor"]);
			}
		}

		private void pingCheckerCopyAllToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// Clipboard.SetText throws on an empty string, hence the guard.
			if (!string.IsNullOrEmpty(_pingCheckerResult.Text))
				Clipboard.SetText(_pingCheckerResult.Text);
		}

		private void pingCheckerClearToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			_pingCheckerResult.Text = string.Empty;
		}
	}
}
