/*
 * Runs a dialog for one locally attached radio: it reads the radio's settings into an editable
 * property grid, writes edits back, upgrades firmware, polls diagnostics and can add the radio to
 * the network. When the template's UseUAV6 flag is set it goes through RadioInterfaceV6, which
 * checks the login, addresses the radio by the MAC-style text in txtUnitAddress and moves
 * attributes in bulk; otherwise RadioInterface addresses it by the numeric unit address and moves
 * one attribute at a time. All paths share m_radio.CustomizedAttribute: reads fill it, LoadPanel
 * builds rows from the template and copies values in, and write and add-to-network copy grid
 * values back first. Polling runs on a worker thread and touches the grid only through Invoke.
 * Activation waits for the main form's COM port and claims it, and closing releases it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using DalleTro.RadioNetworkEngine;
using System.Threading;
using DalleTro.RadioNetworkEditor.Properties;

namespace DalleTro.RadioNetworkEditor
{
	public partial class frmLocal : Form
	{
		MainForm m_mainForm;
		/// <summary>
		/// Network whose connection settings every read, write, poll and upgrade uses.
		/// </summary>
		RadioNetwork m_radioNetwork;
		/// <summary>
		/// Template taken from the network at construction; it supplies the categories, attributes
		/// and factory settings that drive the grid.
		/// </summary>
		RadioTemplate m_template;

		// Variables for polling
		bool m_polling = false;
		/// <summary>
		/// True while a read or write runs. btnCancel_Click clears it, and the per-attribute loops
		/// test it before each attribute so they can stop early.
		/// </summary>
		bool m_running = false;

		// Variable for using new radio setting
		bool m_useRadioSetting = false;
		/// <summary>
		/// Set after the first activation has waited for the COM port, so later activations skip
		/// the wait.
		/// </summary>
		bool m_comReady = false;

		/// <summary>
		/// Working copy of the radio's settings. CustomizedAttribute is keyed by attribute name and
		/// holds values as strings.
		/// </summary>
		BaseRadio m_radio = new BaseRadio();

		/// <summary>
		/// True once settings have been read or supplied through SetDefault; Write starts disabled
		/// until then.
		/// </summary>
		bool m_read = false;

		/// <summary>
		/// Binds the form to a network, prepares m_radio for it, and sets the title and address
		/// controls to match the transport.
		/// </summary>
		public frmLocal(MainForm mainForm, RadioNetwork radioNetwork)
		{
			InitializeComponent();
			m_mainForm = mainForm;
			m_radioNetwork = radioNetwork;
			m_template = radioNetwork._RadioTemplate;
			m_radio.RadioNetwork = m_radioNetwork;
			Utils.GetVitalKeys(m_radio);

			// IP diagnostic networks show host and port in the title; all others show the serial
			// port name.
			if (m_radioNetwork.SerialMethod == CommunicationMethod.IP_DIAGNOSTIC)
				Text = string.Format("Local Radio on {0}:{1}", m_radioNetwork.IpAddress, m_radioNetwork.IpPort);
			else
				Text = string.Format("Local Radio on {0}", m_radioNetwork.SerialPort);

			// Only one address control stays visible: the 12-character text address for UseUAV6,
			// otherwise the numeric one (0 to 65534).
			if (radioNetwork._RadioTemplate.UseUAV6)
				nudUnitAddress.Visible = false;
			else
				txtUnitAddress.Visible = false;
			btnWrite.Enabled = m_read;

			if (!mainForm.Options.Advance)
			{

				// Outside advanced mode both address controls and their label are hidden, so reads
				// and writes use whatever the controls already hold: 0 for the numeric control,
				// the designer's default text for the other.
				nudUnitAddress.Visible = txtUnitAddress.Visible = lblUA.Visible = false;

			}
			// The factory-settings button appears only when the template defines at least one
			// factory setting.
			btnFactorySetting.Visible = (m_template.FactorySettings.Count > 0);
		}

		/// <summary>
		/// Fills the form from an existing radio object instead of reading the device: its
		/// properties are merged into m_radio, Write is enabled, and m_useRadioSetting makes
		/// LoadPanel copy the values into the grid.
		/// </summary>
		public void SetDefault(BaseRadio radio)
		{
			Utils.MergeProperty(m_radio, radio, m_radioNetwork);
			m_useRadioSetting = true;
			m_read = true;
			btnWrite.Enabled = m_read;
			LoadPanel();
		}


		/// <summary>
		/// Same steps as the BaseRadio overload, for a BasePicoRadio source.
		/// </summary>
		public void SetDefault(BasePicoRadio radio)
		{

			Utils.MergeProperty(m_radio, radio, m_radioNetwork);
			m_useRadioSetting = true;
			m_read = true;
			btnWrite.Enabled = m_read;
			LoadPanel();

		}

		private void propertyGrid_Load(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Clears and rebuilds the grid: one category per template category, then one row per
		/// template attribute, with the row type chosen by AttributeType. Values are copied in only
		/// when m_useRadioSetting is set; btnRead_Click and PollDiagnostics fill them in afterwards
		/// themselves.
		/// </summary>
		private void LoadPanel()
		{
			// Common members
			string dropDownList = "";
			propertyGrid.ItemsClear();

			foreach (RadioAttributeCategory category in m_template.Categorys)
			{
				mbrPropertyGrid.PropertyItemCategory _defCategory = new mbrPropertyGrid.PropertyItemCategory(category.CategoryCaption);
				propertyGrid.CategoryAdd(category.CategoryName, _defCategory);
			}
			foreach (object item in m_template.RadioAttributes)
			{
				RadioAttribute radioAttribute = (RadioAttribute)item;
				// Outside advanced mode, Shown decides visibility: 0 always shows, 1 never shows,
				// and any other value hides the row if N_NetworkType has no value. Shown 2 also
				// hides it for "Mesh", and Shown 3 for "PP" or "PMP". For example, Shown 2 on a
				// "PMP" network stays visible.
				if (!m_mainForm.Options.Advance)
				{
					if (radioAttribute.Shown == 1)
					{
						continue;
					}
					else if (radioAttribute.Shown != 0)
					{
						string networkType = (string)m_radio.CustomizedAttribute["N_NetworkType"];
						if (networkType == null)
						{
							continue;
						}
						if (radioAttribute.Shown == 2 && networkType == "Mesh")
						{
							continue;
						}
						else if (radioAttribute.Shown == 3 && (networkType == "PP" || networkType == "PMP"))
						{
							continue;
						}
					}
				}

				// A struct gets a string row for itself only when it is visible, editable unless
				// read-only or network-level. Every sub-attribute gets a disabled unsigned row
				// with range 0 to 0xFFFFFFFF, whose value is later decoded from the parent's
				// string.
				if (radioAttribute.AttributeType == RadioAttribute.AttributeTypeEnum.A_STRUCT)
				{
					if (radioAttribute.visible)
					{
						mbrPropertyGrid.PropertyItemString _defDesc = new mbrPropertyGrid.PropertyItemString(radioAttribute.DisplayCaption, radioAttribute.DefaultValue, "");
						_defDesc.HelpCaption = radioAttribute.DisplayCaption;
						_defDesc.HelpText = radioAttribute.HelpText;
						_defDesc.Enabled = !radioAttribute.ReadOnly && !radioAttribute.IsNetworkLevel;
						_defDesc.TemplateAttribute = radioAttribute;
						propertyGrid.ItemAdd(radioAttribute.Category, radioAttribute.AttributeName, _defDesc);
					}

					foreach (RadioAttribute attr in radioAttribute.SubAttributes)
					{
						mbrPropertyGrid.PropertyItemUInt32 subAttr = new mbrPropertyGrid.PropertyItemUInt32(attr.DisplayCaption, 0);
						subAttr.SetValidationRange(0, 0xFFFFFFFF, 0);
						subAttr.SetHelpCaptionText(attr.DisplayCaption, attr.HelpText);
						subAttr.Enabled = false;
						subAttr.TemplateAttribute = attr;
						
						propertyGrid.ItemAdd(attr.Category, attr.AttributeName, subAttr);
					}
				}
				else if (radioAttribute.AttributeType == RadioAttribute.AttributeTypeEnum.A_INT)
				{
					// Integer attributes whose maximum is above 0xFFFF get an unsigned 32-bit row
					// with the range cast to uint. Smaller ones get a signed row that starts at
					// -1. For example, MaxValue 70000 picks the unsigned row and 255 the signed
					// one.
					if (radioAttribute.MaxValue > 0xFFFF)
					{
						mbrPropertyGrid.PropertyItemUInt32 defItem = new mbrPropertyGrid.PropertyItemUInt32(radioAttribute.DisplayCaption, 0);
						defItem.SetValidationRange((uint)radioAttribute.MinValue, (uint)radioAttribute.MaxValue, 1);
						defItem.SetHelpCaptionText(radioAttribute.DisplayCaption, radioAttribute.HelpText);
						defItem.Enabled = !radioAttribute.ReadOnly;
						defItem.TemplateAttribute = radioAttribute;
						propertyGrid.ItemAdd(radioAttribute.Category, radioAttribute.AttributeName, defItem);
					}
					else
					{
						mbrPropertyGrid.PropertyItemInt32 defItem = new mbrPropertyGrid.PropertyItemInt32(radioAttribute.DisplayCaption, -1);
						defItem.SetValidationRange((int)radioAttribute.MinValue, (int)radioAttribute.MaxValue, 1);
						defItem.SetHelpCaptionText(radioAttribute.DisplayCaption, radioAttribute.HelpText);
						defItem.Enabled = !radioAttribute.ReadOnly;
						defItem.TemplateAttribute = radioAttribute;
						propertyGrid.ItemAdd(radioAttribute.Category, radioAttribute.AttributeName, defItem);
					}
				}
				else if (radioAttribute.AttributeType == RadioAttribute.AttributeTypeEnum.A_STRING)
				{
					mbrPropertyGrid.PropertyItemString defItem = new mbrPropertyGrid.PropertyItemString(radioAttribute.DisplayCaption, "", "");
					defItem.HelpCaption = radioAttribute.DisplayCaption;
					defItem.HelpText = radioAttribute.HelpText;
					defItem.Enabled = !radioAttribute.ReadOnly;
					defItem.TemplateAttribute = radioAttribute;
					propertyGrid.ItemAdd(radioAttribute.Category, radioAttribute.AttributeName, defItem);
				}
				else if (radioAttribute.AttributeType == RadioAttribute.AttributeTypeEnum.A_COMBO)
				{
					// Reset per attribute so each dropdown lists only its own options.
					dropDownList = "";
					RadioAttributeOption[] options = (RadioAttributeOption[])radioAttribute.OptionList.ToArray(typeof(RadioAttributeOption));
					foreach (RadioAttributeOption option in options)
					{
						// Joins the options' display texts with "|"; options "Master" and "Remote"
						// give "Master|Remote" once the trailing separator is removed below. An
						// empty option list leaves "".
						dropDownList += option.Display + "|";
					}
					if (dropDownList.Length > 0)
					{
						dropDownList = dropDownList.Remove(dropDownList.Length - 1);	// remove the ending |
					}
					mbrPropertyGrid.PropertyItemDropDownList defItem = new mbrPropertyGrid.PropertyItemDropDownList(
						radioAttribute.DisplayCaption, "", "", dropDownList);

					defItem.DropDownStyle = mbrPropertyGrid.DropDownStyleType.DropDownList;
					// The same option string is also kept in Tag.
					defItem.Tag = dropDownList;
					defItem.HelpCaption = radioAttribute.DisplayCaption;
					defItem.HelpText = radioAttribute.HelpText;
					defItem.Enabled = !radioAttribute.ReadOnly;
					defItem.TemplateAttribute = radioAttribute;
					propertyGrid.ItemAdd(radioAttribute.Category, radioAttribute.AttributeName, defItem);
				}
				else if (radioAttribute.AttributeType == RadioAttribute.AttributeTypeEnum.A_HEX)
				{
					// Hex attributes are edited as plain strings; no hex check is made here.
					mbrPropertyGrid.PropertyItemString defItem = new mbrPropertyGrid.PropertyItemString(radioAttribute.DisplayCaption, "", "");
					defItem.HelpCaption = radioAttribute.DisplayCaption;
					defItem.HelpText = radioAttribute.HelpText;
					defItem.Enabled = !radioAttribute.ReadOnly;
					defItem.TemplateAttribute = radioAttribute;
					propertyGrid.ItemAdd(radioAttribute.Category, radioAttribute.AttributeName, defItem);
				}
			}

			// Copies each row's stored value by attribute name and strips NUL characters, so
			// fixed-length values padded with zero bytes display cleanly. Rows with no stored
			// value keep their initial value.
			if (m_useRadioSetting)
			{
				for (int i = 0; i < propertyGrid.ItemsCount; i++)
				{
					mbrPropertyGrid.PropertyItemGeneric item = propertyGrid.GetItemByIndex(i);
					RadioAttribute attr = item.TemplateAttribute;
					if ((attr != null) && (m_radio.CustomizedAttribute.ContainsKey(attr.AttributeName)))
					{
						item.ValueString = m_radio.CustomizedAttribute[attr.AttributeName].ToString().Replace(Convert.ToChar(0x00).ToString(), "");
					}
				}
			}
			// Widens the column from the designer's 100 once the rows exist.
			propertyGrid.ColumnWidth = 200;
			propertyGrid.RefreshControl(true);
		}

		/// <summary>
		/// Locks every action control except Cancel, reads all template attributes into m_radio,
		/// rebuilds the grid, then sets each row's value, enabled and valid state from what was
		/// read. It ends by showing any warning text the radio returned. An exception inside the
		/// try ends the transfer early, and the grid then shows whatever was stored.
		/// </summary>
		private void btnRead_Click(object sender, EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			m_running = true;
			btnRead.Enabled = btnWrite.Enabled = btnPoll.Enabled = btnFirmware.Enabled = btnAddToNetwork.Enabled = nudUnitAddress.Enabled = txtUnitAddress.Enabled = btnFactorySetting.Enabled = false;
			btnCancel.Visible = true;
			try
			{
				// Bulk path: nothing is read unless the connection opens and the main form's login
				// check passes. Progress text arrives through the UpdateStatus callback.
				if (m_radioNetwork._RadioTemplate.UseUAV6)
				{
					RadioInterfaceV6 uav = new RadioInterfaceV6(m_radioNetwork);

					if(uav.OpenConnection())
					{
						if (m_mainForm.LoginCheck(uav))
						{
							List<string> toRead = new List<string>();
							foreach (object item in m_template.RadioAttributes)
							{
								RadioAttribute radioAttribute = (RadioAttribute)item;
								toRead.Add(radioAttribute.AttributeName);
							}
							this.UpdateStatus(string.Format("Reading {0} attributes...", toRead.Count));
							if (uav.ReadAttributes(Utils.ParseMac(txtUnitAddress.Text), toRead,new UpdateStatusCallbackType( UpdateStatus)))
							{
								// Values are copied into m_radio, and m_read is set, only when the
								// bulk read reports success.
								foreach (string attributeName in toRead)
									m_radio.CustomizedAttribute[attributeName] = uav.Attributes[attributeName];
								UpdateStatus(string.Empty);
								m_read = true;
							}
							else
							{
								UpdateStatus("Read failed");
							}
						}
						// Reached only when the connection opened, whether or not login succeeded.
						uav.CloseConnection();
					}
				}
				else
				{
					// Single-attribute path: reads one attribute at a time and stops early when
					// m_running is cleared. The Cancel click gets processed because UpdateStatus
					// pumps messages.
					RadioInterface ri = new RadioInterface(m_radioNetwork);
					ri.OpenConnection();
					string tempValue = string.Empty;

					foreach (object item in m_template.RadioAttributes)
					{
						RadioAttribute radioAttribute = (RadioAttribute)item;
						if (!m_running)
						{
							break;
						}
						UpdateStatus(string.Format("Reading {0}...", radioAttribute.AttributeName));
						if (ri.ReadAttribute(ref tempValue, (ushort)nudUnitAddress.Value, radioAttribute.AttributeName))
							m_radio.CustomizedAttribute[radioAttribute.AttributeName] = tempValue;
						else
						{
							// A failed read still leaves a value: "0" for integers and an empty
							// string for the rest, so those rows come out enabled and valid below.
							if (radioAttribute.AttributeType == RadioAttribute.AttributeTypeEnum.A_INT)
								m_radio.CustomizedAttribute[radioAttribute.AttributeName] = "0";
							else
								m_radio.CustomizedAttribute[radioAttribute.AttributeName] = string.Empty;
						}
					}
					UpdateStatus(string.Empty);
					ri.CloseConnection();
				}
			}
			catch {  }

			// Rebuilds the rows; the loop below supplies values, since m_useRadioSetting may still
			// be false.
			LoadPanel();

			for (int j = 0; j < propertyGrid.ItemsCount; j++)
			{
				mbrPropertyGrid.PropertyItemGeneric item = propertyGrid.GetItemByIndex(j);
				RadioAttribute attr = item.TemplateAttribute;
				if (attr == null)
				{
					continue;
				}
				// A sub-attribute row takes its value from decoding its parent's struct string. A
				// null decode result disables the row and marks it invalid.
				if ((attr.ParentAttribute != null) && (m_radio.CustomizedAttribute[attr.ParentAttribute] != null))
				{
					string val = Utils.DecodeStruct(m_radio.CustomizedAttribute[attr.ParentAttribute].ToString(), attr);
					if (val == null)
					{
						item.Enabled = false;
						item.Valid = false;
						continue;
					}
					item.Valid = true;
					item.ValueString = val;
				}

				// Attributes never stored leave their row untouched; a stored null, as the bulk
				// read can return, disables and invalidates the row.
				if (!m_radio.CustomizedAttribute.ContainsKey(attr.AttributeName))
				{
					continue;
				}
				if (m_radio.CustomizedAttribute[attr.AttributeName] == null)
				{
					item.Enabled = false;
					item.Valid = false;
				}
				else
				{
					item.Enabled = !attr.ReadOnly;
					item.Valid = true;
					item.ValueString = m_radio.CustomizedAttribute[attr.AttributeName].ToString().Replace(Convert.ToChar(0x00).ToString(), "");
					// RSSI, noise and child values equal to "-255" are still displayed but flagged
					// invalid; names are matched case-insensitively.
					if ((attr.AttributeName.ToUpper().Contains("_RSSI") || attr.AttributeName.ToUpper().Contains("_NOISE") || attr.AttributeName.ToUpper().Contains("_CHILD")) &&
						(0 == m_radio.CustomizedAttribute[attr.AttributeName].ToString().CompareTo("-255")))
					{
						item.Valid = false;
					}
					// The unit-address row stays editable even if the template marks it read-only,
					// matching the write path, which lets UnitAddress through its read-only
					// filter.
					if (attr.AttributeName.Contains("A02_UnitAddress"))
					{
						item.Enabled = true;
					}
				}
			}

			propertyGrid.RefreshControl(true);

			// WarningString
			if (m_radio.CustomizedAttribute.ContainsKey("A00_WarningString"))
			{
				if (null != m_radio.CustomizedAttribute["A00_WarningString"])
				{
					if (0 < ((string)m_radio.CustomizedAttribute["A00_WarningString"]).Length)
					{
						MessageBox.Show((string)m_radio.CustomizedAttribute["A00_WarningString"], "Warning Message", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
			}
			btnCancel.Visible = false;
			btnRead.Enabled = btnWrite.Enabled = btnPoll.Enabled = btnFirmware.Enabled = btnAddToNetwork.Enabled = nudUnitAddress.Enabled = txtUnitAddress.Enabled = btnFactorySetting.Enabled = true;
			m_running = false;
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Copies grid edits into m_radio, then writes them to the radio. Only attributes that
		/// already hold a non-null value are overwritten, so attributes that were never read or
		/// came back null are never sent.
		/// </summary>
		private void btnWrite_Click(object sender, EventArgs e)
		{
			// Populate the m_radio.CustomizedAttribute to flush the content first
			for (int j = 0; j < propertyGrid.ItemsCount; j++)
			{
				mbrPropertyGrid.PropertyItemGeneric item = propertyGrid.GetItemByIndex(j);
				RadioAttribute attr = item.TemplateAttribute;
				if (attr == null)
				{
					continue;
				}

				if (!m_radio.CustomizedAttribute.ContainsKey(attr.AttributeName))
				{
					continue;
				}
				if (m_radio.CustomizedAttribute[attr.AttributeName] == null)
				{
					continue;
				}
				m_radio.CustomizedAttribute[attr.AttributeName] = item.ValueString;
			}

			// Set when a write cannot be confirmed or an exception occurs; when set at the end,
			// "Write Error!" is shown.
			bool needForceSave = false;


			this.Cursor = Cursors.WaitCursor;
			m_running = true;
			btnRead.Enabled = btnWrite.Enabled = btnPoll.Enabled = btnFirmware.Enabled = btnAddToNetwork.Enabled = nudUnitAddress.Enabled = txtUnitAddress.Enabled = btnFactorySetting.Enabled = false;
			btnCancel.Visible = true;
			try
			{
				if (m_radioNetwork._RadioTemplate.UseUAV6)
				{
					RadioInterfaceV6 uav = new RadioInterfaceV6(m_radioNetwork);

					if(uav.OpenConnection())
					{
						if (m_mainForm.LoginCheck(uav))
						{
							SortedList<string, string> toWrite = new SortedList<string, string>();

							string tempValue = string.Empty;
							List<string> toRead = new List<string>();

							// Attributes hidden for the current network type (Shown 2 on Mesh,
							// Shown 3 on PP or PMP) are not written, whatever the advanced mode.
							string networkType = (string)m_radio.CustomizedAttribute["N_NetworkType"];
							foreach (object item in m_template.RadioAttributes)
							{
								RadioAttribute radioAttribute = (RadioAttribute)item;
								if (!m_running)
								{
									break;
								}
								if ((2 == radioAttribute.Shown) && (networkType == "Mesh")) continue;
								if (3 == radioAttribute.Shown && ("PP" == networkType || "PMP" == networkType))
								{
									continue;
								}

								// Read-only attributes are skipped unless their name contains
								// "UnitAddress", as are attributes without a stored value.
								if ((radioAttribute.ReadOnly && !radioAttribute.AttributeName.Contains("UnitAddress")) || !m_radio.CustomizedAttribute.ContainsKey(radioAttribute.AttributeName) || (null == m_radio.CustomizedAttribute[radioAttribute.AttributeName]))
								{
									continue;
								}

								String attributeName = radioAttribute.AttributeName;
								String attributeValue = (m_radio.CustomizedAttribute[attributeName] as string);
								// SortedList.Add throws on a repeated name; the catch below would
								// then report a write error.
								toWrite.Add(attributeName, attributeValue);
								if (needForceSave)
								{
									break;
								}
							}

							this.UpdateStatus(string.Format("Writing {0} attributes...", toWrite.Count));

							// Parameters are saved only after the bulk write succeeds; a failed
							// save shows the message ParamSave returned in s.
							if (uav.WriteAttributes(Utils.ParseMac(txtUnitAddress.Text), toWrite, new UpdateStatusCallbackType(UpdateStatus)))
							{
								UpdateStatus("Saving...");
								string s = string.Empty;
								if (uav.ParamSave(Utils.ParseMac(txtUnitAddress.Text), ref s))
									UpdateStatus("Parameters Saved");
								else
								{
									UpdateStatus("Save failed");
									MessageBox.Show(s, "Error");
								}
							}
						}
						uav.CloseConnection();
					}
				}
				else
				{
					// Single-attribute path: each writable stored attribute is read first and
					// written only if the radio's value differs. If that read fails, the attribute
					// is skipped without writing.
					RadioInterface ri = new RadioInterface(m_radioNetwork);

					ri.OpenConnection();

					string tempValue = string.Empty;

					List<string> toRead = new List<string>();

					string networkType = (string)m_radio.CustomizedAttribute["N_NetworkType"];
					foreach (object item in m_template.RadioAttributes)
					{
						RadioAttribute radioAttribute = (RadioAttribute)item;
						if (!m_running)
						{
							break;
						}
						if ((2 == radioAttribute.Shown) && (networkType == "Mesh")) continue;
						if (3 == radioAttribute.Shown && ("PP" == networkType || "PMP" == networkType))
						{
							continue;
						}
						bool skip = false;
						if (!radioAttribute.ReadOnly && m_radio.CustomizedAttribute.ContainsKey(radioAttribute.AttributeName))
						{
							UpdateStatus(string.Format("Writing {0}...", radioAttribute.AttributeName));
							String attributeName = radioAttribute.AttributeName;
							String attributeValue = (m_radio.CustomizedAttribute[attributeName] as string);
							if (ri.ReadAttribute(ref tempValue, (ushort)nudUnitAddress.Value, attributeName))
							{

								// Trailing and leading NULs are ignored in the comparison, so
								// "ABC\0\0" on the radio equals "ABC" in the grid and is not
								// rewritten. An empty value on the radio always triggers a write.
								if ((tempValue.Length <= 0) || (tempValue.Trim('\0') != attributeValue.Trim('\0')))
									;// write attribute action
								else
									skip = true;	// skip because attribute is the same

							}
							else
								skip = true;
							if (!skip)
							{
								// After writing, the value is read back up to 10 times, 20 ms
								// apart. The first match clears needForceSave; if none matches, it
								// stays set, the outer loop stops, and the error message is shown.
								ri.WriteAttribute((ushort)nudUnitAddress.Value, attributeName, attributeValue);
								int i = 10;
								needForceSave = true;
								do
								{
									Thread.Sleep(20);
									if (ri.ReadAttribute(ref tempValue, (ushort)nudUnitAddress.Value, attributeName))
									{
										if ((tempValue.Length > 0) && (tempValue.Trim('\0') == attributeValue.Trim('\0')))
										{
											needForceSave = false;
											break;
										}
									}
								} while (--i > 0);
							}
							if (needForceSave)
							{
								break;
							}
						}
					}
					UpdateStatus(string.Empty);
					ri.CloseConnection();
				}
			}
			catch { needForceSave = true; }

			btnCancel.Visible = false;
			btnRead.Enabled = btnWrite.Enabled = btnPoll.Enabled = btnFirmware.Enabled = btnAddToNetwork.Enabled = nudUnitAddress.Enabled = txtUnitAddress.Enabled = btnFactorySetting.Enabled = true;
			m_running = false;
			this.Cursor = Cursors.Default;
			if (needForceSave)
				MessageBox.Show("Write Error!", "Local Configuration");
		}

		/// <summary>
		/// Lets the user pick a .bin, .pkg or .img file, remembers its folder in the application
		/// settings, and uploads it over the current transport. Controls stay locked during the
		/// upload, and a false result or exception shows a failure message.
		/// </summary>
		private void btnFirmware_Click(object sender, EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.InitialDirectory = Settings.Default.InitialDir;
			ofd.AddExtension = true;
			ofd.CheckFileExists = true;
			ofd.Filter = "Firmware Files|*.bin;*.pkg;*.img";
			if (DialogResult.OK == ofd.ShowDialog(this))
			{
				string filename = ofd.FileName;
				Settings.Default.InitialDir = System.IO.Path.GetDirectoryName(filename);
				Settings.Default.Save();

				bool uploadFailed = false;

				try
				{
					if (m_radioNetwork._RadioTemplate.UseUAV6)
					{
						RadioInterfaceV6 uav = new RadioInterfaceV6(m_radioNetwork);

						if (uav.OpenConnection())
						{
							if (m_mainForm.LoginCheck(uav))
							{
								this.Cursor = Cursors.WaitCursor;
								btnRead.Enabled = btnWrite.Enabled = btnPoll.Enabled = btnFirmware.Enabled = btnAddToNetwork.Enabled = nudUnitAddress.Enabled = txtUnitAddress.Enabled = btnFactorySetting.Enabled = false;
								// The upload is addressed by the parsed text address and reports
								// progress through UpdateStatus.
								uploadFailed = !uav.UpgradeRadio(Utils.ParseMac(txtUnitAddress.Text), filename, new UpdateStatusCallbackType(UpdateStatus), 1);
								btnRead.Enabled = btnWrite.Enabled = btnPoll.Enabled = btnFirmware.Enabled = btnAddToNetwork.Enabled = nudUnitAddress.Enabled = txtUnitAddress.Enabled = btnFactorySetting.Enabled = true;
								this.Cursor = Cursors.Default;
							}
							uav.CloseConnection();
						}
						else
							uploadFailed = true;
					}
					else
					{
						RadioInterface ri = new RadioInterface(m_radioNetwork);

						if (ri.OpenConnection())
						{
							this.Cursor = Cursors.WaitCursor;
							btnRead.Enabled = btnWrite.Enabled = btnPoll.Enabled = btnFirmware.Enabled = btnAddToNetwork.Enabled = nudUnitAddress.Enabled = txtUnitAddress.Enabled = btnFactorySetting.Enabled = false;
							// The numeric address is used here, and progress goes through the same
							// status callback.
							uploadFailed = !ri.UpgradeRadioInDiagProtocol((ushort)nudUnitAddress.Value, filename, new UpdateStatusCallbackType(UpdateStatus));
							btnRead.Enabled = btnWrite.Enabled = btnPoll.Enabled = btnFirmware.Enabled = btnAddToNetwork.Enabled = nudUnitAddress.Enabled = txtUnitAddress.Enabled = btnFactorySetting.Enabled = true;
							this.Cursor = Cursors.Default;
							ri.CloseConnection();
						}
						else
							uploadFailed = true;
					}
				}
				catch
				{
					// Restores the controls and cursor, since an exception can skip the restore
					// lines in the try.
					uploadFailed = true;
					btnRead.Enabled = btnWrite.Enabled = btnPoll.Enabled = btnFirmware.Enabled = btnAddToNetwork.Enabled = nudUnitAddress.Enabled = txtUnitAddress.Enabled = btnFactorySetting.Enabled = true;
					this.Cursor = Cursors.Default;
				}

				if (uploadFailed)
					MessageBox.Show("Firmware Upgrade Failed!", "Local Configuration");
			}
		}

		/// <summary>
		/// Marshals to the UI thread when called from the polling thread or a transfer callback.
		/// DoEvents repaints the status and lets clicks such as Cancel be handled while long read
		/// and write loops run on the UI thread.
		/// </summary>
		private void UpdateStatus(string value)
		{
			if (InvokeRequired)
			{
				Invoke(new UpdateStatusCallbackType(UpdateStatus), value);
				return;
			}
			toolStripStatus.Text = value;
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Copies grid values into m_radio for every stored attribute, builds a network radio
		/// object from it, validates its addresses, places it on the map near a reference point,
		/// and adds it to the network. Any exception shows a single error message.
		/// </summary>
		private void btnAddToNetwork_Click(object sender, EventArgs e)
		{
			try
			{
				// Populate the m_radio.CustomizedAttribute to flush the content first
				for (int j = 0; j < propertyGrid.ItemsCount; j++)
				{
					mbrPropertyGrid.PropertyItemGeneric item = propertyGrid.GetItemByIndex(j);
					RadioAttribute attr = item.TemplateAttribute;
					if (attr == null)
					{
						continue;
					}

					if (!m_radio.CustomizedAttribute.ContainsKey(attr.AttributeName))
					{
						continue;
					}
					m_radio.CustomizedAttribute[attr.AttributeName] = item.ValueString;
				}

				// For UseUAV6 networks, the network-level attributes are compared with the
				// radio's; the first mismatch triggers a confirmation before the radio's settings
				// override the network's.
				if (m_radioNetwork._RadioTemplate.UseUAV6)
				{
					bool addToNetwork = true;

					bool sameNetworkSettings = true;
					string whichNotSame = string.Empty;
					// Check the Network Settings
					for (int i = 0; i < m_radioNetwork.CustomizedAttribute.Count; i++)
					{
						whichNotSame= (string) m_radioNetwork.CustomizedAttribute.GetKey(i);
						if ((string) m_radio.CustomizedAttribute[whichNotSame] != (string) m_radioNetwork.CustomizedAttribute.GetByIndex(i))
						{
							sameNetworkSettings = false;
							break;
						}
					}

					if (!sameNetworkSettings)
						addToNetwork = DialogResult.Yes == MessageBox.Show("Network Settings are different, are you sure you want to add the radio and override the network settings", "Different Network Settings", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

					if (addToNetwork)
					{
						BasePicoRadio radio = new BasePicoRadio();
						Utils.CopyRadioProperty(m_radio, radio);

						Utils.GetPicoVitalKeys(radio);

                        // The unit address is validated in its byte-string form. The MAC check is
                        // skipped for templates whose name starts with "Pico400".
                        if (!Utils.CheckValidUnitAddress(Utils.ByteArrayToString(radio.UnitAddress),radio))
							MessageBox.Show("Invalid or duplicated Unit Address.");
						else if (!radio.RadioNetwork._RadioTemplate.RadioTemplateName.StartsWith("Pico400") && !Utils.CheckValidMacAddress(radio))
							MessageBox.Show("Invalid or duplicated MAC Address.");
						else
						{
							// The position is the map viewer's centre plus a random offset of up
							// to ±0.05 in each axis; NextDouble 0.9 gives (0.9 - 0.5) / 10 = 0.04.
							Random r = new Random((int)DateTime.Now.Ticks);
							RadioNetworkMapViewer mapViewer = m_mainForm._GetRadioNetworkViewer(m_radioNetwork);
							radio.Latitude = mapViewer.Position.Lat;
							radio.Longitude = mapViewer.Position.Lng;
							radio.Latitude += (r.NextDouble() - 0.5) / 10;
							radio.Longitude += (r.NextDouble() - 0.5) / 10;

							m_mainForm._RadioNetworkPackExplorer._AddDiscoveredRadioNetworkObject(m_radioNetwork, radio);
							m_radioNetwork.AutoLink();
							m_mainForm.RefreshGui(m_radioNetwork);
						}
					}
				}
				else
				{
					// The radio class follows the stored operating mode: "Master" gives
					// MasterRadio, "Repeater" gives RepeaterRadio, and anything else, including a
					// missing value, gives RemoteRadio.
					string mode = m_radio.CustomizedAttribute[m_radio.OperatingModeKey] as string;
					BaseRadio radio = new RemoteRadio();
					if (mode == "Master")
						radio = new MasterRadio();
					else if (mode == "Repeater")
						radio = new RepeaterRadio();

					Utils.CopyRadioProperty(m_radio, radio);

					if (!Utils.CheckValidUnitAddress(radio.UnitAddress.ToString(),radio))
						MessageBox.Show("Invalid Unit Address of " + radio.UnitAddress.ToString());
					else
					{
						// Here the random offset is applied to m_radio's own position rather than
						// the map centre.
						Random r = new Random((int)DateTime.Now.Ticks);
						radio.Latitude = m_radio.Latitude + (r.NextDouble() - 0.5) / 10;
						radio.Longitude = m_radio.Longitude + (r.NextDouble() - 0.5) / 10;

						m_mainForm._RadioNetworkPackExplorer._AddDiscoveredRadioNetworkObject(m_radioNetwork, radio);
						m_radioNetwork.AutoLink();
						m_mainForm.RefreshGui(m_radioNetwork);
					}
				}
			}
			catch (Exception)
			{
				MessageBox.Show("Error adding radio to network", "Error");
			}
		}

		/// <summary>
		/// On first activation the form is disabled while it polls every 10 ms, pumping messages,
		/// until the main form has no background task and the COM port is free. It then claims the
		/// port. Every activation also resets the size to the minimum size.
		/// </summary>
		private void frmLocal_Activated(object sender, EventArgs e)
		{
			if (!m_comReady)
			{
				this.Enabled = false;
				toolStripStatus.Text = "Waiting for COM port connection...";
				
				while (m_mainForm.BackgroundTaskRunning() || m_mainForm.ComInUse)
				{
					Thread.Sleep(10);
					System.Windows.Forms.Application.DoEvents();
				}
				m_comReady = true;
				m_mainForm.ComInUse = true;
				toolStripStatus.Text = string.Empty;
				this.Enabled = true;
			}
			this.Size = new Size(520, 514);
		}

		/// <summary>
		/// Stops the polling loop after its current pass and releases the COM port claimed on
		/// activation.
		/// </summary>
		private void frmLocal_FormClosing(object sender, FormClosingEventArgs e)
		{
			m_polling = false;
			m_mainForm.ComInUse = false;
		}

		/// <summary>
		/// The button text acts as the polling state. Starting rebuilds the grid, locks the other
		/// controls and launches PollDiagnostics on a new thread; the poll button stays enabled so
		/// the same click can stop it.
		/// </summary>
		private void btnPoll_Click(object sender, EventArgs e)
		{
			if (btnPoll.Text == "Cancel Polling")
			{
				btnPoll.Text = "Poll Diagnostics";
				btnRead.Enabled = btnWrite.Enabled = btnFirmware.Enabled = btnAddToNetwork.Enabled = nudUnitAddress.Enabled = txtUnitAddress.Enabled = btnFactorySetting.Enabled = true;
				m_polling = false;
			}
			else
			{
				LoadPanel();
				btnPoll.Text = "Cancel Polling";
				btnRead.Enabled = btnWrite.Enabled = btnFirmware.Enabled = btnAddToNetwork.Enabled = nudUnitAddress.Enabled = txtUnitAddress.Enabled = btnFactorySetting.Enabled = false;
				m_polling = true;
				propertyGrid.ScrollToBottom();
				Thread worker = new Thread(PollDiagnostics);
				worker.Start();
			}
		}
		/// <summary>
		/// Worker loop that rereads diagnostic attributes into m_radio about once a second until
		/// m_polling is cleared, then updates the grid on the UI thread. Exceptions end only the
		/// current pass.
		/// </summary>
		void PollDiagnostics()
		{
			while (m_polling)
			{
				try
				{
					if (m_radioNetwork._RadioTemplate.UseUAV6)
					{
						RadioInterfaceV6 uav = new RadioInterfaceV6(m_radioNetwork);

						if (uav.OpenConnection())
						{
							if (m_mainForm.LoginCheck(uav))
							{
								List<string> toRead = new List<string>();
								foreach (object item in m_template.RadioAttributes)
								{
									RadioAttribute radioAttribute = (RadioAttribute)item;
									// The bulk path polls every attribute in categories RC02 and
									// RC03.
									if (radioAttribute.Category == "RC03" || radioAttribute.Category == "RC02")
										toRead.Add(radioAttribute.AttributeName);
								}

								// Control values are read through Invoke because this runs off the
								// UI thread.
								if (uav.ReadAttributes(Utils.ParseMac((string)Invoke(new Func<string>(() => txtUnitAddress.Text))), toRead, new UpdateStatusCallbackType(UpdateStatus)))
								{
									foreach (string attributeName in toRead)
										m_radio.CustomizedAttribute[attributeName] = uav.Attributes[attributeName] as string;
									UpdateStatus(string.Empty);
								}
							}
							uav.CloseConnection();
						}
					}
					else
					{
						RadioInterface ri = new RadioInterface(m_radioNetwork);
						ri.OpenConnection();
						List<string> toRead = new List<string>();
						foreach (object item in m_template.RadioAttributes)
						{
							RadioAttribute radioAttribute = (RadioAttribute)item;
							// The single-attribute path polls only RC02 attributes whose getDIAG
							// is "20".
							if (radioAttribute.getDIAG == "20" && radioAttribute.Category == "RC02")
								toRead.Add(radioAttribute.AttributeName);
						}
						if (ri.ReadAttributes((ushort)(decimal)Invoke(new Func<decimal>(() => nudUnitAddress.Value)), toRead))
						{
							foreach (string attributeName in toRead)
								m_radio.CustomizedAttribute[attributeName] = ri.RadioAttributes[attributeName] as string;
							UpdateStatus(string.Empty);
						}
						ri.CloseConnection();
					}

				Invoke((MethodInvoker)delegate
				{
				for (int j = 0; j < propertyGrid.ItemsCount; j++)
				{
					mbrPropertyGrid.PropertyItemGeneric item = propertyGrid.GetItemByIndex(j);
					RadioAttribute attr = item.TemplateAttribute;
					if (attr == null)
					{
						continue;
					}

					// Unlike btnRead_Click, this checks that the parent key exists, and a row
					// takes either its decoded struct value or its own value, not both.
					if ((attr.ParentAttribute != null) && m_radio.CustomizedAttribute.ContainsKey(attr.ParentAttribute) && (m_radio.CustomizedAttribute[attr.ParentAttribute] != null))
					{
						string val = Utils.DecodeStruct(m_radio.CustomizedAttribute[attr.ParentAttribute].ToString(), attr);
						if (val == null)
						{
							item.Enabled = false;
							item.Valid = false;
							continue;
						}
						item.Valid = true;
						item.ValueString = val;										
					}
					else if (m_radio.CustomizedAttribute.ContainsKey(attr.AttributeName))
					{
						if (m_radio.CustomizedAttribute[attr.AttributeName] == null)
						{
							item.Enabled = false;
							item.Valid = false;
						}
						else
							item.ValueString = m_radio.CustomizedAttribute[attr.AttributeName].ToString().Replace(Convert.ToChar(0x00).ToString(), "");
					}
				}
				propertyGrid.RefreshControl(true);
				});
				}
				catch { }
				// The pause comes after each pass, so clearing m_polling can still let one more
				// pass run before the loop exits.
				Thread.Sleep(1000);

			}
		}

		/// <summary>
		/// Opens the frequency map dialog modally for this network; the result is not used.
		/// </summary>
		private void btnExtra_Click(object sender, EventArgs e)
		{
			frmFreqMap fmap = new frmFreqMap(m_mainForm, m_radioNetwork);

			DialogResult dr = fmap.ShowDialog();

		}

		/// <summary>
		/// Only stops loops that test m_running; the bulk read, and the bulk write once its list is
		/// built, run to completion.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			m_running = false;
			btnCancel.Visible = false;
		}
		
		/// <summary>
		/// Text that is not a valid MAC disables the read, poll, firmware, add-to-network and
		/// factory buttons, while Write follows m_read. Valid text re-enables all six, Write
		/// included, unless it parses to the broadcast unit.
		/// </summary>
		private void txtUnitAddress_TextChanged(object sender, EventArgs e)
		{
			btnRead.Enabled = btnWrite.Enabled = btnPoll.Enabled = btnFirmware.Enabled = btnAddToNetwork.Enabled = btnFactorySetting.Enabled = Utils.IsValidMAC(txtUnitAddress.Text);
			btnWrite.Enabled = m_read;
			if (btnFirmware.Enabled)
				btnRead.Enabled = btnWrite.Enabled = btnPoll.Enabled = btnFirmware.Enabled = btnAddToNetwork.Enabled = btnFactorySetting.Enabled = !Utils.ByteArraysEqual(Utils.ParseMac(txtUnitAddress.Text), RadioInterfaceV6.DIAG_PROTOCOL_BROADCAST_UNIT);
		}

		private void btnFactorySetting_Click(object sender, EventArgs e)
		{
			// Both address forms are passed, since either transport may be in use.
			frmFactorySetting fctSetting = new frmFactorySetting(m_mainForm, m_radioNetwork, (ushort)nudUnitAddress.Value, txtUnitAddress.Text);
			if (DialogResult.OK == fctSetting.ShowDialog())
			{
				// Factory Setting types represent are asynchronous, need to read back for updates
				btnRead.PerformClick();
			}
		}

	}
}
