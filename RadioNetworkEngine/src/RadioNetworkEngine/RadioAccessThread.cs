/*
 * Runs configuration jobs against a radio over a RadioInterface connection and reports their
 * progress in a wait_message form. Each public job builds a fresh RadioInterface from the network
 * and opens it. It then reads or writes attributes, frequency tables, channel tables or repeater
 * lists, closes the connection once the open has succeeded, and leaves its outcome in
 * AccessReturn. Attribute and table writes follow a compare, write and read-back pattern, so
 * unchanged values are skipped, each change is confirmed, and a failed confirmation stops the job.
 * Jobs share the network, radio and OtherParam set beforehand. They touch the form only through
 * helpers that move onto the form's thread, so they can be called from another thread.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace DalleTro.RadioNetworkEngine
{
	/// <summary>
	/// An instance holds the target network and radio for a run. Callers set RadioNetwork, Radio
	/// and OtherParam, call one job, then read AccessReturn. Successive jobs on one instance write
	/// into the same form, and its description box is cleared only in the constructor, so their
	/// status lines accumulate.
	/// </summary>
	public class RadioAccessThread
	{
		private RadioNetwork m_radio_network = null;
		private BaseRadio m_radio = null;
		/// <summary>
		/// Outcome of the most recent job, exposed through AccessReturn. A job sets it false when a
		/// step fails and true once its steps have succeeded.
		/// </summary>
		private bool m_access_return = false;
		/// <summary>
		/// Progress form created in the constructor. Every UI helper goes through it, and the
		/// MesssageBoxForm setter can replace it only with another wait_message.
		/// </summary>
		private wait_message m_message_box;
		/// <summary>
		/// Extra input for a job. UpgradeRadio and RegisterRepeaters pass it through unchanged, and
		/// the repeater-writing jobs split it on commas. Those jobs read its Length, so it must be
		/// at least an empty string before they run.
		/// </summary>
		private string m_other_param = null;
        /// <summary>
        /// Signature shared by the four UI helpers, so that each can re-post itself to the form's
        /// thread through BeginInvoke.
        /// </summary>
        private delegate void StringParameterDelegate(string value);


		/// <summary>
		/// Convenience overload that shows the progress form straight away.
		/// </summary>
		public RadioAccessThread(RadioNetwork radionetwork, BaseRadio radio) :
			this(radionetwork, radio, true)
		{
		}

		public RadioAccessThread(RadioNetwork radionetwork, BaseRadio radio, bool showMessageBox)
		{
			m_radio_network = radionetwork;
			m_radio = radio;
			// The form is always created and its description cleared. It is shown only when
			// showMessageBox is true, but the helpers write to it either way.
			m_message_box = new wait_message();
            m_message_box.textBoxDescription.Text = "";
			if (showMessageBox) m_message_box.Show();
		}


		public RadioNetwork RadioNetwork
		{
			get 
			{
				return m_radio_network;
			}
			set 
			{
				m_radio_network = value;
			}
		}

		public BaseRadio Radio
		{
			get
			{
				return m_radio;
			}
			set
			{
				m_radio = value;
			}
		}

		public bool AccessReturn
		{
			get
			{
				return m_access_return;
			}
		}

		/// <summary>
		/// Exposed as a plain Form. The setter keeps the current form when given null or any Form
		/// that is not a wait_message, because the helpers use its textBoxDescription,
		/// progressIndicator and okButton.
		/// </summary>
		public Form MesssageBoxForm
		{
			get
			{
				return m_message_box;
			}
			set
			{
				if (value is wait_message)
				{
					m_message_box = value as wait_message;
				}
			}
		}

		/// <summary>
		/// Pulls the network-wide attributes from the master radio into the network's
		/// CustomizedAttribute. The master's unit address comes from the MasterRadio object in
		/// RadioNetworkObjects, and if there are several, the last one found wins. With no master,
		/// or an address of 0, nothing is read and AccessReturn stays false without a success line.
		/// </summary>
		public void ReadRadioNetwork()
		{
			m_access_return = false;
			RadioInterface interface_object = null;
			UpdateCaption("Read Global Settings from Radio #1...");
			UpdateStatus("Reading from the Master Radio Unit..." + Environment.NewLine);
			string parameter_key = "";
			string parameter_value = "";
			ushort ua_unit = 0;
			if (m_radio_network == null) return;
			StartIndicator(null);
			interface_object = new RadioInterface(m_radio_network);
			if (interface_object.OpenConnection() == false)
			{
				StopIndicator(null);
				return;
			}
			foreach (RadioNetworkObject vertex in m_radio_network.RadioNetworkObjects)
			{
				if (vertex is MasterRadio)
				{
					MasterRadio radio = vertex as MasterRadio;
					// Convert.ToUInt16 requires the stored unit address to be numeric text in the
					// range 0 to 65535; otherwise it throws.
					ua_unit = Convert.ToUInt16(radio.CustomizedAttribute[radio.UnitAddressKey]);
				}
			}
			if (ua_unit > 0)
			{
				for (int i = 0; i < m_radio_network.CustomizedAttribute.Count; i++)
				{
					// Keys are taken by index from the network's own list, so only attributes
					// already present are queried. A non-empty reply is assigned to an existing
					// key, which replaces its value rather than adding an entry, so the index walk
					// stays valid.
					parameter_key = (string)m_radio_network.CustomizedAttribute.GetKey(i);
					UpdateStatus("Reading key " + parameter_key + "..." + Environment.NewLine);
					// This overload, which takes a unit address, reads from that unit. A false
					// return ends the loop and marks the job failed, even though earlier keys are
					// already stored. An empty reply counts as success but leaves the stored value
					// as it was.
					if (interface_object.ReadAttribute(ref parameter_value, ua_unit, parameter_key))
					{
						m_access_return = true;
						if (parameter_value.Length > 0)
						{
							m_radio_network.CustomizedAttribute[parameter_key] = parameter_value;
						}
					}
					else
					{
						m_access_return = false;
						break;
					}
				}
			}
			interface_object.CloseConnection();
			if (m_access_return)
			{
				UpdateStatus("Succeeded." + Environment.NewLine);
			}
			StopIndicator(null);
		}

		/// <summary>
		/// Pushes the network-wide attributes to the unit whose address is stored in Radio, so
		/// Radio must be set. In diagnostic mode the whole list goes out in one call; otherwise
		/// each writable key is compared, written and verified. Unlike ProgramLocalRadio, a failed
		/// comparison read does not abort here; it only causes that key to be written.
		/// </summary>
		public void WriteRadioNetwork()
		{
			m_access_return = false;
			RadioInterface interface_object = null;
			UpdateCaption("Upload Global Settings to Radio...");
			string parameter_key = "";
			string parameter_value = "";
			string readback_value = "";
			bool failed = false;
			if (m_radio_network == null) return;
			StartIndicator(null);
			interface_object = new RadioInterface(m_radio_network);
			if (interface_object.OpenConnection() == false)
			{
				StopIndicator(null);
				return;
			}
			// The target address comes from Radio's stored unit-address attribute.
			// ReadRadioNetwork instead locates the MasterRadio among the network objects.
			ushort ua_unit = Convert.ToUInt16(m_radio.CustomizedAttribute[m_radio.UnitAddressKey]);
			// Diagnostic mode sends the entire attribute list through a single
			// WriteAttributeListInDiagMode call and then waits 50 ms. With an address of 0 the
			// call is skipped and failed keeps its initial false.
			if (interface_object.IsDiagMode)
			{
				if ((ua_unit > 0) && (failed == false))
				{
					UpdateStatus("Programming Global Settings on radio # " + ua_unit.ToString() + "..." + Environment.NewLine);
					failed = !interface_object.WriteAttributeListInDiagMode(ua_unit, m_radio_network.CustomizedAttribute);
					Thread.Sleep(50);
				}
			}
			else
			{
				// Each key is looked up by name in the template's RadioAttributes. Only a match
				// marked ReadOnly is skipped, so a key absent from the template is treated as
				// writable.
				for (int i = 0; i < m_radio_network.CustomizedAttribute.Count; i++)
				{
					bool read_only = false;
					parameter_key = (string)m_radio_network.CustomizedAttribute.GetKey(i);
					parameter_value = (string)m_radio_network.CustomizedAttribute.GetByIndex(i);
					foreach (RadioAttribute att in m_radio_network._RadioTemplate.RadioAttributes)
					{
						if (att.AttributeName == parameter_key)
						{
							if (att.ReadOnly == true) read_only = true;
							break;
						}
					}
					if (read_only == false)
					{
						bool identical = false;
						UpdateStatus("Comparing key " + parameter_key + "...");
						// This overload takes no unit address. Trim strips NUL characters from
						// both ends before comparing, so a read-back of "ABC" followed by two NULs
						// equals "ABC". An empty read-back never counts as identical, and a failed
						// read only means the key gets written.
						if (interface_object.ReadAttribute(ref readback_value, parameter_key))
						{
							if ((readback_value.Length > 0) && (readback_value.Trim(new char[] { '\0' }) == parameter_value.Trim(new char[] { '\0' })))
								identical = true;
						}
						if (identical == false)
						{
							UpdateStatus(Environment.NewLine + "Writing key " + parameter_key + "...");
							interface_object.WriteAttribute(parameter_key, parameter_value);
							// Verification after the write: reverify_count-- > 0 starting at 5
							// runs the body five times, with checks at 5, 4, 3, 2 and 1. Each pass
							// sleeps 20 ms before reading, so the value has about 100 ms to
							// appear. failed is set first and is cleared only by a matching
							// read-back.
							int reverify_count = 5;
							failed = true;
							while (reverify_count-- > 0)
							{
								Thread.Sleep(20);
								if (interface_object.ReadAttribute(ref readback_value, parameter_key))
								{
									if ((readback_value.Length > 0) && (readback_value.Trim(new char[] { '\0' }) == parameter_value.Trim(new char[] { '\0' })))
									{
										failed = false;
										break;
									}
								}
							}
							// A key that never verifies ends the loop. Keys after it are not
							// touched, and the summary below reports failure for the whole job.
							if (failed)
							{
								UpdateStatus("FAILED!" + Environment.NewLine);
								break;
							}
							else
								UpdateStatus("Verified." + Environment.NewLine);
						}
						else
						{
							UpdateStatus("Identical." + Environment.NewLine);
						}
					}
				}
			}
			interface_object.CloseConnection();
			if (failed)
			{
				UpdateStatus("Failed on updating network parameters for radio #" + ua_unit.ToString() + "..." + Environment.NewLine);
				m_access_return = false;
			}
			else
			{
				UpdateStatus("Succeeded." + Environment.NewLine);
				m_access_return = true;
			}
			StopIndicator(null);
		}

		/// <summary>
		/// Same compare, write and verify flow as WriteRadioNetwork, but aimed at whichever unit is
		/// attached locally. Its address comes from QueryCurrentUA and is used for the captions and
		/// as the guard on the diagnostic write.
		/// </summary>
		public void WriteRadioNetworkLocal()
		{
			m_access_return = false;
			RadioInterface interface_object = null;
			string parameter_key = "";
			string parameter_value = "";
			string readback_value = "";
			bool failed = false;
			if (m_radio_network == null) return;
			StartIndicator(null);
			interface_object = new RadioInterface(m_radio_network);
			if (interface_object.OpenConnection() == false)
			{
				StopIndicator(null);
				return;
			}
			UpdateCaption("Upload Global Settings to Local Radio...");
			UpdateStatus("Query Local Radio UA..." + Environment.NewLine);
			ushort ua_unit = interface_object.QueryCurrentUA();
			UpdateCaption("Upload Global Settings to Radio #" + ua_unit.ToString() + "...");
			if (interface_object.IsDiagMode)
			{
				if ((ua_unit > 0) && (failed == false))
				{
					UpdateStatus("Programming Global Settings on radio # " + ua_unit.ToString() + "..." + Environment.NewLine);
					// Passes 0 as the unit address, as the other local jobs do. The queried
					// ua_unit only decides whether the call happens and labels the status text.
					failed = !interface_object.WriteAttributeListInDiagMode(0, m_radio_network.CustomizedAttribute);
					Thread.Sleep(50);
				}
			}
			else
			{
				// The non-diagnostic path repeats WriteRadioNetwork's per-key loop, using the
				// overloads that take no address.
				for (int i = 0; i < m_radio_network.CustomizedAttribute.Count; i++)
				{
					bool read_only = false;
					parameter_key = (string)m_radio_network.CustomizedAttribute.GetKey(i);
					parameter_value = (string)m_radio_network.CustomizedAttribute.GetByIndex(i);
					foreach (RadioAttribute att in m_radio_network._RadioTemplate.RadioAttributes)
					{
						if (att.AttributeName == parameter_key)
						{
							if (att.ReadOnly == true) read_only = true;
							break;
						}
					}
					if (read_only == false)
					{
						bool identical = false;
						UpdateStatus("Comparing key " + parameter_key + "...");
						if (interface_object.ReadAttribute(ref readback_value, parameter_key))
						{
							if ((readback_value.Length > 0) && (readback_value.Trim(new char[] { '\0' }) == parameter_value.Trim(new char[] { '\0' })))
								identical = true;
						}
						if (identical == false)
						{
							UpdateStatus(Environment.NewLine + "Writing key " + parameter_key + "...");
							interface_object.WriteAttribute(parameter_key, parameter_value);
							int reverify_count = 5;
							failed = true;
							while (reverify_count-- > 0)
							{
								Thread.Sleep(20);
								if (interface_object.ReadAttribute(ref readback_value, parameter_key))
								{
									if ((readback_value.Length > 0) && (readback_value.Trim(new char[] { '\0' }) == parameter_value.Trim(new char[] { '\0' })))
									{
										failed = false;
										break;
									}
								}
							}
							if (failed)
							{
								UpdateStatus("FAILED." + Environment.NewLine);
								break;
							}
							else
								UpdateStatus("Verified." + Environment.NewLine);
						}
						else
						{
							UpdateStatus("Identical." + Environment.NewLine);
						}
					}
				}
			}
			interface_object.CloseConnection();
			if (failed)
			{
				UpdateStatus("Failed to upload global settings to radio #" + ua_unit.ToString() + "..." + Environment.NewLine);
				m_access_return = false;
			}
			else
			{
				UpdateStatus("Succeeded." + Environment.NewLine);
				m_access_return = true;
			}
			StopIndicator(null);
		}

		/// <summary>
		/// Reads the attached unit's settings into Radio while leaving Radio untouched on failure.
		/// A new radio of the same subtype is filled by Utils.PopulateCustomizedAttribute and
		/// receives the replies. Only after the last read succeeds is it copied onto Radio with
		/// Utils.CopyRadioProperty.
		/// </summary>
		public void ReadLocalRadio()
		{
			m_access_return = false;
			string parameter_key = "";
			string parameter_value = "";
			if (m_radio == null) return;
			StartIndicator(null);
			BaseRadio temp_radio = null;
			// The subtype tests run in the order MasterRadio, RepeaterRadio, RemoteRadio, and the
			// first match decides temp_radio's type.
			if (m_radio is MasterRadio)
				temp_radio = new MasterRadio();
			else if (m_radio is RepeaterRadio)
				temp_radio = new RepeaterRadio();
			else if (m_radio is RemoteRadio)
				temp_radio = new RemoteRadio();
			temp_radio.RadioNetwork = m_radio.RadioNetwork;
			Utils.PopulateCustomizedAttribute(temp_radio);
			RadioInterface interface_object = new RadioInterface(m_radio.RadioNetwork);
			if (interface_object.OpenConnection() == false)
			{
				StopIndicator(null);
				return;
			}
			ushort ua_unit = interface_object.QueryCurrentUA();
			UpdateCaption("Read Radio Settings from Radio #" + ua_unit.ToString() + "...");
			UpdateStatus("Reading from the Local Unit..." + Environment.NewLine);
			// Keys come from Radio's own attribute list. The roaming-address key is never
			// overwritten from the unit, so temp_radio keeps the value PopulateCustomizedAttribute
			// gave it, and that value is what gets copied back.
			for (int i = 0; i < m_radio.CustomizedAttribute.Count; i++)
			{
				parameter_key = (string)m_radio.CustomizedAttribute.GetKey(i);
				UpdateStatus("Reading key " + parameter_key + "..." + Environment.NewLine);
				if (interface_object.ReadAttribute(ref parameter_value, parameter_key))
				{
					m_access_return = true;
					if (parameter_value.Length > 0)
					{
						if (parameter_key != m_radio.RoamingAddressKey)
							temp_radio.CustomizedAttribute[parameter_key] = parameter_value;
					}
				}
				else
				{
					m_access_return = false;
					break;
				}
			}
			interface_object.CloseConnection();
			// Radio is updated only when the last read succeeded. With no keys at all,
			// AccessReturn stays false and nothing is copied.
			if (m_access_return)
			{
				Utils.CopyRadioProperty(temp_radio, m_radio);
				UpdateStatus("Succeeded." + Environment.NewLine);
			}
			StopIndicator(null);
		}

		/// <summary>
		/// Remote counterpart of ReadLocalRadio. The unit address comes from Radio's stored
		/// attribute instead of QueryCurrentUA, and each read is addressed to that unit after
		/// ResetAccessDelay is called.
		/// </summary>
		public void ReadRemoteRadio()
		{
			m_access_return = false;
			string parameter_key = "";
			string parameter_value = "";
			if (m_radio == null) return;
			StartIndicator(null);
			BaseRadio temp_radio = null;
			if (m_radio is MasterRadio)
				temp_radio = new MasterRadio();
			else if (m_radio is RepeaterRadio)
				temp_radio = new RepeaterRadio();
			else if (m_radio is RemoteRadio)
				temp_radio = new RemoteRadio();
			temp_radio.RadioNetwork = m_radio.RadioNetwork;
			Utils.PopulateCustomizedAttribute(temp_radio);
			RadioInterface interface_object = new RadioInterface(m_radio.RadioNetwork);
			if (interface_object.OpenConnection() == false)
			{
				StopIndicator(null);
				return;
			}
			ushort ua_unit = Convert.ToUInt16(m_radio.CustomizedAttribute[m_radio.UnitAddressKey]);
			UpdateCaption("Read Radio Settings from Radio #" + ua_unit.ToString() + "...");
			UpdateStatus("Reading from the Remote Unit..." + Environment.NewLine);
			for (int i = 0; i < m_radio.CustomizedAttribute.Count; i++)
			{
				parameter_key = (string)m_radio.CustomizedAttribute.GetKey(i);
				UpdateStatus("Reading key " + parameter_key + "..." + Environment.NewLine);
				interface_object.ResetAccessDelay();
				if (interface_object.ReadAttribute(ref parameter_value, ua_unit, parameter_key))
				{
					m_access_return = true;
					if (parameter_value.Length > 0)
					{
						if (parameter_key != m_radio.RoamingAddressKey)
							temp_radio.CustomizedAttribute[parameter_key] = parameter_value;
					}
					else
					{
						// An empty reply ends the loop but leaves AccessReturn true. The keys read
						// before it are therefore still copied onto Radio, and the keys after it
						// are not read.
						break;
					}
				}
				else
				{
					m_access_return = false;
					break;
				}
			}
			interface_object.CloseConnection();
			if (m_access_return)
			{
				Utils.CopyRadioProperty(temp_radio, m_radio);
				UpdateStatus("Succeeded." + Environment.NewLine);
			}
			StopIndicator(null);
		}

		/// <summary>
		/// Runs a firmware upgrade on the unit named by Radio's stored unit address. OtherParam and
		/// the UpdateStatus callback go to UpgradeRadioInDiagProtocol, so the interface can append
		/// its own progress lines to the form. AccessReturn becomes true only when that call
		/// returns true, and a failed open ends with no status line.
		/// </summary>
		public void UpgradeRadio()
		{
			bool upgrade_ready = false;
			m_access_return = false;
			// Method-group conversion to UpdateStatusCallbackType. Because UpdateStatus marshals
			// itself, the interface may call it from the job's thread.
			UpdateStatusCallbackType callback_object = UpdateStatus;
			if (m_radio == null) return;
			StartIndicator(null);
			RadioInterface interface_object = new RadioInterface(m_radio.RadioNetwork);
			if (interface_object.OpenConnection())
			{
				string ua_string = (string)m_radio.CustomizedAttribute[m_radio.UnitAddressKey];
				UpdateCaption("Upgrade Radio...");
				UpdateStatus("Upgrading the firmware on the Radio #" + ua_string + Environment.NewLine);
				upgrade_ready = interface_object.UpgradeRadioInDiagProtocol
					(Convert.ToUInt16(ua_string), m_other_param, callback_object);
				interface_object.CloseConnection();
				if (upgrade_ready)
				{
					UpdateStatus("Succeeded." + Environment.NewLine);
					m_access_return = true;
				}
			}
			StopIndicator(null);
		}

		/// <summary>
		/// Writes Radio's own attributes to the attached unit. Unlike the network-wide writers, it
		/// writes the roaming-address key even when the template marks it read-only, and a failed
		/// comparison read aborts the job instead of forcing a write.
		/// </summary>
		public void ProgramLocalRadio()
		{
			m_access_return = false;
			if (m_radio == null) return;
			StartIndicator(null);
			string parameter_key = "";
			string parameter_value = "";
			string readback_value = "";
			bool failed = false;
			RadioInterface interface_object = new RadioInterface(m_radio.RadioNetwork);
			if (interface_object.OpenConnection() == false)
			{
				StopIndicator(null);
				return;
			}
			ushort ua_unit = interface_object.QueryCurrentUA();
			UpdateCaption("Upload Radio Settings to Radio #" + ua_unit.ToString() + "...");
			UpdateStatus("Programming the Local Unit..." + Environment.NewLine);
			for (int i = 0; i < m_radio.CustomizedAttribute.Count; i++)
			{
				bool read_only = false;
				parameter_key = (string)m_radio.CustomizedAttribute.GetKey(i);
				parameter_value = (string)m_radio.CustomizedAttribute.GetByIndex(i);
				foreach (RadioAttribute att in m_radio.RadioNetwork._RadioTemplate.RadioAttributes)
				{
					if (att.AttributeName == parameter_key)
					{
						if (att.ReadOnly == true) read_only = true;
						break;
					}
				}
				// Keys marked read-only are skipped, except the roaming-address key, which is
				// always compared and, if different, written.
				if ((read_only == false) || (parameter_key == m_radio.RoamingAddressKey))
				{
					bool identical = false;
					UpdateStatus("Comparing key " + parameter_key + "...");
					if (interface_object.ReadAttribute(ref readback_value, parameter_key))
					{
						if ((readback_value.Length > 0) && (readback_value.Trim(new char[] { '\0' }) == parameter_value.Trim(new char[] { '\0' })))
							identical = true;
					}
					else
						failed = true;
					// At this point failed can only come from the comparison read. It is checked
					// before writing, so an unreadable key stops the job with a FAILED line.
					if (!failed)
					{
						if (!identical)
						{
							UpdateStatus(Environment.NewLine + "Writing key " + parameter_key + "...");
							interface_object.WriteAttribute(parameter_key, parameter_value);
							int reverify_count = 5;
							failed = true;
							while (reverify_count-- > 0)
							{
								Thread.Sleep(20);
								if (interface_object.ReadAttribute(ref readback_value, parameter_key))
								{
									if ((readback_value.Length > 0) && (readback_value.Trim(new char[] { '\0' }) == parameter_value.Trim(new char[] { '\0' })))
									{
										failed = false;
										break;
									}
								}
							}
							if (failed)
							{
								UpdateStatus("FAILED." + Environment.NewLine);
								break;
							}
							else
								UpdateStatus("Verified." + Environment.NewLine);
						}
						else
						{
							UpdateStatus("Identical." + Environment.NewLine);
						}
					}
					else
					{
						UpdateStatus("FAILED." + Environment.NewLine);
						break;
					}
				}
			}
			interface_object.CloseConnection();
			if (!failed)
			{
				UpdateStatus("Program Local Radio Succeeded!" + Environment.NewLine);
				m_access_return = true;
			}
			else
			{
				UpdateStatus("Program Local Radio FAILED!" + Environment.NewLine);
				m_access_return = false;
			}
			StopIndicator(null);
		}

		/// <summary>
		/// Writes Radio's attributes to the remote unit named by its stored unit address, using the
		/// addressed overloads for read, write and verify. The unit-address key itself is never
		/// written by this job. Verification allows ten attempts instead of five.
		/// </summary>
		public void ProgramRemoteRadio()
		{
			m_access_return = false;
			if (m_radio == null) return;
			StartIndicator(null);
			string parameter_key = "";
			string parameter_value = "";
			string readback_value = "";
			bool failed = false;
			RadioInterface interface_object = new RadioInterface(m_radio.RadioNetwork);
			if (interface_object.OpenConnection() == false)
			{
				StopIndicator(null);
				return;
			}
			ushort ua_unit = Convert.ToUInt16((string)m_radio.CustomizedAttribute[m_radio.UnitAddressKey]);
			// An address of 0 skips the loop entirely, and failed keeps its initial false.
			if (ua_unit > 0)
			{
				UpdateCaption("Upload Radio Settings to Radio #" + ua_unit.ToString() + "...");
				UpdateStatus("Programming the Remote Unit..." + Environment.NewLine);
				for (int i = 0; i < m_radio.CustomizedAttribute.Count; i++)
				{
					bool read_only = false;
					bool ua_attribute = false;
					parameter_key = (string)m_radio.CustomizedAttribute.GetKey(i);
					parameter_value = (string)m_radio.CustomizedAttribute.GetByIndex(i);
					if (parameter_key == m_radio.UnitAddressKey) ua_attribute = true;
					foreach (RadioAttribute att in m_radio.RadioNetwork._RadioTemplate.RadioAttributes)
					{
						if (att.AttributeName == parameter_key)
						{
							if (att.ReadOnly == true) read_only = true;
							break;
						}
					}
					if (((read_only == false) || (parameter_key == m_radio.RoamingAddressKey)) && (ua_attribute == false))
					{
						bool identical = false;
						UpdateStatus("Comparing key " + parameter_key + "...");
						if (interface_object.ReadAttribute(ref readback_value, ua_unit, parameter_key))
						{
							if ((readback_value.Length > 0) && (readback_value.Trim(new char[] { '\0' }) == parameter_value.Trim(new char[] { '\0' })))
								identical = true;
						}
						else
							failed = true;
						if (!failed)
						{
							if (!identical)
							{
								UpdateStatus(Environment.NewLine + "Writing key " + parameter_key + "...");
								interface_object.WriteAttribute(ua_unit, parameter_key, parameter_value);
								// Ten passes at 20 ms each give the remote unit about 200 ms to
								// report the new value.
								int reverify_count = 10;
								failed = true;
								while (reverify_count-- > 0)
								{
									Thread.Sleep(20);
									if (interface_object.ReadAttribute(ref readback_value, ua_unit, parameter_key))
									{
										if ((readback_value.Length > 0) && (readback_value.Trim(new char[] { '\0' }) == parameter_value.Trim(new char[] { '\0' })))
										{
											failed = false;
											break;
										}
									}
								}
								if (failed == true)
								{
									UpdateStatus("FAILED." + Environment.NewLine);
									break;
								}
								else
									UpdateStatus("Verified." + Environment.NewLine);
							}
							else
							{
								UpdateStatus("Identical." + Environment.NewLine);
							}
						}
						else
						{
							UpdateStatus("FAILED." + Environment.NewLine);
							break;
						}
					}
				}
			}
			interface_object.CloseConnection();
			// There is no overall FAILED line here. A failure shows only as the per-key line, with
			// AccessReturn left false.
			if (!failed)
			{
				UpdateStatus("Program Remote Radio Succeeded!" + Environment.NewLine);
				m_access_return = true;
			}
			StopIndicator(null);
		}

		/// <summary>
		/// Succeeds only when the link opens in diagnostic mode and the attached unit reports
		/// address 1. Any other address, or a non-diagnostic link, leaves AccessReturn false with
		/// no message. A failed open is the only case that prints FAILED.
		/// </summary>
		public void CheckMasterConnectivity()
		{
			m_access_return = false;
			ushort ua_unit = 0;
			if (m_radio == null) return;
			StartIndicator(null);
			UpdateCaption("Checking Master Radio Connectivity...");
			UpdateStatus("Reading from the Local Unit..." + Environment.NewLine);
			RadioInterface interface_object = new RadioInterface(m_radio.RadioNetwork);
			if (interface_object.OpenConnection() == false)
			{
				UpdateStatus("FAILED." + Environment.NewLine);
				StopIndicator(null);
			}
			else
			{
				if (interface_object.IsDiagMode)
				{
					ua_unit = interface_object.QueryCurrentUA();
					if (ua_unit == 1)
					{
						m_access_return = true;
					}
				}
				interface_object.CloseConnection();
				if (m_access_return)
				{
					UpdateStatus("Succeeded." + Environment.NewLine);
				}
				StopIndicator(null);
			}
		}

		/// <summary>
		/// Sends OtherParam unchanged as the repeater list for the unit named by Radio's stored
		/// address. Only if that succeeds does it ask the unit to save its frequency table. Unlike
		/// WriteFreqTables, the list is not padded here.
		/// </summary>
		public void RegisterRepeaters()
		{
			if (m_radio_network == null)
				return;
			if (m_radio == null) return;
			ushort current_ua = Convert.ToUInt16(m_radio.CustomizedAttribute[m_radio.UnitAddressKey]);
			UpdateCaption(String.Format("Register Repeaters for Radio #{0}", current_ua));
			StartIndicator(null);
			RadioInterface interface_object = new RadioInterface(m_radio_network);
			if (!interface_object.OpenConnection())
			{
				StopIndicator(null);
				return;
			}
			UpdateStatus("Writing Repeaters...");
			if (interface_object.SetRepeaters(current_ua, m_other_param))
			{
				m_access_return = true;
				UpdateStatus("Succeed." + Environment.NewLine);
			}
			else
			{
				m_access_return = false;
				UpdateStatus("FAILED." + Environment.NewLine);
			}
			if (m_access_return)
			{
				UpdateStatus("Save Frequency Table for Radio #" + current_ua.ToString() + "...");
				m_access_return = interface_object.SaveFreqTable(current_ua);
				if(m_access_return) 
					UpdateStatus("Succeed." + Environment.NewLine);
				else
					UpdateStatus("FAILED." + Environment.NewLine);
			}
			interface_object.CloseConnection();
			StopIndicator(null);
		}

		/// <summary>
		/// Reads every frequency table from the attached unit into the network's FrequencyTables,
		/// after a firmware version check. Each table is stored as it arrives, so a failure partway
		/// through leaves earlier slots replaced and later ones untouched.
		/// </summary>
		public void ReadFreqTables()
		{
			m_access_return = false;
			if (m_radio_network == null)
				return;
			StartIndicator(null);
			RadioInterface interface_object = new RadioInterface(m_radio_network);
			if (!interface_object.OpenConnection())
			{
				StopIndicator(null);
				return;
			}
			ushort current_ua = interface_object.QueryCurrentUA();
			UpdateCaption("Read Frequency Tables from Radio #" + current_ua.ToString() + "...");
			string version = "";
			UpdateStatus("Verify Radio Firmware Version...");
			if (interface_object.RequestFwVersion(ref version, current_ua))
			{
				// The version's first character is dropped and the rest is parsed and scaled. For
				// example, a reply of "v1.23" gives 1.23 × 100000 = 123000, which must be strictly
				// greater than VERSION_CONTROL_LOWER_LIMIT_FREQ_RESTRICT. The remaining text must
				// parse as a number, otherwise Double.Parse throws.
				int value = (int)(Double.Parse(version.Substring(1, version.Length - 1)) * 100000.0);
				if (value > Utils.VERSION_CONTROL_LOWER_LIMIT_FREQ_RESTRICT)
				{
					m_access_return = true;
					UpdateStatus("Valid." + Environment.NewLine);
				}
				else
				{
					m_access_return = false;
					UpdateStatus("Not supported." + Environment.NewLine);
				}
			}
			else
			{				
				m_access_return = false;
				UpdateStatus("FAILED." + Environment.NewLine);
			}
			if (m_access_return)
			{
				UpdateStatus("Reading from the Local Unit..." + Environment.NewLine);
				for (int i = 0; (i < RadioNetwork.MAX_FREQ_TABLES); i++)
				{
					UpdateStatus("Reading Frequency Table " + i.ToString() + "..." + Environment.NewLine);
					FrequencyTable table = new FrequencyTable();
					// The loop index is cast to byte, so table indexes above 255 would wrap. A
					// failed read stops the loop, leaving the slots filled so far in place.
					if (interface_object.RequestFreqTable(ref table, current_ua, (byte)i))
					{
						m_access_return = true;
						m_radio_network.FrequencyTables[i] = table;
					}
					else
					{
						m_access_return = false;
						break;
					}
				}
			}
			interface_object.CloseConnection();
			if (m_access_return)
			{
				UpdateStatus("Succeeded!" + Environment.NewLine);
			}
			StopIndicator(null);
		}

		/// <summary>
		/// Uploads the network's frequency tables, then the repeater list, then a save command to
		/// the unit named by Radio, each step running only if the one before succeeded. The same
		/// version gate as ReadFreqTables guards the whole sequence, here scaled by
		/// Utils.VERSION_CONVERSION_COEFFICIENT.
		/// </summary>
		public void WriteFreqTables()
		{
			if (m_radio_network == null)
				return;
			if (m_radio == null) return;
			ushort ua = Convert.ToUInt16(m_radio.CustomizedAttribute[m_radio.UnitAddressKey]);
			StartIndicator(null);
			RadioInterface interface_object = new RadioInterface(m_radio_network);
			if (!interface_object.OpenConnection())
			{
				StopIndicator(null);
				return;
			}
			UpdateCaption("Upload Frequency Tables to Radio #" + ua.ToString() + "...");
			m_access_return = true;
			if (m_access_return)
			{
				string version = "";
				UpdateStatus("Verify Radio Firmware Version...");
				if (interface_object.RequestFwVersion(ref version, ua))
				{
					int value = (int)(Double.Parse(version.Substring(1, version.Length - 1)) * Utils.VERSION_CONVERSION_COEFFICIENT);
					if (value > Utils.VERSION_CONTROL_LOWER_LIMIT_FREQ_RESTRICT)
					{
						m_access_return = true;
						UpdateStatus("Valid." + Environment.NewLine);
					}
					else
					{
						m_access_return = false;
						UpdateStatus("Not supported." + Environment.NewLine);
					}
				}
				else
				{				
					m_access_return = false;
					UpdateStatus("FAILED." + Environment.NewLine);
				}
			}
			if (m_access_return)
			{
				for (int i = 0; (i < RadioNetwork.MAX_FREQ_TABLES); i++)
				{
					UpdateStatus("Writing Frequency Table " + i.ToString() + "...");
					// Each written table is read back and compared with the network's copy using
					// Equals. A failed write, a failed read or a mismatch stops the loop with
					// AccessReturn false.
					if (interface_object.SetFreqTable(ua, (byte)i))
					{
						m_access_return = true;
						UpdateStatus("Succeed." + Environment.NewLine);
					}
					else
					{
						m_access_return = false;
						UpdateStatus("FAILED." + Environment.NewLine);
						break;
					}
					UpdateStatus("Verify Frequency Table " + i.ToString() + "...");
					FrequencyTable table = new FrequencyTable();
					if (interface_object.RequestFreqTable(ref table, ua, (byte)i))
					{
						if (m_radio_network.FrequencyTables[i].Equals(table))
						{
							m_access_return = true;
							UpdateStatus("Identical." + Environment.NewLine);
						}
						else
						{
							m_access_return = false;
							UpdateStatus("FAILED." + Environment.NewLine);
							break;
						}
					}
					else
					{
						m_access_return = false;
						UpdateStatus("FAILED." + Environment.NewLine);
						break;
					}
				}
			}
			if (m_access_return)
			{
				string repeaters_value = "";
				int count = 0;
				// Builds a comma-separated list of MAX_REPEATERS entries: the OtherParam tokens
				// first, then 65535 for each remaining slot, then the trailing comma is cut off.
				// With OtherParam "3,7" and a limit of 4, the loops yield "3,7,65535,65535," and
				// the Substring gives "3,7,65535,65535". Tokens beyond the limit are kept as they
				// are.
				if (m_other_param.Length > 0)
				{
					string[] token = m_other_param.Split(new char[] { ',' });
					for (int j = 0; j < token.Length; j++)
						repeaters_value = repeaters_value + token[j] + ",";
					count = token.Length;
				}
				for (int j = count; j < RadioNetwork.MAX_REPEATERS; j++)
					repeaters_value += "65535,";
				repeaters_value = repeaters_value.Substring(0, repeaters_value.Length - 1);
				UpdateStatus("Writing Repeaters...");
				m_access_return = interface_object.SetRepeaters(ua, repeaters_value);
				if (m_access_return)
					UpdateStatus("Succeed." + Environment.NewLine);
				else
					UpdateStatus("FAILED." + Environment.NewLine);
			}
			if (m_access_return)
			{
				UpdateStatus("Save Frequency Table for Radio #" + ua.ToString() + "...");
				m_access_return = interface_object.SaveFreqTable(ua);
				// Waits three seconds after the save before closing the connection. AccessReturn
				// holds the save result, and no status line is written for it.
				Thread.Sleep(3000);
			}
			interface_object.CloseConnection();
			StopIndicator(null);
		}

		/// <summary>
		/// Local counterpart of WriteFreqTables. QueryCurrentUA supplies the address for the
		/// version check and the captions, while table writes, read-backs, the repeater list and
		/// the save all pass 0. Unlike WriteFreqTables, it also reports the save result.
		/// </summary>
		public void WriteFreqTablesLocal()
		{
			if (m_radio_network == null)
				return;
			StartIndicator(null);
			RadioInterface interface_object = new RadioInterface(m_radio_network);
			if (!interface_object.OpenConnection())
			{
				StopIndicator(null);
				return;
			}
			UpdateCaption("Upload Frequency Tables to Local Radio...");
			UpdateStatus("Query Local Radio UA..." + Environment.NewLine);
			ushort ua = interface_object.QueryCurrentUA();
			UpdateCaption("Upload Frequency Tables to Radio #" + ua.ToString() + "...");
			m_access_return = true;
			if (m_access_return)
			{
				string version = "";
				UpdateStatus("Verify Radio Firmware Version...");
				if (interface_object.RequestFwVersion(ref version, ua))
				{
					int value = (int)(Double.Parse(version.Substring(1, version.Length - 1)) * Utils.VERSION_CONVERSION_COEFFICIENT);
					if (value > Utils.VERSION_CONTROL_LOWER_LIMIT_FREQ_RESTRICT)
					{
						m_access_return = true;
						UpdateStatus("Valid." + Environment.NewLine);
					}
					else
					{
						m_access_return = false;
						UpdateStatus("Not supported." + Environment.NewLine);
					}
				}
				else
				{				
					m_access_return = false;
					UpdateStatus("FAILED." + Environment.NewLine);
				}
			}
			if (m_access_return)
			{
				for (int i = 0; (i < RadioNetwork.MAX_FREQ_TABLES); i++)
				{
					UpdateStatus("Writing Frequency Table " + i.ToString() + "...");
					if (interface_object.SetFreqTable(0, (byte)i))
					{
						m_access_return = true;
						UpdateStatus("Succeed." + Environment.NewLine);
					}
					else
					{
						m_access_return = false;
						UpdateStatus("FAILED." + Environment.NewLine);
						break;
					}
					UpdateStatus("Verify Frequency Table " + i.ToString() + "...");
					FrequencyTable table = new FrequencyTable();
					if (interface_object.RequestFreqTable(ref table, 0, (byte)i))
					{
						if (m_radio_network.FrequencyTables[i].Equals(table))
						{
							m_access_return = true;
							UpdateStatus("Identical." + Environment.NewLine);
						}
						else
						{
							m_access_return = false;
							UpdateStatus("FAILED." + Environment.NewLine);
							break;
						}
					}
					else
					{
						m_access_return = false;
						UpdateStatus("FAILED." + Environment.NewLine);
						break;
					}
				}
			}
			if (m_access_return)
			{
				string repeaters_value = "";
				int count = 0;
				if (m_other_param.Length > 0)
				{
					string[] token = m_other_param.Split(new char[] { ',' });
					for (int j = 0; j < token.Length; j++)
						repeaters_value = repeaters_value + token[j] + ",";
					count = token.Length;
				}
				for (int j = count; j < RadioNetwork.MAX_REPEATERS; j++)
					repeaters_value += "65535,";
				repeaters_value = repeaters_value.Substring(0, repeaters_value.Length - 1);
				UpdateStatus("Writing Repeaters...");
				m_access_return = interface_object.SetRepeaters(0, repeaters_value);
				if (m_access_return)
					UpdateStatus("Succeed." + Environment.NewLine);
				else
					UpdateStatus("FAILED." + Environment.NewLine);
			}
			if (m_access_return)
			{
				UpdateStatus("Save Frequency Table for Radio #" + ua.ToString() + "...");
				m_access_return = interface_object.SaveFreqTable(0);
				Thread.Sleep(3000);
				if (m_access_return)
					UpdateStatus("Succeed." + Environment.NewLine);
				else
					UpdateStatus("FAILED." + Environment.NewLine);
			}
			interface_object.CloseConnection();
			StopIndicator(null);
		}

		/// <summary>
		/// Reads every channel table from the attached unit into the network's ChannelTables, with
		/// no firmware check. As with frequency tables, a failure leaves the earlier slots already
		/// replaced.
		/// </summary>
		public void ReadChannelTables()
		{
			m_access_return = false;
			if (m_radio_network == null)
				return;
			StartIndicator(null);
			RadioInterface interface_object = new RadioInterface(m_radio_network);
			if (!interface_object.OpenConnection())
			{
				StopIndicator(null);
				return;
			}
			ushort current_ua = interface_object.QueryCurrentUA();
			UpdateCaption("Read Channel Frequency Tables from Radio #" + current_ua.ToString() + "...");
			m_access_return = true;
			if (m_access_return)
			{
				UpdateStatus("Reading from the Local Unit..." + Environment.NewLine);
				for (int i = 0; (i < RadioNetwork.MAX_CHANNEL_TABLES); i++)
				{
					UpdateStatus("Reading Channel Table " + i.ToString() + "...");
					ChannelTable table = new ChannelTable();
					if (interface_object.RequestChannelTable(ref table, current_ua, (byte)i))
					{
						m_access_return = true;
						UpdateStatus("Succeed." + Environment.NewLine);
						m_radio_network.ChannelTables[i] = table;
					}
					else
					{
						m_access_return = false;
						UpdateStatus("FAILED." + Environment.NewLine);
						break;
					}
				}
			}
			interface_object.CloseConnection();
			if (m_access_return)
			{
				UpdateStatus("Succeeded!" + Environment.NewLine);
			}
			StopIndicator(null);
		}

		/// <summary>
		/// Clears all channel tables on the addressed unit, then writes and verifies only the
		/// tables whose Frequency is nonzero. If every table has Frequency 0, the result is just
		/// the outcome of the reset.
		/// </summary>
		public void WriteChannelTables()
		{
			if (m_radio_network == null)
				return;
			if (m_radio == null) return;
			ushort ua = Convert.ToUInt16(m_radio.CustomizedAttribute[m_radio.UnitAddressKey]);
			StartIndicator(null);
			RadioInterface interface_object = new RadioInterface(m_radio_network);
			if (!interface_object.OpenConnection())
			{
				StopIndicator(null);
				return;
			}
			UpdateCaption("Upload Channel Frequency Tables to Radio #" + ua.ToString() + "...");
			m_access_return = true;
			if (m_access_return)
			{
				UpdateStatus("Reset Channel Frequency Tables...");
				if (interface_object.ResetChannelTables(ua))
				{
					m_access_return = true;
					UpdateStatus("Succeed." + Environment.NewLine);
				}
				else
				{
					m_access_return = false;
					UpdateStatus("FAILED." + Environment.NewLine);
				}
			}
			if (m_access_return)
			{
				for (int i = 0; (i < RadioNetwork.MAX_CHANNEL_TABLES); i++)
				{
					// Tables with Frequency 0 are neither written nor verified, so their slot on
					// the unit stays as the reset left it.
					if (m_radio_network.ChannelTables[i].Frequency == 0)
						continue;
					UpdateStatus("Writing Channel Table " + i.ToString() + "...");
					if (interface_object.SetChannelTable(ua, (byte)i))
					{
						m_access_return = true;
						UpdateStatus("Succeed." + Environment.NewLine);
					}
					else
					{
						m_access_return = false;
						UpdateStatus("FAILED" + Environment.NewLine);
						break;
					}
					UpdateStatus("Verify Channel Table " + i.ToString() + "...");
					ChannelTable table = new ChannelTable();
					if (interface_object.RequestChannelTable(ref table, ua, (byte)i))
					{
						if (m_radio_network.ChannelTables[i].Equals(table))
						{
							m_access_return = true;
							UpdateStatus("Identical." + Environment.NewLine);
						}
						else
						{
							m_access_return = false;
							UpdateStatus("FAILED." + Environment.NewLine);
							break;
						}
					}
					else
					{
						m_access_return = false;
						UpdateStatus("FAILED." + Environment.NewLine);
						break;
					}
				}
			}
			interface_object.CloseConnection();
			StopIndicator(null);
		}

		/// <summary>
		/// Same flow as WriteChannelTables for the attached unit, with 0 passed as the address to
		/// the reset, the writes and the read-backs. The queried address only labels the caption.
		/// </summary>
		public void WriteChannelTablesLocal()
		{
			if (m_radio_network == null)
				return;
			StartIndicator(null);
			RadioInterface interface_object = new RadioInterface(m_radio_network);
			if (!interface_object.OpenConnection())
			{
				StopIndicator(null);
				return;
			}
			UpdateCaption("Upload Channel Frequency Tables to Local Radio...");
			UpdateStatus("Query Local Radio UA..." + Environment.NewLine);
			ushort ua = interface_object.QueryCurrentUA();
			UpdateCaption("Upload Channel Frequency Tables to Radio #" + ua.ToString() + "...");
			m_access_return = true;
			if (m_access_return)
			{
				UpdateStatus("Reset Channel Frequency Tables...");
				if (interface_object.ResetChannelTables(0))
				{
					m_access_return = true;
					UpdateStatus("Succeed." + Environment.NewLine);
				}
				else
				{
					m_access_return = false;
					UpdateStatus("FAILED." + Environment.NewLine);
				}
			}
			if (m_access_return)
			{
				for (int i = 0; (i < RadioNetwork.MAX_CHANNEL_TABLES); i++)
				{
					if (m_radio_network.ChannelTables[i].Frequency == 0)
						continue;
					UpdateStatus("Writing Channel Table " + i.ToString() + "...");
					if (interface_object.SetChannelTable(0, (byte)i))
					{
						m_access_return = true;
						UpdateStatus("Succeed." + Environment.NewLine);
					}
					else
					{
						m_access_return = false;
						UpdateStatus("FAILED." + Environment.NewLine);
						break;
					}
					UpdateStatus("Verify Channel Table " + i.ToString() + "...");
					ChannelTable table = new ChannelTable();
					if (interface_object.RequestChannelTable(ref table, 0, (byte)i))
					{
						if (m_radio_network.ChannelTables[i].Equals(table))
						{
							m_access_return = true;
							UpdateStatus("Identical." + Environment.NewLine);
						}
						else
						{
							m_access_return = false;
							UpdateStatus("FAILED." + Environment.NewLine);
							break;
						}
					}
					else
					{
						m_access_return = false;
						UpdateStatus("FAILED." + Environment.NewLine);
						break;
					}
				}
			}
			interface_object.CloseConnection();
			StopIndicator(null);
		}

        /// <summary>
        /// Reads the single A18_RSSI attribute from the unit named by Radio and stores it in
        /// Radio's attributes, with no status or indicator updates. A failed read stores the fixed
        /// text "140" instead, and a failed open returns with the attribute unchanged.
        /// </summary>
        public void ReadDiag()
        {
            m_access_return = false;
            if (m_radio_network == null)
                return;
            if (m_radio == null) return;
            string value = "";
            ushort ua = Convert.ToUInt16(m_radio.CustomizedAttribute[m_radio.UnitAddressKey]);
            RadioInterface interface_object = new RadioInterface(m_radio_network);
            if (!interface_object.OpenConnection())
                return;
            m_access_return = interface_object.ReadAttribute(ref value, ua, "A18_RSSI");
            interface_object.CloseConnection();
            if (m_access_return)
                m_radio.CustomizedAttribute["A18_RSSI"] = value;
            else
                m_radio.CustomizedAttribute["A18_RSSI"] = "140";
        }

		/// <summary>
		/// Full setup of the attached unit over one connection. It writes Radio's own attributes,
		/// then the network-wide attributes. On a diagnostic serial link it then writes the
		/// frequency tables with repeaters and a save, then the channel tables, then resets the
		/// radio. Each phase does its work only while failed is false, and the final lines report
		/// one overall result.
		/// </summary>
		public void LocalConfiguration()
		{
			m_access_return = false;
			if (m_radio == null) return;
			StartIndicator(null);
			string parameter_key = "";
			string parameter_value = "";
			string readback_value = "";
            ushort ua_unit = 0;
			bool failed = false;
			RadioInterface interface_object = new RadioInterface(m_radio.RadioNetwork);
			if (interface_object.OpenConnection() == false)
			{
				StopIndicator(null);
				return;
			}
			UpdateCaption("Upload All Settings to Local Radio...");
			UpdateStatus("Query Local Radio UA..." + Environment.NewLine);
			// ua_radio is used only for the caption. The unit-address argument in the phases below
			// comes from ua_unit or a literal 0.
			ushort ua_radio = interface_object.QueryCurrentUA();
			UpdateCaption("Upload All Settings to Radio #" + ua_radio.ToString() + " ...");
			UpdateStatus("Programming the Local Unit..." + Environment.NewLine);
            // Configure Local Radio first
			for (int i = 0; i < m_radio.CustomizedAttribute.Count; i++)
			{
				bool read_only = false;
				parameter_key = (string)m_radio.CustomizedAttribute.GetKey(i);
				parameter_value = (string)m_radio.CustomizedAttribute.GetByIndex(i);
				foreach (RadioAttribute att in m_radio.RadioNetwork._RadioTemplate.RadioAttributes)
				{
					if (att.AttributeName == parameter_key)
					{
						if (att.ReadOnly == true) read_only = true;
						break;
					}
				}
				// Only keys marked ReadOnly in the template are skipped. Unlike ProgramLocalRadio,
				// the roaming-address key gets no exception here.
				if (read_only == false)
				{
					bool identical = false;
					UpdateStatus("Comparing key " + parameter_key + "...");
					if (interface_object.ReadAttribute(ref readback_value, parameter_key))
					{
						if ((readback_value.Length > 0) && (readback_value.Trim(new char[] { '\0' }) == parameter_value.Trim(new char[] { '\0' })))
							identical = true;
					}
					else
						failed = true;
					if (!failed)
					{
						if (!identical)
						{
							UpdateStatus(Environment.NewLine + "Writing key " + parameter_key + "...");
							interface_object.WriteAttribute(parameter_key, parameter_value);
							int reverify_count = 5;
							failed = true;
							while (reverify_count-- > 0)
							{
								Thread.Sleep(20);
								if (interface_object.ReadAttribute(ref readback_value, parameter_key))
								{
									if ((readback_value.Length > 0) && (readback_value.Trim(new char[] { '\0' }) == parameter_value.Trim(new char[] { '\0' })))
									{
										failed = false;
										break;
									}
								}
							}
							if (failed)
							{
								UpdateStatus("FAILED!" + Environment.NewLine);
								break;
							}
							else
								UpdateStatus("Verified." + Environment.NewLine);
						}
						else
						{
							UpdateStatus("Identical." + Environment.NewLine);
						}
					}
					else
					{
						UpdateStatus("FAILED!" + Environment.NewLine);
						break;
					}
				}
			}
			// The network-wide keys come from Radio.RadioNetwork, while the table phases below use
			// the RadioNetwork property. The two are set independently and can refer to different
			// objects.
			if (!failed)
			{
                // Configure the Global Parameter for Whole Network
				for (int i = 0; i < m_radio.RadioNetwork.CustomizedAttribute.Count; i++)
				{
					bool read_only = false;
					parameter_key = (string)m_radio.RadioNetwork.CustomizedAttribute.GetKey(i);
					parameter_value = (string)m_radio.RadioNetwork.CustomizedAttribute.GetByIndex(i);
					foreach (RadioAttribute att in m_radio.RadioNetwork._RadioTemplate.RadioAttributes)
					{
						if (att.AttributeName == parameter_key)
						{
							if (att.ReadOnly == true) read_only = true;
							break;
						}
					}
					if (read_only == false)
					{
						bool identical = false;
						UpdateStatus("Comparing key " + parameter_key + "...");
						if (interface_object.ReadAttribute(ref readback_value, parameter_key))
						{
							if ((readback_value.Length > 0) && (readback_value.Trim(new char[] { '\0' }) == parameter_value.Trim(new char[] { '\0' })))
								identical = true;
						}
						else
							failed = true;
						if (!failed)
						{
							if (!identical)
							{
								UpdateStatus(Environment.NewLine + "Writing key " + parameter_key + "...");
								interface_object.WriteAttribute(parameter_key, parameter_value);
								int reverify_count = 5;
								failed = true;
								while (reverify_count-- > 0)
								{
									Thread.Sleep(20);
									if (interface_object.ReadAttribute(ref readback_value, parameter_key))
									{
										if ((readback_value.Length > 0) && (readback_value.Trim(new char[] { '\0' }) == parameter_value.Trim(new char[] { '\0' })))
										{
											failed = false;
											break;
										}
									}
								}
								if (failed)
								{
									UpdateStatus("FAILED!" + Environment.NewLine);
									break;
								}
								else
									UpdateStatus("Verified." + Environment.NewLine);
							}
							else
							{
								UpdateStatus("Identical." + Environment.NewLine);
							}
						}
						else
						{
							UpdateStatus("FAILED!" + Environment.NewLine);
							break;
						}
					}
				}
			}
            // SerialMethod is checked whatever failed holds. After an earlier failure the
            // frequency phase does nothing, while the channel phase still prints FAILED for its
            // reset step when UseChannelMap is set.
            if (m_radio_network.SerialMethod == CommunicationMethod.DIAGNOSTIC_PORT)
            {
                // Configure the Frequency Table if exists
            	if (m_radio_network._RadioTemplate.UseFreqMap)
                {
                    // restrict starts true and is cleared only by a firmware version above the
                    // limit. An older version skips the tables, repeaters and save without
                    // counting as a failure.
                    bool restrict = true;
                    if (!failed)
                    {
	                    // Verify Radio Firmware Version
	                    string version = "";
	                    UpdateStatus("Verify Radio Firmware Version...");
	                    // ua_unit still holds the 0 it was declared with, so the version check,
	                    // table writes, repeaters and save in this phase all pass 0, as the local
	                    // jobs do.
	                    if (interface_object.RequestFwVersion(ref version, ua_unit))
	                    {
	                        int value = (int)(Double.Parse(version.Substring(1, version.Length - 1)) * Utils.VERSION_CONVERSION_COEFFICIENT);
	                        if (value > Utils.VERSION_CONTROL_LOWER_LIMIT_FREQ_RESTRICT)
	                        {
	                            UpdateStatus("Valid." + Environment.NewLine);
	                            restrict = false;
	                        }
	                        else
	                        {
	                            UpdateStatus("Not supported." + Environment.NewLine);
	                        }
	                    }
	                    else
	                    {				
	                        UpdateStatus("FAILED." + Environment.NewLine);
		                    failed = true;
	                    }
                    }
                    if ((!failed) && (!restrict))
                    {
						// Configure Frequency Tables
						for (int i = 0; (i < RadioNetwork.MAX_FREQ_TABLES); i++)
						{
							UpdateStatus("Writing Frequency Table " + i.ToString() + "...");
							if (interface_object.SetFreqTable(ua_unit, (byte)i))
							{
								UpdateStatus("Succeed." + Environment.NewLine);
							}
							else
							{
								UpdateStatus("FAILED." + Environment.NewLine);
								failed = true;
								break;
							}
							UpdateStatus("Verify Frequency Table " + i.ToString() + "...");
							FrequencyTable table = new FrequencyTable();
							if (interface_object.RequestFreqTable(ref table, ua_unit, (byte)i))
							{
								if (m_radio_network.FrequencyTables[i].Equals(table))
								{
									UpdateStatus("Valid." + Environment.NewLine);
								}
								else
								{
									UpdateStatus("Invalid." + Environment.NewLine);
									failed = true;
									break;
								}
							}
							else
							{
								UpdateStatus("FAILED." + Environment.NewLine);
								failed = true;
								break;
							}
						}
					}
					if ((!failed) && (!restrict))
					{
						// Configure Repeater IDs
						string repeaters_value = "";
						int count = 0;
						if (m_other_param.Length > 0)
						{
							string[] token = m_other_param.Split(new char[] { ',' });
							for (int j = 0; j < token.Length; j++)
								repeaters_value = repeaters_value + token[j] + ",";
							count = token.Length;
						}
						for (int j = count; j < RadioNetwork.MAX_REPEATERS; j++)
							repeaters_value += "65535,";
						repeaters_value = repeaters_value.Substring(0, repeaters_value.Length - 1);
						UpdateStatus("Writing Repeaters...");
						if (interface_object.SetRepeaters(ua_unit, repeaters_value))
						{
							UpdateStatus("Succeed." + Environment.NewLine);
						}
						else
						{
							UpdateStatus("FAILED." + Environment.NewLine);
							failed = true;
						}
					}
					if ((!failed) && (!restrict))
					{
						UpdateStatus("Save Frequency Table for Radio #" + ua_unit.ToString() + "...");
						if (interface_object.SaveFreqTable(ua_unit))
						{
							UpdateStatus("Succeed." + Environment.NewLine);
						}
						else
						{
							UpdateStatus("FAILED." + Environment.NewLine);
							failed = true;
						}
						// Sleeps three seconds after the save attempt, whether or not it
						// succeeded.
						Thread.Sleep(3000);
					}
				}

                // Configure the Channel Frequency Tables if exists
				if (m_radio_network._RadioTemplate.UseChannelMap)
				{
					UpdateStatus("Reset Channel Frequency Tables...");
					// Because && short-circuits, an earlier failure skips ResetChannelTables
					// entirely and still prints FAILED for this step.
					if (!failed && interface_object.ResetChannelTables(0))
					{
						failed = false;
						UpdateStatus("Succeed." + Environment.NewLine);
					}
					else
					{
						failed = true;
						UpdateStatus("FAILED." + Environment.NewLine);
					}
					if (!failed)
					{
						for (int i = 0; (i < RadioNetwork.MAX_CHANNEL_TABLES); i++)
						{
							if (m_radio_network.ChannelTables[i].Frequency == 0)
								continue;
							UpdateStatus("Writing Channel Table " + i.ToString() + "...");
							if (interface_object.SetChannelTable(0, (byte)i))
							{
								failed = false;
								UpdateStatus("Succeed." + Environment.NewLine);
							}
							else
							{
								failed = true;
								UpdateStatus("FAILED." + Environment.NewLine);
								break;
							}
							UpdateStatus("Verify Channel Table " + i.ToString() + "...");
							ChannelTable table = new ChannelTable();
							if (interface_object.RequestChannelTable(ref table, 0, (byte)i))
							{
								if (m_radio_network.ChannelTables[i].Equals(table))
								{
									failed = false;
									UpdateStatus("Identical." + Environment.NewLine);
								}
								else
								{
									failed = true;
									UpdateStatus("FAILED." + Environment.NewLine);
									break;
								}
							}
							else
							{
								failed = true;
								UpdateStatus("FAILED." + Environment.NewLine);
								break;
							}
						}
					}
				}
                if (!failed)
                {
                	// The reset command is sent only when every earlier phase succeeded, and its
                	// result does not change failed.
                	UpdateStatus("Reset the radio!\n");
                	interface_object.ResetRadioInDiagProtocol(0);
                }
			}
			interface_object.CloseConnection();
			if (!failed)
			{
				UpdateStatus("Program Local Radio Succeeded!" + Environment.NewLine);
				m_access_return = true;
			}
			else
			{
				UpdateStatus("Program Local Radio FAILED!" + Environment.NewLine);
				m_access_return = false;
			}
			StopIndicator(null);
		}
		
		public string OtherParam
		{
			get 
			{ 
				return m_other_param; 
			}
			set 
			{ 
				m_other_param = value; 
			}
		}

		/// <summary>
		/// Appends text to the form's description box and scrolls to the caret. When called from
		/// another thread it re-posts itself with BeginInvoke, which returns at once, so the job
		/// never waits on the UI and lines appear in the order they were posted.
		/// </summary>
		private void UpdateStatus(string value)
		{
			if (m_message_box.InvokeRequired)
			{
				m_message_box.BeginInvoke(new StringParameterDelegate(UpdateStatus), new object[] { value });
			}
			else
			{
                m_message_box.textBoxDescription.AppendText(value);
                m_message_box.textBoxDescription.ScrollToCaret();
			}
		}

		/// <summary>
		/// Sets the form's title text, moved onto the form's thread the same way as UpdateStatus.
		/// </summary>
		private void UpdateCaption(string value)
		{
			if (m_message_box.InvokeRequired)
			{
				m_message_box.BeginInvoke(new StringParameterDelegate(UpdateCaption), new object[] { value });
			}
			else
				m_message_box.Text = value;
		}

		/// <summary>
		/// Starts the progress indicator, shows a wait cursor over the description box, and
		/// disables okButton until StopIndicator re-enables it. The string parameter lets the
		/// method be re-posted through StringParameterDelegate.
		/// </summary>
		private void StartIndicator(string value)
		{
			if (m_message_box.InvokeRequired)
			{
				m_message_box.BeginInvoke(new StringParameterDelegate(StartIndicator), new object[] { value });
			}
			else
			{
				m_message_box.progressIndicator.Start();
                m_message_box.textBoxDescription.UseWaitCursor = true;
                m_message_box.textBoxDescription.Cursor = Cursors.WaitCursor;
				m_message_box.okButton.Enabled = false;
			}
		}

		/// <summary>
		/// Undoes StartIndicator. Every job that calls StartIndicator reaches this on each normal
		/// return path after it, including a failed open, so okButton is enabled again.
		/// </summary>
		private void StopIndicator(string value)
		{
			if (m_message_box.InvokeRequired)
			{
				m_message_box.BeginInvoke(new StringParameterDelegate(StopIndicator), new object[] { value });
			}
			else
			{
				m_message_box.progressIndicator.Stop();
                m_message_box.textBoxDescription.UseWaitCursor = false;
                m_message_box.textBoxDescription.Cursor = Cursors.Default;
				m_message_box.okButton.Enabled = true;
			}
		}

	}
}
