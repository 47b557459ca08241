/*
 * Drives a radio's diagnostic protocol over either a TCP stream or a serial port, chosen on every
 * call from the RadioNetwork's SerialMethod. Every request uses one frame layout: a length byte, a
 * six-byte unit address, a two-byte sequence number, a control code and a payload. SendData
 * appends a big-endian CRC-16 to each frame. Public operations build a payload, call SendData,
 * then call Read, or ReadBroadcast for discovery, which leaves the last received frame in the
 * shared readBuffer for the parse helpers. Attribute reads fill Attributes through the radio
 * template, and firmware upgrades chain preload, download, CRC check, arm and flash steps.
 */
using System;
using System.Threading;
using System.IO.Ports;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows.Forms;
using System.IO;
using System.Net.Sockets;
using System.Text;
using MHCoder;


namespace DalleTro.RadioNetworkEngine
{
	/// <summary>
	/// One instance holds both transports and the last received frame. Calls on an instance must
	/// not overlap, because each request's Read overwrites readBuffer, which the response parsers
	/// then index directly.
	/// </summary>
	public class RadioInterfaceV6
	{
		/// <summary>
		/// Milliseconds that Read keeps polling for a reply before it gives up, used by nearly
		/// every request.
		/// </summary>
		private const int DEFAULT_WAIT_TIME = 2000;
		/// <summary>
		/// Upper bound for status polling after preload and CRC check, and the length of the fixed
		/// waits in broadcast upgrades. DEFAULT_READ_STATUS_INTERVAL is the gap between status
		/// requests inside that window.
		/// </summary>
		private const int DEFAULT_READ_STATUS_TIMEOUT = 60000;
		private const int DEFAULT_READ_STATUS_INTERVAL = 5000;
		/// <summary>
		/// Size of every request buffer and of Read's receive buffer. Read stops collecting at this
		/// many bytes even if the length byte promises more.
		/// </summary>
		private const int DEFAULT_PACKET_SIZE = 256;
		/// <summary>
		/// Batching limit for attribute reads and writes: the running sum of 1 + ParameterSize per
		/// attribute, plus one leading command byte, must not exceed this.
		/// </summary>
		private const int MAX_RESP_SIZE = 243;
		/// <summary>
		/// Seed for the CRC-16 that is computed over every sent frame and checked on every frame
		/// taken by Read. Broadcast replies are not checked.
		/// </summary>
		private const ushort CRC_INIT = 0xFFFF;

		/// <summary>
		/// A discovery reply is exactly 18 bytes: a 10-byte header, the command byte, the
		/// operating-mode id and value, the address attribute id and its two value bytes, and a
		/// 2-byte CRC. Its length byte therefore reads 15.
		/// </summary>
		private const int DIAG_PROTOCOL_DISCOVERY_PKT_SIZE = 18;
		private const byte DIAG_PROTOCOL_DISCOVERY_OP_MODE = 13;
		private const byte DIAG_PROTOCOL_DISCOVERY_UA = 0x50;

		private const int UA_LEN = 6;

		/// <summary>
		/// Frame layout: byte 0 is the length, bytes 1-6 the unit address, bytes 7-8 the sequence
		/// number written by SendData, byte 9 the control code, and the payload starts at byte 10.
		/// </summary>
		private const int DIAG_PROTOCOL_LEN_OFFSET = 0;
		private const int DIAG_PROTOCOL_UA_OFFSET = 1;
		private const int DIAG_PROTOCOL_MAGIC_OFFSET = 7;
		private const int DIAG_PROTOCOL_CONTROL_CODE_OFFSET = 9;
		private const int DIAG_PROTOCOL_PAYLOAD_OFFSET = 10;

		/// <summary>
		/// Requests set 2 to ask for a reply, and unacknowledged broadcast upgrade steps send 0.
		/// Replies carry 0 for a normal answer or 8 for a per-parameter error list, and ReadResp
		/// accepts only these two.
		/// </summary>
		private const byte DIAG_PROTOCOL_CONTROL_REQ_ACK = 2;
		private const byte DIAG_PROTOCOL_CONTROL_REQ_NACK = 0;
		private const byte DIAG_PROTOCOL_CONTROL_RESP = 0;	// valid response
		private const byte DIAG_PROTOCOL_CONTROL_RESP_ERR = 8;	// error response
        private const byte DIAG_PROTOCOL_CONTROL_RESP_ACCESS_DENIED = 0x10;	// access denied response

		private const byte DIAG_SUB_PROTOCOL_CMD_OFFSET = 20;

		/// <summary>
		/// Sub-commands placed after the special command byte. The channel-table and hopping-table
		/// values that follow are action bytes sent after their own sub-command.
		/// </summary>
		private const byte DIAG_PROTOCOL_SPECIAL_FLASH_UPGRADE = 0x01;
		private const byte DIAG_PROTOCOL_SPECIAL_CLEAR_STATISTICS = 0x02;
		private const byte DIAG_PROTOCOL_SPECIAL_PARAM_SAVE = 0x03;
		private const byte DIAG_PROTOCOL_SPECIAL_RESET = 0x04;
		private const byte DIAG_PROTOCOL_SPECIAL_NOISE_RSSI = 0x05;
		private const byte DIAG_PROTOCOL_SPECIAL_HOP_PATTERN = 0x06;
		private const byte DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE = 0x08;
		private const byte DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE_READ = 0x00;
		private const byte DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE_CLEAR = 0x02;
		private const byte DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE_WRITE = 0x03;
		private const byte DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE_SAVE = 0x04;
		private const byte DIAG_PROTOCOL_SPECIAL_FREQUENCY_HOPPING_TABLE = 0x09;
		private const byte DIAG_PROTOCOL_SPECIAL_FREQUENCY_HOPPING_TABLE_READ = 0x00;
		private const byte DIAG_PROTOCOL_SPECIAL_FREQUENCY_HOPPING_TABLE_WRITE = 0x02;
		private const byte DIAG_PROTOCOL_SPECIAL_FREQUENCY_HOPPING_TABLE_SAVE = 0x03;

		private const byte DIAG_PROTOCOL_LOGIN_LOGIN = 0x01;
		private const byte DIAG_PROTOCOL_LOGIN_LOGIN_SUBMIT_LOGIN = 0x00;

		/// <summary>
		/// Upgrade actions sent after DIAG_PROTOCOL_SPECIAL_FLASH_UPGRADE. Each acknowledgement
		/// echoes the action byte, which UpgradeReadAck compares.
		/// </summary>
		private const byte DIAG_PROTOCOL_UPGRADE_PRELOAD = 0x00;
		private const byte DIAG_PROTOCOL_UPGRADE_READ_STATUS = 0x01;
		private const byte DIAG_PROTOCOL_UPGRADE_DOWNLOAD = 0x02;
		private const byte DIAG_PROTOCOL_UPGRADE_CRC_CHECK = 0x03;
		private const byte DIAG_PROTOCOL_UPGRADE_ARM = 0x04;
		private const byte DIAG_PROTOCOL_UPGRADE_FLASH = 0x05;

		private const byte DIAG_PROTOCOL_RESP_SUCCESS = 0x00;

		/// <summary>
		/// The firmware file is sent in 128-byte segments. CheckIsBlank splits each segment into
		/// BLOCKS_IN_SEG blocks of BYTES_IN_BLOCK bytes, 8 x 16 = 128.
		/// </summary>
		private const int DIAG_PROTOCOL_UPGRADE_SEG_SIZE = 128;

		private const int BYTES_IN_BLOCK = 0x10;
		private const int BLOCKS_IN_SEG = 8;

		/// <summary>
		/// Milliseconds slept after every successful send. It is also the initial poll delay in
		/// accessDelay and the interval, in segments, between download progress messages.
		/// </summary>
		private const int DIAG_ACCESS_DELAY = 20;

		/// <summary>
		/// Two bytes appended after the arm action, making the arm payload 5 bytes.
		/// </summary>
		private static readonly byte[] DIAG_PROTOCOL_UPGRADE_MAGIC = {0x17, 0x71 };

		/// <summary>
		/// These command bytes are instance fields that the constructor may change. Every request
		/// builder and every reply check reads them from here, so both directions use the same
		/// values.
		/// </summary>
		private byte DIAG_PROTOCOL_CMD_READ = 0x00;
		private byte DIAG_PROTOCOL_CMD_WRITE = 0x04;
		private byte DIAG_PROTOCOL_CMD_SPECIAL = 0x08;
		private byte DIAG_PROTOCOL_CMD_LOGIN = 0x0C;

		/// <summary>
		/// Serial settings applied by OpenConnection: 115200 baud, 8 data bits, no parity, one stop
		/// bit.
		/// </summary>
		private BaudRate default_baudrate = BaudRate.B115200;
		private int default_databits = 8;
		private Parity default_parity = Parity.None;
		private StopBits default_stopbits = StopBits.One;

		/// <summary>
		/// Per-parameter error codes as they appear in an error reply. ParseWriteRespResult casts
		/// raw bytes to this enum, and a value not listed here prints as its number.
		/// </summary>
		private enum ErrorCode : byte
		{
			UnknownParameter = 0x01,
			ParameterOutOfRange = 0x02,
			ParameterSizeMismatch = 0x03,
		};

		/// <summary>
		/// Bit flags from the read-status reply. UpgradeRadioRemote compares them under masks; for
		/// example, it skips the download when CRCcheckDone is set while CRCcheckInProgress,
		/// CRCcheckResult and upgradeScheduled are clear.
		/// </summary>
		[Flags]
		private enum UpgradeStatus : byte
		{
			Cleared = 0x00,
			CRCcheckDone = 0x01,
			CRCcheckInProgress = 0x02,
			CRCcheckResult = 0x04,
			flashPreloadDone = 0x08,
			flashPreloadInProgress = 0x10,
			upgradeScheduled = 0x20,
			paramSaveScheduled = 0x40,
			resetScheduled = 0x80,
		};

		/// <summary>
		/// UpgradeRadio compares against this address to choose the broadcast path, and
		/// RequestDiscovery sends to it.
		/// </summary>
		public static readonly byte[] DIAG_PROTOCOL_BROADCAST_UNIT = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
		/// <summary>
		/// Address for the directly connected unit. When a request uses it, PacketUAMatch accepts
		/// any reply address, and QueryCurrentUA returns this same array on failure.
		/// </summary>
		public static readonly byte[] DIAG_PROTOCOL_CURRENT_UNIT = new byte[6];

		/// <summary>
		/// Both transports live on the instance, and IsIpDiagMode decides on each call which one
		/// SendData, Read and the connection methods use.
		/// </summary>
		private SerialPort comport = new SerialPort();
        /// <summary>
        /// Sleep between empty polls in Read and ReadBroadcast; ResetAccessDelay restores it to
        /// DIAG_ACCESS_DELAY.
        /// </summary>
        private int accessDelay = DIAG_ACCESS_DELAY;
		private TcpClient tcpclnt = new TcpClient();

        public bool IsIpDiagMode
        {
            get { return radionetwork.SerialMethod == CommunicationMethod.IP_DIAGNOSTIC; }
        }

        private RadioNetwork radionetwork = null;
		
		/// <summary>
		/// Filled by ParseReadRespResult and ProcessReadStringAttribute and never cleared by a
		/// read. Reading the same name twice without clearing it makes SortedList.Add throw.
		/// </summary>
		private SortedList attributes = new SortedList();	// Key = Attribute Name, Value = Attribute Value
		public SortedList Attributes
		{
			get { return attributes; }
		}

		/// <summary>
		/// Last frame taken by Read, with the CRC stripped, or by ReadBroadcast, as raw bytes. It
		/// is empty after a failed or denied read.
		/// </summary>
		private byte[] readBuffer;
		/// <summary>
		/// Static, so sequence numbers continue across all instances. SendData stamps the next
		/// value into bytes 7-8 of every frame.
		/// </summary>
		private static ushort m_magicNumber = 0;

		/// <summary>
		/// Set to true by Read or ReadBroadcast when a frame's control code is 0x18. Only the
		/// constructor sets it back to false.
		/// </summary>
		private bool accessDenied = false;
		public bool AccessDenied
		{
			get { return accessDenied; }
		}

		/// <summary>
		/// When true, SendData and Read dump frames to the console in hex. Login, channel-table
		/// save and long downloads turn it off temporarily.
		/// </summary>
		private bool m_print = true;

		/// <summary>
		/// Stream of the TCP client; it is assigned only by a successful IP-mode OpenConnection.
		/// </summary>
		private NetworkStream stm;

		/// <summary>
		/// Requires a network with a radio template. Every attribute lookup, option mapping and
		/// discovery parse in this class goes through that template.
		/// </summary>
		public RadioInterfaceV6(RadioNetwork rn)
		{
			radionetwork = rn;
			if (rn == null)
			{
				throw new RadioNetworkEngineException("Radio Network is not initialized");
			}

			attributes.Clear();

			if (rn._RadioTemplate == null)
			{
				throw new RadioNetworkEngineException("Radio Template is not initialized");
			}

			if (rn._RadioTemplate.RadioTemplateName.StartsWith("Pico400"))
			{
				DIAG_PROTOCOL_CMD_READ += DIAG_ACCESS_DELAY;
				DIAG_PROTOCOL_CMD_WRITE += DIAG_ACCESS_DELAY;
				DIAG_PROTOCOL_CMD_SPECIAL += DIAG_ACCESS_DELAY;
				DIAG_PROTOCOL_CMD_LOGIN += DIAG_ACCESS_DELAY;
			}
			accessDenied = false;
		}

		public bool OpenConnection()
		{
			return OpenConnection(true);
		}

		/// <summary>
		/// Returns false on any failure. The exception text is shown in a message box only when
		/// showMessageBox is true, and the parameterless overload always shows it.
		/// </summary>
		public bool OpenConnection(bool showMessageBox)
		{
            // IP path: the client is reused unless its socket is missing or disconnected. After
            // connecting, writes time out after 500 ms and reads after 2 s.
            if (IsIpDiagMode)
            {
				string port_str = radionetwork.IpAddress;
				int port_num = radionetwork.IpPort;

				try
				{
					if (tcpclnt.Client == null || !tcpclnt.Client.Connected)
						tcpclnt = new TcpClient();
					tcpclnt.Connect(port_str, port_num);

					stm = tcpclnt.GetStream();
					stm.WriteTimeout = 500;
					stm.ReadTimeout = 2000;

					// flush the buffer
					System.Threading.Thread.Sleep(1000);
					// Waits one second, then discards only the bytes available at that moment so
					// stale data is not taken as the first reply. Anything arriving later is left
					// for the first Read.
					if (stm.DataAvailable)
					{
						int size = tcpclnt.Available;
						byte[] tmp_readBuffer = new byte[size];
						int readcount = stm.Read(tmp_readBuffer, 0, size);
					}
				}
				catch (Exception ex)
				{
					if (showMessageBox)
						MessageBox.Show("Error opening/writing to socket :: " + ex.Message, "Error!");
					return false;
				}
			}
			else
			{
            // Set up the new serial port socket with the correct connection parameters
				if (comport.IsOpen) comport.Close();
				if (radionetwork == null) return false;
				// Settings are reapplied on every call after the port is closed, so a changed port
				// in the network takes effect on the next open.
				comport.PortName = radionetwork.SerialPort.ToString();
				comport.BaudRate = convertBaudRateEnumToInt(this.default_baudrate);
				comport.DataBits = default_databits;
				comport.StopBits = default_stopbits;
				comport.Parity = default_parity;
				comport.WriteTimeout = 500;
				comport.ReadTimeout = 500;

				try
				{
					if (!comport.IsOpen) comport.Open();
				}
				catch (Exception ex)
				{
					if (showMessageBox)
						MessageBox.Show("Error opening/writing to serial port :: " + ex.Message, "Error!");
					return false;
				}

                // Only the serial path resets the poll delay; the IP path keeps the current
                // accessDelay.
                ResetAccessDelay();
			}

			return true;
		}

		/// <summary>
		/// The TCP client is closed only in IP mode, but an open serial port is closed in either
		/// mode.
		/// </summary>
		public void CloseConnection()
		{
			if (this.IsIpDiagMode)
            {
				if (tcpclnt.Connected) 
					tcpclnt.Close();
            }
			if (comport.IsOpen) comport.Close();
		}

		public void ResetAccessDelay()
		{
			accessDelay = DIAG_ACCESS_DELAY;
		}

		/// <summary>
		/// Reads one parameter by raw id without consulting the template. Returns the reply payload
		/// starting with the command byte, or null on timeout, CRC failure, address mismatch or an
		/// error reply with control code 8.
		/// </summary>
		public byte[] GenericRead(byte[] ua, byte parameterId)
		{
			byte[] value = null;
            byte[] data = new byte[DEFAULT_PACKET_SIZE];

            ConstructHeader(ref data, ua, DIAG_PROTOCOL_CONTROL_REQ_ACK);

            int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
            data[bufferSize++] = DIAG_PROTOCOL_CMD_READ;
            data[bufferSize++] = parameterId;
            // The length byte counts the frame bytes after itself, excluding the CRC that SendData
            // appends. Here 12 bytes are written, so it is 11, and the frame sent is 14 bytes.
            data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

            SendData(data, bufferSize);

            byte respControlCode = 0;
            value = ReadResp(ua, 0, DEFAULT_WAIT_TIME, ref respControlCode);
            if (DIAG_PROTOCOL_CONTROL_RESP != respControlCode)
                value = null;

            return value;
		}

		/// <summary>
		/// Copies parameterSize bytes of value after the id, so value must hold at least that many
		/// or Array.Copy throws. A normal reply is returned as its payload; an error reply yields
		/// null.
		/// </summary>
		public byte[] GenericWrite(byte[] ua, byte parameterId, byte parameterSize, byte[] value)
		{
			byte[] retval = null;
            byte[] data = new byte[DEFAULT_PACKET_SIZE];

            ConstructHeader(ref data, ua, DIAG_PROTOCOL_CONTROL_REQ_ACK);

            int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
            data[bufferSize++] = DIAG_PROTOCOL_CMD_WRITE;
            data[bufferSize++] = parameterId;

            // With DEFAULT_PACKET_SIZE 256, parameterSize must stay at or below 244, or the copy
            // runs past the request buffer.
            Array.Copy(value, 0, data, bufferSize, parameterSize);
            bufferSize += parameterSize;

            data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

            SendData(data, bufferSize);

            byte respControlCode = 0;
            retval = ReadResp(ua, 0, DEFAULT_WAIT_TIME, ref respControlCode);
			if (DIAG_PROTOCOL_CONTROL_RESP != respControlCode)
                retval = null;

            return retval;
		}

		public bool ReadAttribute(byte[] ua, string key, UpdateStatusCallbackType updateFunc)
		{
			return ReadAttribute(ua, key, DEFAULT_WAIT_TIME, updateFunc);
		}

		/// <summary>
		/// Wraps the single name in a list so single and batched reads share the template lookup
		/// and batching in ReadAttributes.
		/// </summary>
		public bool ReadAttribute(byte[] ua, string key, int waitTime, UpdateStatusCallbackType updateFunc)
		{
			List<string> attributeNames = new List<string>(1);
			attributeNames.Add(key);
			return ReadAttributes(ua, attributeNames, waitTime, updateFunc);
		}

		// Splits the read so that response frames stay within the maximum response size
		public bool ReadAttributes(byte[] ua, List<string> attributeNames, UpdateStatusCallbackType updateFunc)
		{
			return ReadAttributes(ua, attributeNames, DEFAULT_WAIT_TIME, updateFunc);
		}
		
		/// <summary>
		/// Looks each name up in the template, skipping unknown names silently. String and struct
		/// attributes each get their own request, while other types are packed into multi-parameter
		/// reads that are flushed before the next entry would push past MAX_RESP_SIZE. Returns
		/// false at the first failed request, or when the network or template is missing.
		/// </summary>
		public bool ReadAttributes(byte[] ua, List<string> attributeNames, int waitTime, UpdateStatusCallbackType updateFunc)
		{
			bool success = true;

			if (radionetwork != null && radionetwork._RadioTemplate != null)
			{
				ArrayList parameterIds = new ArrayList();
				int bufferSize = 0;

				foreach (string key in attributeNames)
				{
					foreach (RadioAttribute ra in radionetwork._RadioTemplate.RadioAttributes)
					{
						if (ra.AttributeName == key)
						{
							if (ra.AttributeType == RadioAttribute.AttributeTypeEnum.A_STRING)
							{
								success = ProcessReadStringAttribute(ua, key, ra.ParameterID, waitTime, updateFunc);
								if (!success)
								{
									break;
								}
							}
							else if (ra.AttributeType == RadioAttribute.AttributeTypeEnum.A_STRUCT)
							{
								success = ProcessReadAttribute(ua, key, ra.ParameterID, ra.ParameterSize, waitTime, updateFunc);
							}
							else
							{
								// Example with 4-byte attributes: each adds 5, so after 48
								// attributes bufferSize is 240. The 49th gives 1 + 240 + 4 = 245 >
								// 243, which flushes the first 48 and starts a new batch at 5.
								if (1 + bufferSize + ra.ParameterSize > MAX_RESP_SIZE)
								{
									success = ProcessReadAttributes(ua, attributeNames, parameterIds, bufferSize, waitTime, updateFunc);
									if (!success)
									{
										break;
									}

									// The attribute that did not fit starts the next batch, so it
									// is not dropped.
									parameterIds.Clear();
									parameterIds.Add(ra.ParameterID);
									bufferSize = 1 + ra.ParameterSize;
								}
								else
								{
									parameterIds.Add(ra.ParameterID);
									bufferSize += 1 + ra.ParameterSize;
								}
							}
							// Stop at the first template entry whose name matches; a later entry
							// with the same name is never used.
							break;
						}
					}
					if (!success)
					{
						break;
					}
				}

				// Sends the last partial batch. The list is empty here when only string or struct
				// attributes were requested.
				if (success)
				{
					if (parameterIds.Count > 0)
						success = ProcessReadAttributes(ua, attributeNames, parameterIds, bufferSize, waitTime, updateFunc);
				}
			}
			else
				success = false;

			return success;
		}

		public bool WriteAttribute(byte[] ua, string key, string value, UpdateStatusCallbackType updateFunc)
		{
			return WriteAttribute(ua, key, value, DEFAULT_WAIT_TIME, updateFunc);
		}
		
		public bool WriteAttribute(byte[] ua, string key, string value, int waitTime, UpdateStatusCallbackType updateFunc)
		{
			SortedList<string, string> attributeValues = new SortedList<string,string>();
			attributeValues.Add(key, value);
			return WriteAttributes(ua, attributeValues, waitTime, updateFunc);
		}
	
		// Splits the write so that frames stay within the maximum response size
		public bool WriteAttributes(byte[] ua, SortedList<string, string> writeAttributes, UpdateStatusCallbackType updateFunc)
		{
			return WriteAttributes(ua, writeAttributes, DEFAULT_WAIT_TIME, updateFunc);
		}
		
		/// <summary>
		/// Mirrors ReadAttributes for writes. Read-only template entries are skipped silently, and
		/// string and struct values go in separate requests. Other types are encoded by
		/// ConstructWriteParameter into buffer as id followed by value. attributeNames keeps each
		/// entry's DisplayCaption in the same order as parameterIds, so entries in an error reply
		/// can be named.
		/// </summary>
		public bool WriteAttributes(byte[] ua, SortedList<string, string> writeAttributes, int waitTime, UpdateStatusCallbackType updateFunc)
		{
			bool success = true;

			if (radionetwork != null && radionetwork._RadioTemplate != null)
			{
				ArrayList parameterIds = new ArrayList();
                ArrayList attributeNames = new ArrayList();

                // buffer holds only id+value records; ProcessWriteAttributes later puts the
                // command byte in front, which is why the limit test adds 1.
                byte[] buffer = new byte[MAX_RESP_SIZE];
				int bufferSize = 0;

				// SortedList enumerates by key, so attributes are sent in key order, not in the
				// order the caller added them.
				foreach (KeyValuePair<string, string> pair in writeAttributes)
				{
					foreach (RadioAttribute ra in radionetwork._RadioTemplate.RadioAttributes)
					{
						if (!ra.ReadOnly)
						{
							if (ra.AttributeName == pair.Key)
							{
								RadioAttribute.AttributeTypeEnum attrType = ra.AttributeType;

								if (attrType == RadioAttribute.AttributeTypeEnum.A_STRING)
								{
									success = ProcessWriteStringAttribute(ua, pair.Key, pair.Value, ra.ParameterID, ra.ParameterSize, waitTime, updateFunc);
									if (!success)
									{
										break;
									}
								}
								else if (attrType == RadioAttribute.AttributeTypeEnum.A_STRUCT)
								{
									success = ProcessWriteAttribute(ua, pair.Key, pair.Value, ra.ParameterID, ra.ParameterSize, waitTime, updateFunc);
								}
								else
								{
									// The option list lets ConstructWriteParameter map combo
									// display text back to its raw value.
									RadioAttributeOption[] array_values = (RadioAttributeOption[])ra.OptionList.ToArray(typeof(RadioAttributeOption));
									
									if (1 + bufferSize + ra.ParameterSize > MAX_RESP_SIZE)
									{
										success = ProcessWriteAttributes(ua, buffer, bufferSize, parameterIds, attributeNames, waitTime, updateFunc);
										if (!success)
										{
											break;
										}

										parameterIds.Clear();
                                        parameterIds.Add(ra.ParameterID);
                                        attributeNames.Clear();
                                        attributeNames.Add(ra.DisplayCaption);

										byte[] tmpBuffer = ConstructWriteParameter(pair.Value, ra.ParameterID, ra.ParameterSize, array_values, attrType);
										// A new batch is written from offset 0 over the previous
										// batch's bytes; only the first bufferSize bytes are sent.
										Array.Copy(tmpBuffer, 0, buffer, 0, tmpBuffer.Length);

										bufferSize = 1 + ra.ParameterSize;
									}
									else
									{
										parameterIds.Add(ra.ParameterID);
                                        attributeNames.Add(ra.DisplayCaption);

										byte[] tmpBuffer = ConstructWriteParameter(pair.Value, ra.ParameterID, ra.ParameterSize, array_values, attrType);
										Array.Copy(tmpBuffer, 0, buffer, bufferSize, tmpBuffer.Length);

										bufferSize += 1 + ra.ParameterSize;
									}
								}
								break;
							}
						}
					}
					if (!success)
					{
						break;
					}
				}
				if (success)
				{
					if (parameterIds.Count > 0) 
						success = ProcessWriteAttributes(ua, buffer, bufferSize, parameterIds, attributeNames, waitTime, updateFunc);
				}
			}
			else
				success = false;

			return success;
		}

		/// <summary>
		/// Success means only that a CRC-valid, non-denied reply arrived; its content is not
		/// examined.
		/// </summary>
		public bool ClearStatistics(byte[] ua)
		{
            byte[] data = new byte[DEFAULT_PACKET_SIZE];

            ConstructHeader(ref data, ua, DIAG_PROTOCOL_CONTROL_REQ_ACK);

            int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
            data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
            data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_CLEAR_STATISTICS;
            data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

            SendData(data, bufferSize);

            return Read(DEFAULT_WAIT_TIME);
		}

		/// <summary>
		/// The status byte is at offset 12 of the CRC-stripped reply, after the command and
		/// sub-command at offsets 10 and 11. Zero means the save succeeded. Any bytes after the
		/// status are decoded as ASCII error text, so a failing reply of exactly 13 bytes yields an
		/// empty message.
		/// </summary>
		public bool ParamSave(byte[] ua, ref string errorMsg)
		{
            byte[] data = new byte[DEFAULT_PACKET_SIZE];

            ConstructHeader(ref data, ua, DIAG_PROTOCOL_CONTROL_REQ_ACK);

            int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
            data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
            data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_PARAM_SAVE;
            data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

            SendData(data, bufferSize);

			bool retVal = false;
			if (Read(DEFAULT_WAIT_TIME))
			{
				if (readBuffer.Length > 12)
				{
					retVal = 0 == readBuffer[12];
					if (!retVal)
					{
						if (readBuffer.Length >= 13)
						{
							byte[] errBuf = new byte[readBuffer.Length - 13];

							Array.Copy(readBuffer, 13, errBuf, 0, errBuf.Length);

							errorMsg = System.Text.Encoding.ASCII.GetString(errBuf).Trim();
						}
						else
							errorMsg = "Invalid Size or Param Save Scheduled";
					}
				}
				else
				{
					errorMsg = "Invalid response message length";
				}
			}
			else
			{
				errorMsg = "No or invalid response";
			}

            return retVal;
		}

		/// <summary>
		/// As with ClearStatistics, any CRC-valid reply that is not access-denied counts as
		/// success.
		/// </summary>
		public bool ResetRadio(byte[] ua)
		{
            byte[] data = new byte[DEFAULT_PACKET_SIZE];

            ConstructHeader(ref data, ua, DIAG_PROTOCOL_CONTROL_REQ_ACK);

            int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
            data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
            data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_RESET;
            data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

            SendData(data, bufferSize);

            return Read(DEFAULT_WAIT_TIME);
		}

		/// <summary>
		/// Reads 64 entries in two requests of 32, starting at index 0 and 32. A good reply echoes
		/// the command, sub-command and read action, then a zero status, then 32 five-byte records.
		/// Returns null if either half fails; otherwise the list holds 64 ChannelTable objects in
		/// index order.
		/// </summary>
		public ArrayList ReadChannelTable()
		{
			ArrayList chanTable = new ArrayList();
			byte[] data;
			int bufferSize;
			byte respControlCode;

			for (int i = 0; i < 2; i++)
			{
				data = new byte[DEFAULT_PACKET_SIZE];
				ConstructHeader(ref data, DIAG_PROTOCOL_CURRENT_UNIT, DIAG_PROTOCOL_CONTROL_REQ_ACK);

				bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
				data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
				data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE;
				data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE_READ;
				data[bufferSize++] = (byte)(i * 32);
				data[bufferSize++] = 32;
				data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);
				
				SendData(data, bufferSize);

                respControlCode = 0;
				byte[] response = ReadResp(DIAG_PROTOCOL_CURRENT_UNIT, 0, DEFAULT_WAIT_TIME, ref respControlCode);
				if (null != response)
				{
					try
					{
						// A full reply needs 4 + 32 x 5 = 164 payload bytes. A shorter one makes
						// BitConverter throw, and the catch turns that into null.
						if (response.Length > 3 
							&& response[0] == DIAG_PROTOCOL_CMD_SPECIAL
							&& response[1] == DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE
							&& response[2] == DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE_READ
							&& response[3] == 0)
						{
							int offset = 4;
							ChannelTable ct;

							for (int j = 0; j < 32; j++)
							{
								ct = new ChannelTable();

								// Frequency is read as four bytes in BitConverter's machine byte
								// order.
								ct.Frequency = System.BitConverter.ToUInt32(response, offset);
								offset += 4;
								// Only the high nibble of the fifth byte is kept: 0x30 becomes
								// BwDir 3.
								ct.BwDir = (byte) (response[offset++] >> 4);

								chanTable.Add(ct);
							}
						}
						else
							chanTable = null;
					}
					catch
					{
						chanTable = null;
					}
				}
				else
					chanTable = null;
			}
			return chanTable;
		}

		/// <summary>
		/// First clears both 32-entry ranges, then writes each of the 64 entries with a non-zero
		/// frequency as a single-entry write, so channelTables must have at least 64 elements. Once
		/// any step fails, retVal stays false and the remaining steps are skipped without sending.
		/// </summary>
		public bool WriteChannelTable(ChannelTable[] channelTables)
		{
			bool retVal = true;
			byte[] data;
			int bufferSize;
			byte respControlCode;
			ChannelTable channel;

			for (int i = 0; i < 2; i++)
			{
				if (!retVal)
					continue;

				data = new byte[DEFAULT_PACKET_SIZE];
				ConstructHeader(ref data, DIAG_PROTOCOL_CURRENT_UNIT, DIAG_PROTOCOL_CONTROL_REQ_ACK);

				bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
				data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
				data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE;
				data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE_CLEAR;
				data[bufferSize++] = (byte)(i * 32);
				data[bufferSize++] = 32;
				data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);
				
				SendData(data, bufferSize);

                respControlCode = 0;
				byte[] response = ReadResp(DIAG_PROTOCOL_CURRENT_UNIT, 0, DEFAULT_WAIT_TIME, ref respControlCode);
				if (null != response)
				{
					try
					{
						// The clear reply is accepted when a zero status comes before the echoed
						// clear action, the reverse of the order checked for the read reply.
						if (response.Length > 3 && response[0] == DIAG_PROTOCOL_CMD_SPECIAL
							&& response[1] == DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE
							&& response[2] == 0
							&& response[3] == DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE_CLEAR)
						{
							// success
							retVal = true;
						}
						else
							retVal = false;
					}
					catch
					{
						retVal = false;
					}
				}
				else
					retVal = false;
			}

			for (int i = 0; i < 64; i++)
			{
				channel = channelTables[i];
                // Entries with frequency 0 count as empty and are not sent, so after the clear
                // those slots stay cleared.
                if (!retVal || (0 == channel.Frequency))
					continue;	// Empty channel

				data = new byte[DEFAULT_PACKET_SIZE];
				ConstructHeader(ref data, DIAG_PROTOCOL_CURRENT_UNIT, DIAG_PROTOCOL_CONTROL_REQ_ACK);

				bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
				data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
				data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE;
				data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE_WRITE;
				data[bufferSize++] = (byte)i;

				// Count of entries carried by this write.
				data[bufferSize++] = 1;

				Array.Copy(BitConverter.GetBytes(channel.Frequency), 0, data, bufferSize, 4);
				bufferSize += 4;

				// Copies only the first byte of BwDir << 4; on a little-endian host that is the
				// low byte, so BwDir 3 is sent as 0x30, matching the right shift in
				// ReadChannelTable.
				Array.Copy(BitConverter.GetBytes(channel.BwDir << 4), 0, data, bufferSize, 1);
				bufferSize += 1;

				data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

				SendData(data, bufferSize);

                respControlCode = 0;
				byte[] response = ReadResp(DIAG_PROTOCOL_CURRENT_UNIT, 0, DEFAULT_WAIT_TIME, ref respControlCode);
				if (null != response)
				{
					try
					{
						if (response.Length > 2 
							&& response[0] == DIAG_PROTOCOL_CMD_SPECIAL
							&& response[1] == DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE
							&& response[2] == 0)
						{
							// success
							retVal = true;
						}
						else
							retVal = false;
					}
					catch
					{
						retVal = false;
					}
				}
				else
					retVal = false;
			}
			return retVal;
		}

		/// <summary>
		/// Sends the save action with an 8-byte password field: longer passwords are cut to 8
		/// characters, and shorter ones are followed by zeros already in the buffer. Returns the
		/// status byte at reply offset 2 when the reply echoes the command, sub-command and save
		/// action, otherwise 0.
		/// </summary>
		public byte SaveChannelTable(string password)
		{
			byte result = 0;
			byte[] data = new byte[DEFAULT_PACKET_SIZE];
			ConstructHeader(ref data, DIAG_PROTOCOL_CURRENT_UNIT, DIAG_PROTOCOL_CONTROL_REQ_ACK);

			int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
			data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE;
			data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE_SAVE;
			Array.Copy(System.Text.ASCIIEncoding.ASCII.GetBytes(password), 0, data, bufferSize, Math.Min(password.Length, 8));
			bufferSize += 8;
			data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

			// Frame dumping is suppressed for this send so the password bytes are not written to
			// the console.
			bool oldPrint = m_print;
			m_print = false;
			SendData(data, bufferSize);
			m_print = oldPrint;

            byte respControlCode = 0;
			byte[] response = ReadResp(DIAG_PROTOCOL_CURRENT_UNIT, 0, DEFAULT_WAIT_TIME, ref respControlCode);
			if (null != response)
			{
				try
				{
					if (response.Length > 3 && response[0] == DIAG_PROTOCOL_CMD_SPECIAL
						&& response[1] == DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE
						&& response[3] == DIAG_PROTOCOL_SPECIAL_CHANNEL_TABLE_SAVE)
					{
						result = response[2]; // success
					}
				}
				catch
				{
					// exception, do nothing, return error
				}
			}
			return result;
		}

		/// <summary>
		/// Reads pages 0 and 1, each holding 50 32-bit frequencies. A reply counts only if it
		/// echoes the command, sub-command, read action, a zero status and the page number at
		/// offset 4. Values start at offset 5, so a page needs 205 payload bytes. Returns a list of
		/// two ArrayLists of uint, or null if either page fails.
		/// </summary>
		public ArrayList ReadFreqHoppingTable()
		{
			ArrayList freqHopTable = new ArrayList();
			byte[] data;
			int bufferSize;
			byte respControlCode;
			
			for (int i = 0; i < 2; i++)
			{
				data = new byte[DEFAULT_PACKET_SIZE];
				ConstructHeader(ref data, DIAG_PROTOCOL_CURRENT_UNIT, DIAG_PROTOCOL_CONTROL_REQ_ACK);

				bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
				data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
				data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_FREQUENCY_HOPPING_TABLE;
				data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_FREQUENCY_HOPPING_TABLE_READ;
				data[bufferSize++] = (byte)i;

				data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);
				
				SendData(data, bufferSize);

                respControlCode = 0;
				byte[] response = ReadResp(DIAG_PROTOCOL_CURRENT_UNIT, 0, DEFAULT_WAIT_TIME, ref respControlCode);
				if (null != response)
				{
					try
					{
						if (response.Length > 3
							&& response[0] == DIAG_PROTOCOL_CMD_SPECIAL
							&& response[1] == DIAG_PROTOCOL_SPECIAL_FREQUENCY_HOPPING_TABLE
							&& response[2] == DIAG_PROTOCOL_SPECIAL_FREQUENCY_HOPPING_TABLE_READ
							&& response[3] == 0
							&& (byte) i == response[4])
						{
							int offset = 5;

							ArrayList table = new ArrayList();
							for (int j = 0; j < 50; j++)
							{
								table.Add(BitConverter.ToUInt32(response, offset));
								offset += 4;
							}

							freqHopTable.Add(table);
						}
						else
							freqHopTable = null;
					}
					catch
					{
						freqHopTable = null;
					}
				}
				else
					freqHopTable = null;
			}
			return freqHopTable;
		}

		/// <summary>
		/// freqHopTable must hold 100 values, and page i carries entries i*50 to i*50+49. Each
		/// payload is 4 + 200 = 204 bytes, giving a 214-byte frame with length byte 213 plus CRC,
		/// within DEFAULT_PACKET_SIZE. No further page is sent after a failure.
		/// </summary>
		public bool WriteFreqHoppingTable(uint[] freqHopTable)
		{
			bool retVal = true;
			byte[] data;
			int bufferSize;
			byte respControlCode;
			
			for (int i = 0; i < 2; i++)
			{
				if (!retVal)
					continue;

				data = new byte[DEFAULT_PACKET_SIZE];
				ConstructHeader(ref data, DIAG_PROTOCOL_CURRENT_UNIT, DIAG_PROTOCOL_CONTROL_REQ_ACK);

				bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
				data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
				data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_FREQUENCY_HOPPING_TABLE;
				data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_FREQUENCY_HOPPING_TABLE_WRITE;
				data[bufferSize++] = (byte)i;

				for (int j = 0; j < 50; j++)
				{
					Array.Copy(BitConverter.GetBytes(freqHopTable[i * 50 + j]), 0, data, bufferSize, 4);
					bufferSize += 4;
				}
				data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);
				
				SendData(data, bufferSize);

                respControlCode = 0;
				byte[] response = ReadResp(DIAG_PROTOCOL_CURRENT_UNIT, 0, DEFAULT_WAIT_TIME, ref respControlCode);
				if (null != response)
				{
					try
					{
						if (response.Length > 3 && response[0] == DIAG_PROTOCOL_CMD_SPECIAL
							&& response[1] == DIAG_PROTOCOL_SPECIAL_FREQUENCY_HOPPING_TABLE
							&& response[2] == 0
							&& response[3] == DIAG_PROTOCOL_SPECIAL_FREQUENCY_HOPPING_TABLE_WRITE)
						{
							// success
							retVal = true;
						}
						else
							retVal = false;
					}
					catch
					{
						retVal = false;
					}
				}
				else
					retVal = false;
			}
			return retVal;
		}

		/// <summary>
		/// Success requires a zero status followed by the echoed save action.
		/// </summary>
		public bool SaveFreqHoppingTable()
		{
			bool retVal = true;
			byte[] data = new byte[DEFAULT_PACKET_SIZE];
			ConstructHeader(ref data, DIAG_PROTOCOL_CURRENT_UNIT, DIAG_PROTOCOL_CONTROL_REQ_ACK);

			int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
			data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_FREQUENCY_HOPPING_TABLE;
			data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_FREQUENCY_HOPPING_TABLE_SAVE;
			// Extra argument byte sent after the save action.
			data[bufferSize++] = 2;
			data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

			SendData(data, bufferSize);

            byte respControlCode = 0;
			byte[] response = ReadResp(DIAG_PROTOCOL_CURRENT_UNIT, 0, DEFAULT_WAIT_TIME, ref respControlCode);
			if (null != response)
			{
				try
				{
					if (response.Length > 3 && response[0] == DIAG_PROTOCOL_CMD_SPECIAL
						&& response[1] == DIAG_PROTOCOL_SPECIAL_FREQUENCY_HOPPING_TABLE
						&& response[2] == 0
						&& response[3] == DIAG_PROTOCOL_SPECIAL_FREQUENCY_HOPPING_TABLE_SAVE)
					{
						retVal = true; // success
					}
					else
						retVal = false;
				}
				catch
				{
					retVal = false;
				}
			}
			else
				retVal = false;
			return retVal;
		}

		/// <summary>
		/// Sends no action or selection bytes, which selects the plain hop-pattern reply layout.
		/// </summary>
		public bool ReadHopPattern(ref HopPattern hopPattern)
		{
			return ReadHopPattern(ref hopPattern, 0xFF, 0xFF);
		}

		/// <summary>
		/// The reply layout depends on action. With 0xFF, the payload after a zero status holds the
		/// type, a 16-bit seed or count, the pattern size, three 16-bit fields, a 32-bit sync word
		/// and then patternSize 16-bit entries. Action 1 adds echoes of action and selection plus a
		/// 32-bit receive frequency. Action 2 carries type, size, minimum and maximum RSSI and
		/// 32-bit entries. hopPattern is replaced only on success.
		/// </summary>
		public bool ReadHopPattern(ref HopPattern hopPattern, byte action, byte selection)
		{
			byte[] data = new byte[DEFAULT_PACKET_SIZE];
			ConstructHeader(ref data, DIAG_PROTOCOL_CURRENT_UNIT, DIAG_PROTOCOL_CONTROL_REQ_ACK);

			int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
			data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_HOP_PATTERN;
			if (0xFF != action && 0xFF != selection)
			{
				data[bufferSize++] = action;
				data[bufferSize++] = selection;
			}
			data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

			SendData(data, bufferSize);

            byte respControlCode = 0;
			byte[] response = ReadResp(DIAG_PROTOCOL_CURRENT_UNIT, 0, DEFAULT_WAIT_TIME, ref respControlCode);

			if (null != response)
			{
				try
				{
					if (0xFF == action)
					{
						if (response.Length > 2 && response[0] == DIAG_PROTOCOL_CMD_SPECIAL
							&& response[1] == DIAG_PROTOCOL_SPECIAL_HOP_PATTERN
							&& response[2] == 0)
						{
							int offset = 3;
							byte type = response[offset++];
							ushort seedOrCount = BitConverter.ToUInt16(response, offset);
							offset += 2;
							byte patternSize = response[offset++];

							ushort txFreq = BitConverter.ToUInt16(response, offset);
							offset += 2;
							ushort txBC = BitConverter.ToUInt16(response, offset);
							offset += 2;
							ushort rxBW = BitConverter.ToUInt16(response, offset);
							offset += 2;
							uint syncWrd = BitConverter.ToUInt32(response, offset);
							offset += 4;

							hopPattern = new HopPattern((HopPattern.HopPatternType) type, seedOrCount, patternSize, txFreq,
								txBC, rxBW, syncWrd);

							for (int j = 0; j < patternSize; j++)
							{
								hopPattern.Pattern.Add(BitConverter.ToUInt16(response, offset));
								offset += 2;
							}

							return true;
						}
						else
							return false;
					}
					else if (0x00 == action)
					{
						// Action 0 is still sent, but the method always reports false for it.
						return false; // read action doesn't produce response
					}
					else if (0x01 == action)
					{
						// The length test covers only offset 2, while later offsets and the
						// pattern body are also read. A short reply makes BitConverter or the
						// indexer throw, and the catch returns false.
						if (response.Length > 2 && response[0] == DIAG_PROTOCOL_CMD_SPECIAL
							&& response[1] == DIAG_PROTOCOL_SPECIAL_HOP_PATTERN
							&& response[2] == 0
							&& action == response[3]
							&& selection == response[4])
						{
							int offset = 5;
							byte type = response[offset++];
							ushort seedOrCount = BitConverter.ToUInt16(response, offset);
							offset += 2;
							byte patternSize = response[offset++];

							ushort txFreq = BitConverter.ToUInt16(response, offset);
							offset += 2;
							ushort txBC = BitConverter.ToUInt16(response, offset);
							offset += 2;
							ushort rxBW = BitConverter.ToUInt16(response, offset);
							offset += 2;
							uint syncWrd = BitConverter.ToUInt32(response, offset);
							offset += 4;
							uint rxFreq = BitConverter.ToUInt32(response, offset);
							offset += 4;

							hopPattern = new HopPattern((HopPattern.HopPatternType) type, seedOrCount, patternSize, txFreq,
								txBC, rxBW, syncWrd, rxFreq);

							for (int j = 0; j < patternSize; j++)
							{
								hopPattern.Pattern.Add(BitConverter.ToUInt16(response, offset));
								offset += 2;
							}

							return true;
						}
						else
							return false;
					}
					else if (0x02 == action)
					{
						if (response.Length > 2 && response[0] == DIAG_PROTOCOL_CMD_SPECIAL
							&& response[1] == DIAG_PROTOCOL_SPECIAL_HOP_PATTERN
							&& response[2] == 0
							&& action == response[3]
							&& selection == response[4])
						{
							int offset = 5;
							byte type = response[offset++];
							byte patternSize = response[offset++];
							uint minRssi = BitConverter.ToUInt32(response, offset);
							offset += 4;
							uint maxRssi = BitConverter.ToUInt32(response, offset);
							offset += 4;

							hopPattern = new HopPattern((HopPattern.HopPatternType) type, patternSize, minRssi, maxRssi);

							for (int j = 0; j < patternSize; j++)
							{
								hopPattern.Pattern.Add(BitConverter.ToUInt32(response, offset));
								offset += 4;
							}

							return true;
						}
						else
							return false;
					}
					else
						return false;
				}
				catch
				{
					return false;
				}
			}
			else
				return false;
		}

		/// <summary>
		/// Chooses the procedure by address. The directly connected unit gets download, arm and
		/// flash. The broadcast address gets unacknowledged preload, download and CRC check, each
		/// repeated broadcastTimes. Any other address gets the acknowledged remote procedure with
		/// status polling. broadcastTimes matters only for broadcast.
		/// </summary>
		public bool UpgradeRadio(byte[] ua, string filename, UpdateStatusCallbackType updateFunc, int broadcastTimes)
		{
			if (Utils.ByteArraysEqual(ua, DIAG_PROTOCOL_CURRENT_UNIT))
				return UpgradeRadioLocal(filename, updateFunc, DEFAULT_WAIT_TIME);
			else if (Utils.ByteArraysEqual(ua, DIAG_PROTOCOL_BROADCAST_UNIT))
				return UpgradeRadioBroadcast(filename, updateFunc, DEFAULT_WAIT_TIME, broadcastTimes);
            else
                return UpgradeRadioRemote(ua, filename, updateFunc, DEFAULT_WAIT_TIME);
		}

		/// <summary>
		/// Returns the reply bytes after the five echoed bytes (command, sub-command, status,
		/// action, selection), or null if any echo differs.
		/// </summary>
		public byte[] ProcessNoiseRssi(byte[] ua, byte action, byte selection)
		{
			byte[] data = new byte[DEFAULT_PACKET_SIZE];
			ConstructHeader(ref data, ua, DIAG_PROTOCOL_CONTROL_REQ_ACK);

			int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
			data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_NOISE_RSSI;
			data[bufferSize++] = action;
			data[bufferSize++] = selection;
			data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

			SendData(data, bufferSize);

            return ReadNoiseRssiResp(ua, action, selection, DEFAULT_WAIT_TIME);
		}

		/// <summary>
		/// Sent as a write with commandId as the parameter id and commandCode as a one-byte value;
		/// both ints are cut to their low byte. Success needs only a valid reply.
		/// </summary>
		public bool LoadFactorySetting(byte[] ua, int commandId, int commandCode)
		{
			byte[] data = new byte[DEFAULT_PACKET_SIZE];
			ConstructHeader(ref data, ua, DIAG_PROTOCOL_CONTROL_REQ_ACK);

			int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			data[bufferSize++] = DIAG_PROTOCOL_CMD_WRITE;
			data[bufferSize++] = (byte)commandId;
			data[bufferSize++] = (byte)commandCode;
			data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

			SendData(data, bufferSize);

			return Read(DEFAULT_WAIT_TIME);
		}

		/// <summary>
		/// The password is sent as ASCII followed by a zero terminator, and a null password sends
		/// only the terminator. The status byte is at reply offset 12: 0 means logged in, 1, 2,
		/// 0x10 and 22 map to the fixed messages below, and any other value is reported by number.
		/// </summary>
		public bool SubmitLoginPassword(string password, ref string errorMsg)
		{
			byte[] data = new byte[DEFAULT_PACKET_SIZE];
			ConstructHeader(ref data, DIAG_PROTOCOL_CURRENT_UNIT, DIAG_PROTOCOL_CONTROL_REQ_ACK);

			int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			data[bufferSize++] = DIAG_PROTOCOL_CMD_LOGIN;
			data[bufferSize++] = DIAG_PROTOCOL_LOGIN_LOGIN;
			data[bufferSize++] = DIAG_PROTOCOL_LOGIN_LOGIN_SUBMIT_LOGIN;
			if (null != password)
			{
				Array.Copy(ASCIIEncoding.ASCII.GetBytes(password), 0, data, bufferSize, password.Length);
				bufferSize += password.Length;
			}
			data[bufferSize++] = 0; // terminating empty string (terminate password)
			data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

			// Frame dumping is suppressed around the send so the password does not reach the
			// console.
			bool oldPrint = m_print;
			m_print = false;
			SendData(data, bufferSize);
			m_print = oldPrint;

			bool retVal = false;
			if (Read(DEFAULT_WAIT_TIME))
			{
				if (readBuffer.Length > 12)
				{
					byte errorCode = readBuffer[12];
					if (0 == errorCode)
					{
						retVal = true;
					}
					else if (1 == errorCode)
					{
						errorMsg = "Invalid Size, please try again.";
					}
					else if (0x10 == errorCode)
					{
						errorMsg = "Unknown Command, please try again.";
					}
					else if (2 == errorCode)
					{
						errorMsg = "Login Invalid, please try again.";
					}
					else if (22 == errorCode)
					{
						errorMsg = "5 Login Attempts made, the device will be locked for 10 minutes.";
					}
					else
					{
						errorMsg = "Unknown error code " + errorCode.ToString();
					}
				}
				else
				{
					errorMsg = "Invalid response message length";
				}
			}
			else
			{
				errorMsg = "No or invalid response";
			}
			return retVal;
		}

        /// <summary>
        /// Sends a read with no parameter id to the directly connected unit and takes the unit's
        /// address from bytes 1-6 of the reply.
        /// </summary>
        public byte[] QueryCurrentUA(UpdateStatusCallbackType updateFunc)
        {
			byte[] data = new byte[DEFAULT_PACKET_SIZE];
			
			ConstructHeader(ref data, DIAG_PROTOCOL_CURRENT_UNIT, DIAG_PROTOCOL_CONTROL_REQ_ACK);

			int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			data[bufferSize++] = DIAG_PROTOCOL_CMD_READ;
			data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

			SendData(data, bufferSize);

            // The reply must reach at least byte 6 so the full address can be copied.
            if (Read(DEFAULT_WAIT_TIME) && readBuffer.Length >= DIAG_PROTOCOL_UA_OFFSET + UA_LEN)
            {
                byte[] ua = new byte[UA_LEN];
                Array.Copy(readBuffer, DIAG_PROTOCOL_UA_OFFSET, ua, 0, UA_LEN);
                return ua;
            }
            else
            {
                updateFunc("No or invalid response");
            }

            // On failure this returns the shared static array itself, not a copy.
            return DIAG_PROTOCOL_CURRENT_UNIT;
        }

		/// <summary>
		/// Broadcasts a read of the operating-mode attribute (13) and the address attribute (0x50)
		/// three times, then collects everything that arrives. Replies that arrive during the six
		/// seconds of sleeping stay in the transport's receive buffer and are collected by
		/// ReadBroadcast along with later ones. Returns an empty list when nothing usable arrives.
		/// </summary>
		public List<DiscoveryInfo> RequestDiscovery(UpdateStatusCallbackType updateFunc)
		{
			List<DiscoveryInfo> discoveryList = new List<DiscoveryInfo>();
			byte[] data = new byte[DEFAULT_PACKET_SIZE];
			
			ConstructHeader(ref data, DIAG_PROTOCOL_BROADCAST_UNIT, DIAG_PROTOCOL_CONTROL_REQ_ACK);

			int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			data[bufferSize++] = DIAG_PROTOCOL_CMD_READ;
			data[bufferSize++] = DIAG_PROTOCOL_DISCOVERY_OP_MODE; // operating mode attribute
			data[bufferSize++] = DIAG_PROTOCOL_DISCOVERY_UA; // unique addr attribute
			data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

            // Bursty broadcasts
			SendData(data, bufferSize);
			System.Threading.Thread.Sleep(1000);
			SendData(data, bufferSize);
			System.Threading.Thread.Sleep(1000);
			SendData(data, bufferSize);
			System.Threading.Thread.Sleep(4000);

			// ReadBroadcast listens for the whole two seconds rather than stopping after the first
			// frame.
			if (ReadBroadcast(DEFAULT_WAIT_TIME))
			{
				discoveryList = ParseDiscovery();
            }

            return discoveryList;
		}

		/// <summary>
		/// Drains only the TCP stream; in serial mode it does nothing.
		/// </summary>
		public void Flush()
		{
			if (IsIpDiagMode)
            {
				if (tcpclnt.Connected)
				{
					if (stm.DataAvailable)
					{
						int size = tcpclnt.Available;
						byte[] tmp_readBuffer = new byte[size];
						int readcount = stm.Read(tmp_readBuffer, 0, size);
					}
				}
            }
		}

        /// <summary>
        /// Unlike Read, keeps collecting for the whole waitTime into a 65535-byte buffer and stores
        /// the bytes without a CRC check, because several frames arrive back to back.
        /// ParseDiscovery later splits them by their length bytes. Exceptions inside the loop are
        /// ignored and polling continues until the time runs out.
        /// </summary>
        private bool ReadBroadcast(int waitTime)
        {
            bool retVal = false;

			int totalRead = 0;
			byte[] tmpBuf = new byte[65535];

			int tickCount = Environment.TickCount;

			if (IsIpDiagMode)
            {
				if (tcpclnt.Connected)
				{
					int bytesRead = 0;
					while ((Environment.TickCount - tickCount) < waitTime)
					{
						try
						{
							bytesRead = tcpclnt.Available;
							if (0 == bytesRead)
							{
								System.Threading.Thread.Sleep(accessDelay);
								// Sleeps accessDelay ms and pumps the UI message loop so the
								// window stays responsive while waiting.
								Application.DoEvents();
							}
							else
							{
								byte[] readBuf = new byte[bytesRead];
								bytesRead = stm.Read(readBuf, 0, bytesRead);
								// Bytes beyond the buffer's capacity are dropped instead of being
								// copied past its end.
								int copyCount = Math.Min(bytesRead, tmpBuf.Length - totalRead);
								Buffer.BlockCopy(readBuf, 0, tmpBuf, totalRead, copyCount);
								totalRead += copyCount; // how many bytes were read in this loop?
							}
						}
						catch
						{
						}
					}
				}
			}
			else
			{
				if (comport.IsOpen)
				{
					int bytesRead = 0;
					while ((Environment.TickCount - tickCount) < waitTime)
					{
						try
						{
							bytesRead = comport.BytesToRead;
							if (0 == bytesRead)
							{
								System.Threading.Thread.Sleep(accessDelay);
								Application.DoEvents();
							}
							else
							{
								byte[] readBuf = new byte[bytesRead];
								bytesRead = comport.Read(readBuf, 0, bytesRead);
								int copyCount = Math.Min(bytesRead, tmpBuf.Length - totalRead);
								Buffer.BlockCopy(readBuf, 0, tmpBuf, totalRead, copyCount);
								totalRead += copyCount; // how many bytes were read in this loop?
							}
						}
						catch
						{
						}
					}
				}
			}

			if (totalRead > 0)
			{
				if (m_print) Print("<<", tmpBuf, totalRead);

				readBuffer = new byte[totalRead];
				Array.Copy(tmpBuf, readBuffer, totalRead);
				// An access-denied control code at offset 9 of the first frame discards everything
				// that was collected.
				if (!CheckAccessDenied(readBuffer))
					retVal = true;
				else
				{
					readBuffer = new byte[0];
					accessDenied = true;
				}
			}
			else
				readBuffer = new byte[0];
            return retVal;
        }

		private bool Read()
		{
			return Read(DEFAULT_WAIT_TIME);
		}

		/// <summary>
		/// Polls the active transport until a whole frame is present, the 256-byte buffer is full
		/// or waitTime ms pass. Returns true only for a CRC-valid frame that is not denied, and
		/// stores it without its CRC in readBuffer. Otherwise readBuffer is empty.
		/// </summary>
		private bool Read(int waitTime)
		{
            bool retVal = false;

            int totalRead = 0;
			byte[] tmpBuf = new byte[DEFAULT_PACKET_SIZE];
			int expectBufSize = 0;

			int tickCount = Environment.TickCount;

			if (IsIpDiagMode)
            {
				if (tcpclnt.Connected)
				{
					int bytesRead = 0;
					expectBufSize = 0;
					while ((Environment.TickCount - tickCount) < waitTime)
					{
						try
						{
							bytesRead = tcpclnt.Available;
							if (0 == bytesRead)
							{
								System.Threading.Thread.Sleep(accessDelay);
								Application.DoEvents();
							}
							else
							{
                                byte[] readBuf = new byte[bytesRead];
								bytesRead = stm.Read(readBuf, 0, bytesRead);
								int copyCount = Math.Min(bytesRead, tmpBuf.Length - totalRead);
								Buffer.BlockCopy(readBuf, 0, tmpBuf, totalRead, copyCount);
								totalRead += copyCount; // how many bytes were read in this loop?

								if (0 == expectBufSize)
									expectBufSize = tmpBuf[DIAG_PROTOCOL_LEN_OFFSET];
								// A frame is complete at length byte + 3 bytes: the bytes it
								// counts, the length byte itself and two CRC bytes. A reply with
								// length byte 13 stops reading once 16 bytes have arrived.
								if ((expectBufSize + 3) <= totalRead || totalRead >= tmpBuf.Length)
								{	// exit if packet received?
									break;
								}
							}
						}
						catch
						{
						}
					}
                }
			}
			else
			{
				if (comport.IsOpen)
				{
					int bytesRead = 0;
					expectBufSize = 0;
					while ((Environment.TickCount - tickCount) < waitTime)
					{
						try
						{
							bytesRead = comport.BytesToRead;
							if (0 == bytesRead)
							{
								System.Threading.Thread.Sleep(accessDelay);
								Application.DoEvents();
							}
							else
							{
								byte[] readBuf = new byte[bytesRead];
								bytesRead = comport.Read(readBuf, 0, bytesRead);
								int copyCount = Math.Min(bytesRead, tmpBuf.Length - totalRead);
								Buffer.BlockCopy(readBuf, 0, tmpBuf, totalRead, copyCount);
								totalRead += copyCount; // how many bytes were read in this loop?

								if (0 == expectBufSize)
									expectBufSize = tmpBuf[DIAG_PROTOCOL_LEN_OFFSET];
								if ((expectBufSize + 3) <= totalRead || totalRead >= tmpBuf.Length)
								{	// exit if packet received?
									break;
								}
							}
						}
						catch
						{
						}
					}
				}
			}

			if (totalRead > 0)
			{
				if (m_print) Print("<<", tmpBuf, totalRead);

				// The CRC covers every byte except the last two, which hold the received CRC high
				// byte first. For a 16-byte frame, bytes 0-13 are summed and bytes 14 and 15 form
				// the value compared.
				crc_16 crc = new crc_16();
				crc.crcInit(CRC_INIT);
				int i = 0;
				for (i = 0; i < totalRead - 2; i++)
					crc.crc_addvalue(tmpBuf[i]);
		
				ushort calcCrc = crc.crcGet();
				ushort recvCrc = (ushort)(tmpBuf[i] * 256 + tmpBuf[i + 1]);
				if (calcCrc != recvCrc)
				{ 
					readBuffer = new byte[0];
				}
				else
				{
					readBuffer = new byte[totalRead - 2];
					Array.Copy(tmpBuf, readBuffer, totalRead - 2);

					// A denied frame is emptied and sets accessDenied, so the caller sees the same
					// false result as a timeout.
					if (!CheckAccessDenied(readBuffer))
						retVal = true;
					else
					{
						readBuffer = new byte[0];
						accessDenied = true;
					}
				}
			}	// only perform check if bytes available to read
			else
				readBuffer = new byte[0];

            return retVal;
		}

		/// <summary>
		/// Stamps the next sequence number into bytes 7-8 before computing the CRC, so the CRC
		/// covers it. The frame goes to the active transport and is skipped silently if that
		/// transport is not connected or open. Errors are shown in a message box rather than
		/// thrown, so callers go on to Read and see no reply.
		/// </summary>
		private void SendData(byte[] buffer, int count)
		{
            try
            {
                // BitConverter writes the ushort in machine byte order, low byte first on
                // little-endian hosts.
                byte[] magic = BitConverter.GetBytes(GetNextMagicNumber());
                Array.Copy(magic, 0, buffer, DIAG_PROTOCOL_MAGIC_OFFSET, magic.Length);

				crc_16 crc = new crc_16();
				crc.crcInit(CRC_INIT);
				for (int i = 0; i < count; i++)
					crc.crc_addvalue(buffer[i]);
				
				ushort crcValue = crc.crcGet();

				byte[] writeBuffer = new byte[count + 2];
				Array.Copy(buffer, writeBuffer, count);
				// The CRC is appended high byte first, the order Read expects on received frames.
				writeBuffer[count] = (byte)((crcValue >> 8) & 0xFF); 
				writeBuffer[count + 1] = (byte) (crcValue & 0xFF);

				if (m_print) Print(">>", writeBuffer, writeBuffer.Length);

                if (IsIpDiagMode)
                {
					if (tcpclnt.Connected)
					{
						stm.Write(writeBuffer, 0, writeBuffer.Length);
					}
                }
				else
				{
					if (comport.IsOpen)
					{
						comport.Write(writeBuffer, 0, writeBuffer.Length);
					}
				}
				// The fixed pause after each write runs only when no exception occurred.
				System.Threading.Thread.Sleep(DIAG_ACCESS_DELAY);
			}
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
		}

		/// <summary>
		/// Relies on enum names of the form B followed by the rate: B115200 becomes "115200" and
		/// then 115200.
		/// </summary>
		public static int convertBaudRateEnumToInt(BaudRate enum_rate) 
		{
			string str = enum_rate.ToString();
			str = str.Remove(0, 1);
			return Convert.ToInt32(str);
		}

		/// <summary>
		/// The search has no break, so when several options share a value the last one's Display is
		/// returned; an unmatched value comes back unchanged.
		/// </summary>
		private string convertValueToReadable(string value, RadioAttributeOption[] array_values)
		{
			string result = value;

			foreach (RadioAttributeOption option in array_values)
			{
				if (option.Value == value)
					result = option.Display;
			}

			return result;
		}

		/// <summary>
		/// data is one record: the parameter id followed by parameterSize value bytes. A mismatched
		/// id returns an empty string. For every type except struct, a length other than
		/// parameterSize + 1 also returns an empty string, as does an int size other than 1, 2 or
		/// 4.
		/// </summary>
		private string ParseParamResult(byte[] data, byte parameterId, byte parameterSize, RadioAttributeOption[] array_values, RadioAttribute.AttributeTypeEnum attributeType)
		{
			string result = "";

			if (data[0] == parameterId)
			{
				if (attributeType == RadioAttribute.AttributeTypeEnum.A_INT)
				{
					if (data.Length != parameterSize + 1)
						return result;

					// store retrieved data into result string
					switch (parameterSize)
					{
						case 1:
							result = data[1].ToString();
							break;
						case 2:
							// Multi-byte integers use BitConverter's machine byte order: bytes
							// 0x10 0x27 read as 10000 on a little-endian host.
							result = BitConverter.ToUInt16(data, 1).ToString();
							break;
						case 4:
							result = BitConverter.ToUInt32(data, 1).ToString();
							break;
					}
				}
				else if (attributeType == RadioAttribute.AttributeTypeEnum.A_STRING)
				{
					if (data.Length != parameterSize + 1)
						return result;

					for (int i = 0; i < parameterSize; i++)
					{
						result += Convert.ToChar(data[i + 1]);
					}
				}
				else if (attributeType == RadioAttribute.AttributeTypeEnum.A_COMBO)
				{
					if (data.Length != parameterSize + 1)
						return result;

					// Combo values are one byte. The option whose Value equals its decimal text
					// supplies the display text; otherwise the number itself is returned.
					string sValue = data[1].ToString();
					foreach (RadioAttributeOption option in array_values)
					{
						if (option.Value == sValue)
						{
							result = option.Display;
							break;
						}
					}
					if ("" == result)
						result = data[1].ToString();
				}
				else if (attributeType == RadioAttribute.AttributeTypeEnum.A_HEX)
				{
					if (data.Length != parameterSize + 1)
						return result;

					StringBuilder sb = new StringBuilder(parameterSize * 2);
					for (int i = 0; i < parameterSize; i++)
					{
						// Each byte is inserted at the front, so the most significant byte prints
						// first: bytes 0x34 0x12 become "1234".
						sb.Insert(0, data[i + 1].ToString("X2"));
					}
					result = sb.ToString();
				}
				else if (attributeType == RadioAttribute.AttributeTypeEnum.A_STRUCT)
				{
					// Struct bytes are shown in wire order with no length check. If data is
					// shorter than parameterSize + 1, the indexer throws.
					StringBuilder sb = new StringBuilder(parameterSize * 2);
					for (int i = 0; i < parameterSize; i++)
					{
						sb.Append(data[i + 1].ToString("X2"));
					}
					result = sb.ToString();
				}
			}
			return result;
		}

		/// <summary>
		/// Builds one id-plus-value record, the inverse of ParseParamResult. Integer text that does
		/// not parse or does not fit throws from Convert, and an int size other than 1, 2 or 4
		/// leaves the value bytes zero.
		/// </summary>
		private byte[] ConstructWriteParameter(string value, byte parameterId, byte parameterSize, RadioAttributeOption[] array_values, RadioAttribute.AttributeTypeEnum attributeType) 
		{
			byte[] data = new byte[1 + parameterSize];
			data[0] = parameterId;

			if (attributeType == RadioAttribute.AttributeTypeEnum.A_INT)
			{
                byte[] tmp;
				switch (parameterSize)
				{
					case 1:
                        data[1] = Convert.ToByte(value);
						break;
					case 2:
                        ushort tmp16 = Convert.ToUInt16(value);
                        tmp = BitConverter.GetBytes(tmp16);
                        Array.Copy(tmp, 0, data, 1, parameterSize);
						break;
					case 4:
						uint tmp32 = Convert.ToUInt32(value);
						tmp = BitConverter.GetBytes(tmp32);
                        Array.Copy(tmp, 0, data, 1, parameterSize);
						break;
				}
			}
			else if (attributeType == RadioAttribute.AttributeTypeEnum.A_COMBO)
			{
                byte byteValue;
                // A numeric string is accepted as the raw value, but a matching display text
                // overrides it. If neither matches, the value byte stays 0.
                if (byte.TryParse(value, out byteValue))
                    data[1] = byteValue;

				foreach (RadioAttributeOption option in array_values)
				{
					if (option.Display == value)
					{
						data[1] = System.Convert.ToByte(option.Value);
						break;
					}
				}
			}
			else if (attributeType == RadioAttribute.AttributeTypeEnum.A_STRING)
			{
				// Strings are sized from the value plus a zero terminator, ignoring parameterSize.
				data = new byte[1 + value.Length + 1];
				data[0] = parameterId;
				for (int i = 0; i < value.Length; i++)
				{
					data[1 + i] = Convert.ToByte(value[i]);
				}
				data[data.Length - 1] = 0;
			}
			else if (attributeType == RadioAttribute.AttributeTypeEnum.A_HEX)
			{
				// Pads or truncates the text to two hex digits per byte and stores the pairs in
				// reverse. With size 2, "ABC" becomes "0ABC" and is stored as 0xBC then 0x0A,
				// which ParseParamResult shows again as "0ABC". Non-hex digits make Convert throw.
				value = value.PadLeft(parameterSize * 2, '0');
				if (value.Length > parameterSize * 2) value = value.Substring(0, parameterSize * 2);
				for (int i = 0; i < parameterSize; i++)
				{
					data[1 + parameterSize - 1 - i] = Convert.ToByte(value.Substring(i * 2, 2), 16);
				}
			}
			return data;
		}

		/// <summary>
		/// Reverse of convertValueToReadable with the same rule: the last matching Display wins,
		/// and unmatched text is returned unchanged.
		/// </summary>
		private string convertReadableToValue(string readable, RadioAttributeOption[] array_values)
		{
			string result = readable;

			foreach (RadioAttributeOption option in array_values)
			{
				if (option.Display == readable )
					result = option.Value;
			}

			return result;
		}

		/// <summary>
		/// A normal reply counts as success once its first byte is the write command. An error
		/// reply with control code 8 carries pairs of parameter id and ErrorCode after the command
		/// byte. Each pair is named through parameterIds and attributeNames, joined with commas and
		/// passed to updateFunc. For ids [5, 7], names ["A", "B"] and pair 7, 2 the message is "B -
		/// ParameterOutOfRange".
		/// </summary>
		private bool ParseWriteRespResult(byte respControlCode, byte[] result, ArrayList parameterIds, ArrayList attributeNames, UpdateStatusCallbackType updateFunc)
		{
			bool retVal = true;
			if (result.Length == 0 || result[0] != DIAG_PROTOCOL_CMD_WRITE)
				return false; // command field doesn't match

			if (respControlCode == DIAG_PROTOCOL_CONTROL_RESP_ERR)
			{
				string errors = "";
				// A trailing odd byte is ignored, because each step needs both an id and a code.
				for (int i = 1; i + 1 < result.Length; i += 2)
				{
					byte id = result[i];
					int index = parameterIds.IndexOf(id);
					ErrorCode errValue = (ErrorCode) result[i + 1];
					errors += string.Format("{0} - {1},", (-1 == index ? "Unknown" : (string) attributeNames[index]), 
						errValue);
				}
				if (errors.Length > 0) 
					errors = errors.Substring(0, errors.Length - 1);

				updateFunc(errors);
				retVal = false;
			}
			return retVal;
		}

		/// <summary>
		/// Walks the reply once in request order. For each requested id, if the byte at the current
		/// position is that id, it copies up to ParameterSize + 1 bytes, parses them, stores the
		/// value and moves past the record. An id missing from the reply leaves the position
		/// unchanged for the next id. Returns true once the command byte matches and reports how
		/// many values were read.
		/// </summary>
		private bool ParseReadRespResult(byte[] result, ArrayList parameterIds, UpdateStatusCallbackType updateFunc)
		{
			int i = 1;
			bool retVal = true;

			if (result.Length == 0 || result[0] != DIAG_PROTOCOL_CMD_READ)
				return false; // command field doesn't match

			int count = 0;
			foreach (byte id in parameterIds)
			{
				string key = null;
				foreach (RadioAttribute ra in radionetwork._RadioTemplate.RadioAttributes)
				{
					if (id == ra.ParameterID)
					{
						key = ra.AttributeName;
						if ((i < result.Length) && (result[i] == ra.ParameterID))
						{
							byte[] tmpBuf = new byte[ra.ParameterSize + 1];
							// A truncated last record is parsed with the shorter size copyLen - 1,
							// so the length test in ParseParamResult passes. An int with a size
							// other than 1, 2 or 4 then comes back empty.
							int copyLen = Math.Min(tmpBuf.Length, result.Length - i);
							Array.Copy(result, i, tmpBuf, 0, copyLen);

							RadioAttributeOption[] tmpOptions = (RadioAttributeOption[]) ra.OptionList.ToArray(typeof(RadioAttributeOption));
							string attrValue = ParseParamResult(tmpBuf, ra.ParameterID, (byte) (copyLen - 1), tmpOptions, ra.AttributeType);

							if (attrValue.Length > 0)
							{
								// Names containing Temperature, Rssi or Noise have their parsed
								// value converted through Utils before it is stored.
								if (ra.AttributeName.Contains("Temperature"))
									attrValue = Utils.GetTemperature(attrValue).ToString();
								else if (ra.AttributeName.Contains("Rssi") || ra.AttributeName.Contains("Noise"))
									attrValue = Utils.GetRSSI(attrValue).ToString();
							}
							attributes.Add(ra.AttributeName, attrValue);
							i += ra.ParameterSize + 1;
							++count;
							break;
						}
					}
				}
			}
			updateFunc(string.Format("Read {0} of {1} parameters", count, parameterIds.Count));
			return retVal;
		}

		/// <summary>
		/// Writes only the address and control code. The caller fills the length byte and payload,
		/// and SendData fills the sequence number. ua must hold at least UA_LEN bytes.
		/// </summary>
		private void ConstructHeader(ref byte[] buffer, byte[] ua, byte controlCode)
		{
            Array.Copy(ua, 0, buffer, DIAG_PROTOCOL_UA_OFFSET, UA_LEN);
            buffer[DIAG_PROTOCOL_CONTROL_CODE_OFFSET] = controlCode;
		}

		/// <summary>
		/// Strings go through ReadStringResp because their reply length is not taken from the
		/// template.
		/// </summary>
		private bool ProcessReadStringAttribute(byte[] ua, string attributeName, byte parameterId, int waitTime, UpdateStatusCallbackType updateFunc)
		{
			byte[] data = new byte[DEFAULT_PACKET_SIZE];
			ConstructHeader(ref data, ua, DIAG_PROTOCOL_CONTROL_REQ_ACK);

			int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			data[bufferSize++] = DIAG_PROTOCOL_CMD_READ;
			data[bufferSize++] = parameterId;
			data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

			SendData(data, bufferSize);

			// handle string formats differently!
			string response = ReadStringResp(ua, parameterId, waitTime);
            // The response is stored under attributeName before it is checked.
            attributes.Add(attributeName, response);
			if (null != response)
			{	// success
				return true;
			}
			else
			{
				updateFunc("No or invalid response");
				return false;
			}
		}

		/// <summary>
		/// Single-parameter read for struct attributes. The reply is parsed by the same
		/// ParseReadRespResult as batched reads, using a one-element id list.
		/// </summary>
		private bool ProcessReadAttribute(byte[] ua, string attributeName, byte parameterId, int expRespSize, int waitTime, UpdateStatusCallbackType updateFunc)
		{
			byte[] response = null;
			byte[] data = new byte[DEFAULT_PACKET_SIZE];
			ConstructHeader(ref data, ua, DIAG_PROTOCOL_CONTROL_REQ_ACK);

			int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			data[bufferSize++] = DIAG_PROTOCOL_CMD_READ;
			data[bufferSize++] = parameterId;
			data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);
			
			SendData(data, bufferSize);

            byte respControlCode = 0;
            response = ReadResp(ua, expRespSize + 1, waitTime, ref respControlCode);
			if (response != null)
			{	// success
				ArrayList parameterIds = new ArrayList();
				parameterIds.Add(parameterId);

				return ParseReadRespResult(response, parameterIds, updateFunc);
			}
			else
			{
				updateFunc("No or invalid response");
				return false;
			}
		}

		/// <summary>
		/// Sends one request listing all batched ids after the read command, so n ids give an n + 1
		/// byte payload and a length byte of 10 + n. The local readBuffer holds only the request
		/// payload and hides the field of the same name.
		/// </summary>
		private bool ProcessReadAttributes(byte[] ua, List<string> attributeNames, ArrayList parameterIds, int expRespSize, int waitTime, UpdateStatusCallbackType updateFunc)
		{
			byte[] response = null;

			byte[] readBuffer = new byte[parameterIds.Count + 1];
			readBuffer[0] = DIAG_PROTOCOL_CMD_READ;
			Array.Copy((byte[])parameterIds.ToArray(typeof(byte)), 0, readBuffer, 1, parameterIds.Count);

			byte[] data = ConstructRequest(ua, readBuffer);
			
			SendData(data, data.Length);

            byte respControlCode = 0;
            response = ReadResp(ua, expRespSize + 1, waitTime, ref respControlCode);
			if (response != null)
			{	// success
                return ParseReadRespResult(response, parameterIds, updateFunc);
			}
			else
			{
				updateFunc("No or invalid response");
				return false;
			}
		}

		/// <summary>
		/// Puts the write command in front of the batched id+value records and sends them as one
		/// frame. The control code is passed on so an error reply can be reported per parameter.
		/// </summary>
		private bool ProcessWriteAttributes(byte[] ua, byte[] buffer, int bufferSize, ArrayList parameterIds, ArrayList attributeNames, int waitTime, UpdateStatusCallbackType updateFunc)
		{
			byte[] response = null;

			byte[] writeBuf = new byte[bufferSize + 1];
			writeBuf[0] = DIAG_PROTOCOL_CMD_WRITE;
			Array.Copy(buffer, 0, writeBuf, 1, bufferSize);

			byte[] data = ConstructRequest(ua, writeBuf);
			
			SendData(data, data.Length);

            byte respControlCode = 0;
            response = ReadResp(ua, parameterIds.Count + 1, waitTime, ref respControlCode);
			if (response != null)
			{	// success
				return ParseWriteRespResult(respControlCode, response, parameterIds, attributeNames, updateFunc);
			}
			else
			{
				updateFunc("No or invalid response");
				return false;
			}
		}

		private bool ProcessWriteStringAttribute(byte[] ua, string key, string value, byte parameterId, byte parameterSize, int waitTime, UpdateStatusCallbackType updateFunc)
		{
			byte[] response = null;
			// With parameterSize 0, the buffer is the command, the id, the characters and one zero
			// terminator, value.Length + 3 bytes. Otherwise it is a fixed field of parameterSize
			// bytes, truncated or zero-padded: size 8 with "abc" gives command, id, 'a', 'b', 'c'
			// and five zeros.
			int bufferSize = (parameterSize == 0 ? value.Length + 3 : parameterSize + 2);
			byte[] tmpBuf = new byte[bufferSize];
			tmpBuf[0] = DIAG_PROTOCOL_CMD_WRITE;
			tmpBuf[1] = parameterId;
			Array.Copy(ASCIIEncoding.ASCII.GetBytes(value), 0, tmpBuf, 2, (parameterSize == 0 ? value.Length : Math.Min(value.Length, parameterSize)));

			byte[] data = ConstructRequest(ua, tmpBuf);

			SendData(data, data.Length);

            byte respControlCode = 0;
            response = ReadResp(ua, 2, waitTime, ref respControlCode);
			if (response != null)
			{	// success
                ArrayList parameterIds = new ArrayList();
                parameterIds.Add(parameterId);
                ArrayList attributeNames = new ArrayList();
                attributeNames.Add(key);

                return ParseWriteRespResult(respControlCode, response, parameterIds, attributeNames, updateFunc);
			}
			else
			{
				updateFunc("No or invalid response");
				return false;
			}
		}

		private bool ProcessWriteAttribute(byte[] ua, string key, string value, byte parameterId, byte parameterSize, int waitTime, UpdateStatusCallbackType updateFunc)
		{
			byte[] response = null;
			int bufferSize = (parameterSize == 0 ? value.Length + 3 : parameterSize + 2);
			byte[] tmpBuf = new byte[bufferSize];
			tmpBuf[0] = DIAG_PROTOCOL_CMD_WRITE;
			tmpBuf[1] = parameterId;
			// Struct text is packed two digits per byte in text order, not reversed as for A_HEX:
			// "0A1B" becomes 0x0A 0x1B. Digits beyond the field and a trailing odd digit are
			// dropped, and unfilled bytes stay zero.
			for (int i = 0; i + 1 < value.Length && 2 + i / 2 < bufferSize; i += 2)
				tmpBuf[2 + i / 2] = Convert.ToByte(value.Substring(i, 2), 16);

			byte[] data = ConstructRequest(ua, tmpBuf);

			SendData(data, data.Length);

            byte respControlCode = 0;
            response = ReadResp(ua, 2, waitTime, ref respControlCode);
			if (response != null)
			{	// success
                ArrayList parameterIds = new ArrayList();
                parameterIds.Add(parameterId);
                ArrayList attributeNames = new ArrayList();
                attributeNames.Add(key);

                return ParseWriteRespResult(respControlCode, response, parameterIds, attributeNames, updateFunc);
			}
			else
			{
				updateFunc("No or invalid response");
				return false;
			}
		}

		// This function constructs the payload of a frame (not including CRC)
		private byte[] ConstructRequest(byte[] ua, byte[] payload)
		{
			// The frame is exactly header plus payload, so a 3-byte payload gives 13 bytes and a
			// length byte of 12.
			byte[] retVal = new byte[DIAG_PROTOCOL_PAYLOAD_OFFSET + payload.Length];
			ConstructHeader(ref retVal, ua, DIAG_PROTOCOL_CONTROL_REQ_ACK);
			Array.Copy(payload, 0, retVal, DIAG_PROTOCOL_PAYLOAD_OFFSET, payload.Length);
			retVal[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(retVal.Length - 1);
			return retVal;
		}

        /// <summary>
        /// Returns the payload, starting at offset 10 with the command byte, of a CRC-valid reply
        /// with control code 0 or 8 from the expected unit; otherwise null. controlCode is set
        /// before the address check, so it holds the reply's code even when null comes back for a
        /// wrong address.
        /// </summary>
        private byte[] ReadResp(byte[] ua, int expRespSize, int waitTime, ref byte controlCode)
        {
			if (!Read(waitTime))
                return null;
            int bufferSize = readBuffer.Length;
			if (bufferSize < DIAG_PROTOCOL_PAYLOAD_OFFSET)
                return null; // header length failed

            if ((readBuffer[DIAG_PROTOCOL_CONTROL_CODE_OFFSET] != DIAG_PROTOCOL_CONTROL_RESP) && (readBuffer[DIAG_PROTOCOL_CONTROL_CODE_OFFSET] != DIAG_PROTOCOL_CONTROL_RESP_ERR))
                return null; // unexpected control code

            controlCode = readBuffer[DIAG_PROTOCOL_CONTROL_CODE_OFFSET];
            if (!PacketUAMatch(ua))
                return null;    // packet UA doesn't match!
            
            byte[] response = new byte[readBuffer.Length - DIAG_PROTOCOL_PAYLOAD_OFFSET];
			Array.Copy(readBuffer, DIAG_PROTOCOL_PAYLOAD_OFFSET, response, 0, readBuffer.Length - DIAG_PROTOCOL_PAYLOAD_OFFSET);

            return response;
        }

		private string ReadStringResp(byte[] ua, byte parameterId, int waitTime)
		{
			if (!Read(waitTime))
				return null;
			int bufferSize = readBuffer.Length;
			if (bufferSize <= DIAG_PROTOCOL_PAYLOAD_OFFSET)
				return null; // header length failed

			if (readBuffer[DIAG_PROTOCOL_CONTROL_CODE_OFFSET] != DIAG_PROTOCOL_CONTROL_RESP)
				return null; // unexpected control code

			if (!PacketUAMatch(ua))
				return null;    // packet UA doesn't match!

			int offset = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			// check to see if command field is read
			if (readBuffer[offset++] != DIAG_PROTOCOL_CMD_READ)
				return null;

			if (readBuffer[offset++] != parameterId)
				return null;

			// Every remaining byte is decoded as UTF-8, so a zero terminator sent by the radio
			// stays in the returned string.
			string response = System.Text.Encoding.UTF8.GetString(readBuffer, offset, bufferSize - offset);
			return response;
		}

		private byte[] ReadNoiseRssiResp(byte[] ua, byte action, byte selection, int waitTime)
		{
			if (!Read(waitTime))
				return null;
			int bufferSize = readBuffer.Length;
			// At least the 10-byte header and the five echo bytes checked below must be present.
			if (bufferSize < DIAG_PROTOCOL_PAYLOAD_OFFSET + 5)
				return null; // header length failed

			if (readBuffer[DIAG_PROTOCOL_CONTROL_CODE_OFFSET] != DIAG_PROTOCOL_CONTROL_RESP)
				return null; // unexpected control code

			if (!PacketUAMatch(ua))
				return null;    // packet UA doesn't match!

			int offset = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			// check to see if command field is special
			if (readBuffer[offset++] != DIAG_PROTOCOL_CMD_SPECIAL)
				return null;

			if (readBuffer[offset++] != DIAG_PROTOCOL_SPECIAL_NOISE_RSSI)
				return null;

			if (readBuffer[offset++] != 0)
				return null;

			if (readBuffer[offset++] != action)
				return null;

			if (readBuffer[offset++] != selection)
				return null;

			byte[] respBuf = new byte[bufferSize - offset];
			Array.Copy(readBuffer, offset, respBuf, 0, respBuf.Length);
			return respBuf;
		}

		/// <summary>
		/// No acknowledgements are requested or read, so nothing confirms receipt. Instead each
		/// step is repeated broadcastTimes times, one second apart, and fixed 60-second waits
		/// follow preload and CRC check in place of status polling. Blank segments are skipped, and
		/// arm and flash are not sent.
		/// </summary>
		private bool UpgradeRadioBroadcast(string filename, UpdateStatusCallbackType updateFunc, int ackWaitTime, int broadcastTimes)
		{
			bool success = true;
			string stage = "Broadcast Upgrade Start...";
			bool ackRequired = false;

			// After a failure the loops send nothing but still sleep one second per remaining
			// iteration.
			for (int i = 0; i < broadcastTimes; i++)
			{
				if (success)
					success = UpgradeActionPreload(DIAG_PROTOCOL_BROADCAST_UNIT, ref stage, updateFunc, ackWaitTime, ackRequired);
				System.Threading.Thread.Sleep(1000);
			}

			if (success)
				SleepTimer("Wait for preload...", ref stage, updateFunc, DEFAULT_READ_STATUS_TIMEOUT);

			for (int i = 0; i < broadcastTimes; i++)
			{
				if (success)
					success = UpgradeActionDownload(DIAG_PROTOCOL_BROADCAST_UNIT, filename, true, ref stage, updateFunc, ackWaitTime, 
						ackRequired);
				System.Threading.Thread.Sleep(1000);
			}

			for (int i = 0; i < broadcastTimes; i++)
			{
				if (success)
					success = UpgradeActionCrcCheck(DIAG_PROTOCOL_BROADCAST_UNIT, ref stage, updateFunc, ackWaitTime, ackRequired);
				System.Threading.Thread.Sleep(1000);
			}

			if (success)
				SleepTimer("Wait for crc check...", ref stage, updateFunc, DEFAULT_READ_STATUS_TIMEOUT);

			if (success)
				updateFunc("Broadcast Firmware Upgrade Preload, Download and CRC Check Completed");
			else
				updateFunc("Broadcast Firmware Upgrade Failed at " + stage);
			return success;
		}

		/// <summary>
		/// Reads the upgrade status first and stops unless no CRC check, preload or upgrade is in
		/// progress or scheduled. If the status already shows a finished CRC check with
		/// CRCcheckResult clear, preload, download and CRC check are skipped. Otherwise it
		/// preloads, polls until preload is done, downloads with blank segments skipped, runs the
		/// CRC check and polls until that is done with CRCcheckResult clear. Arm and flash follow
		/// in every successful case.
		/// </summary>
		private bool UpgradeRadioRemote(byte[] ua, string filename, UpdateStatusCallbackType updateFunc, int ackWaitTime)
		{
			bool success = true;
			string stage = "Upgrade Start...";
			bool skipDownloadBlanks = true;

			UpgradeStatus readStatus = UpgradeStatus.Cleared;
			UpgradeStatus statusCheckMask = UpgradeStatus.CRCcheckInProgress | UpgradeStatus.flashPreloadInProgress | UpgradeStatus.upgradeScheduled;
			UpgradeStatus expectResult = UpgradeStatus.Cleared;
			success = UpgradeReadStatus(ua, "Initial check...", ref stage, updateFunc, ref readStatus, ackWaitTime);
			if (success)
				success = ((readStatus & statusCheckMask) == expectResult);

			bool ackRequired = true;
			// read status
			if (success)
			{
				// The mask includes CRCcheckResult, which must be clear to match, so a finished
				// check with that bit set still triggers a fresh download.
				statusCheckMask = UpgradeStatus.CRCcheckDone | UpgradeStatus.CRCcheckInProgress | UpgradeStatus.CRCcheckResult | UpgradeStatus.upgradeScheduled;
				expectResult = UpgradeStatus.CRCcheckDone;

				if ((readStatus & statusCheckMask) != expectResult)
				{
					// do not perform flash and crc, if already done so
					if (success)
						success = UpgradeActionPreload(ua, ref stage, updateFunc, ackWaitTime, ackRequired);

					statusCheckMask = UpgradeStatus.flashPreloadDone | UpgradeStatus.flashPreloadInProgress;
					expectResult = UpgradeStatus.flashPreloadDone;
					// Waits 30 s, then polls every 5 s until 60 s after the start, about six
					// reads.
					if (success)
						success = UpgradeReadStatus(ua, "After preload...", ref stage, updateFunc, ref readStatus, statusCheckMask, expectResult, 30000,
									DEFAULT_READ_STATUS_TIMEOUT, DEFAULT_READ_STATUS_INTERVAL);

					if (success)
						success = UpgradeActionDownload(ua, filename, skipDownloadBlanks, ref stage, updateFunc, ackWaitTime, ackRequired);

					if (success)
						success = UpgradeActionCrcCheck(ua, ref stage, updateFunc, ackWaitTime, ackRequired);

					statusCheckMask = UpgradeStatus.CRCcheckDone | UpgradeStatus.CRCcheckInProgress | UpgradeStatus.CRCcheckResult;
					expectResult = UpgradeStatus.CRCcheckDone;
					// Here the first status request follows a 5 s wait, and polling continues for
					// the rest of the 60 s window.
					if (success)
						success = UpgradeReadStatus(ua, "After crc check...", ref stage, updateFunc, ref readStatus, statusCheckMask, expectResult, DEFAULT_READ_STATUS_INTERVAL,
							DEFAULT_READ_STATUS_TIMEOUT, DEFAULT_READ_STATUS_INTERVAL);
				}
			}

			if (success)
				success = UpgradeActionArm(ua, ref stage, updateFunc, ackWaitTime, ackRequired);

			if (success)
				success = UpgradeActionFlash(ua, ref stage, updateFunc, ackWaitTime, ackRequired);

			if (success)
				updateFunc("Firmware Upgrade Completed");
			else
				updateFunc("Firmware Upgrade Failed at " + stage);
			return success;
		}

		/// <summary>
		/// Downloads every segment including blanks, then arms and flashes. The directly connected
		/// unit gets no preload, CRC check or status polling.
		/// </summary>
		private bool UpgradeRadioLocal(string filename, UpdateStatusCallbackType updateFunc, int ackWaitTime)
		{
			bool success = true;
			string stage = "Upgrade Start...";

			bool ackRequired = true;

			if (success)
				success = UpgradeActionDownload(DIAG_PROTOCOL_CURRENT_UNIT, filename, false, ref stage, updateFunc, ackWaitTime, ackRequired);
            // Frame dumping stays switched on after the download, even if it was off before the
            // call.
            m_print = true;

			if (success)
				success = UpgradeActionArm(DIAG_PROTOCOL_CURRENT_UNIT, ref stage, updateFunc, ackWaitTime, ackRequired);

			if (success)
				success = UpgradeActionFlash(DIAG_PROTOCOL_CURRENT_UNIT, ref stage, updateFunc, ackWaitTime, ackRequired);

			if (success)
				updateFunc("Please wait for the modem to flash and reboot.");
			else
				updateFunc("Firmware Upgrade Failed at " + stage);
			return success;
		}

		/// <summary>
		/// Each action step sends one special command and waits for its acknowledgement. On failure
		/// it records which acknowledgement failed in stage, so the caller's final message names
		/// that step.
		/// </summary>
		private bool UpgradeActionPreload(byte[] ua, ref string stage, UpdateStatusCallbackType updateFunc, int waitTime, bool ackRequired)
		{
			byte[] data = new byte[DEFAULT_PACKET_SIZE];
			bool success = false;

			stage = "Schedule preload command...";
			updateFunc(stage);
            byte controlCode = ackRequired ? DIAG_PROTOCOL_CONTROL_REQ_ACK : DIAG_PROTOCOL_CONTROL_REQ_NACK;
			ConstructHeader(ref data, ua, controlCode);

			int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
			data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_FLASH_UPGRADE;
			data[bufferSize++] = DIAG_PROTOCOL_UPGRADE_PRELOAD;
			data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

			SendData(data, bufferSize);

			stage = "Waiting for ack from preload command...";
			updateFunc(stage);
			
			success = UpgradeReadAck(ua, DIAG_PROTOCOL_UPGRADE_PRELOAD, waitTime, ackRequired);
			if (!success)
			{
				stage = string.Format("Ack failed after preload command...");
			}

			return success;
		}

		/// <summary>
		/// The file length must equal an entry of MHCoder.MAX_DATA_SIZE, and that entry's index
		/// becomes the type id for block decoding. Each 128-byte segment is sent with its 16-bit
		/// number, giving a 133-byte payload and a length byte of 142. A short trailing segment
		/// ends the loop with failure. With skipBlank true, segments that decode to all 0xFF are
		/// not sent but still use up a number.
		/// </summary>
		private bool UpgradeActionDownload(byte[] ua, string filename, bool skipBlank, ref string stage, UpdateStatusCallbackType updateFunc, int waitTime, 
			bool ackRequired)
		{
			bool oldPrint = m_print;
			byte[] data = new byte[DEFAULT_PACKET_SIZE];
			bool success = false;

			// perform actual firmware upgrade
			stage = "Download to RAM...";
			updateFunc(stage);
            byte controlCode = ackRequired ? DIAG_PROTOCOL_CONTROL_REQ_ACK : DIAG_PROTOCOL_CONTROL_REQ_NACK;

			byte[] fileSegment = new byte[DIAG_PROTOCOL_UPGRADE_SEG_SIZE];
			FileStream s = File.OpenRead(filename);
			BinaryReader br = new BinaryReader(s);

			ushort segNo = 0;
			// Used only in progress messages; a 32768-byte file gives 256.
			int totalSegNo = (int) (s.Length / DIAG_PROTOCOL_UPGRADE_SEG_SIZE);

			// Validate the firmware upgrade file length and determine the upgrade type
			int flashUpgradeTypeId = -1;
			for (int i = 0; i < MHCoder.MHCoder.MAX_DATA_SIZE.Length; i++)
			{
				if (s.Length == MHCoder.MHCoder.MAX_DATA_SIZE[i])
				{
					flashUpgradeTypeId = i;
					break;
				}
			}

			if (-1 == flashUpgradeTypeId)
			{
				stage = "Firmware file size invalid";
				success = false;
			}
			else
			{
				do
				{
					fileSegment = br.ReadBytes(DIAG_PROTOCOL_UPGRADE_SEG_SIZE);
					if (fileSegment.Length <= 0)
						break; // done?

					if (fileSegment.Length != DIAG_PROTOCOL_UPGRADE_SEG_SIZE)
					{ 
						success = false;
						break;
					}

					if (!CheckIsBlank(flashUpgradeTypeId, fileSegment, segNo) || !skipBlank)
					{
						ConstructHeader(ref data, ua, controlCode);

						int dataSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
						data[dataSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
						data[dataSize++] = DIAG_PROTOCOL_SPECIAL_FLASH_UPGRADE;
						data[dataSize++] = DIAG_PROTOCOL_UPGRADE_DOWNLOAD;

						success = false;

						byte[] segNoArr = BitConverter.GetBytes(segNo);
						Array.Copy(segNoArr, 0, data, dataSize, segNoArr.Length);
						dataSize += segNoArr.Length;

						Array.Copy(fileSegment, 0, data, dataSize, fileSegment.Length);
						dataSize += fileSegment.Length;
						data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(dataSize - 1);

					    int tryCounter = 0;
					    bool retryCond = false;
					    // Up to three sends of the same frame. SendData stamps a new sequence
					    // number into it on each retry.
					    do
					    {
					        ++tryCounter;
					        SendData(data, dataSize);

					        stage = string.Format("Waiting for ack from download segment {0} to RAM...", segNo);
					        success = UpgradeReadAck(ua, DIAG_PROTOCOL_UPGRADE_DOWNLOAD, waitTime, ackRequired);
	                        retryCond = !success && (tryCounter < 3);
	                    } while (retryCond);
									
						if (!success)
						{
							stage = string.Format("Ack failed after download segment {0} to RAM...", segNo);
							break;
						}
					}
					++segNo;
					// Only the first three segments are dumped; the print setting is restored from
					// oldPrint at the end.
					if (m_print && (segNo > 3))
						m_print = false;
					// Progress is reported every 20 segments.
					if (segNo % DIAG_ACCESS_DELAY == 0)
					{
						stage = string.Format("Downloading segment #{0}/{1}...", segNo, totalSegNo);
						updateFunc(stage);
					}

				} while (fileSegment.Length > 0);
			}

			br.Close();
			s.Close();

			m_print = oldPrint;
			return success;
		}

		/// <summary>
		/// UpgradeRadioRemote reads the outcome of the check from the status flags afterwards.
		/// </summary>
		private bool UpgradeActionCrcCheck(byte[] ua, ref string stage, UpdateStatusCallbackType updateFunc, int waitTime, bool ackRequired)
		{
			byte[] data = new byte[DEFAULT_PACKET_SIZE];
			bool success = false;

			stage = "Schedule crc check command...";
			updateFunc(stage);

            byte controlCode = ackRequired ? DIAG_PROTOCOL_CONTROL_REQ_ACK : DIAG_PROTOCOL_CONTROL_REQ_NACK;
			ConstructHeader(ref data, ua, controlCode);

			int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
			data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_FLASH_UPGRADE;
			data[bufferSize++] = DIAG_PROTOCOL_UPGRADE_CRC_CHECK;
			data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

			SendData(data, bufferSize);

			stage = "Waiting for ack from crc check command...";
			updateFunc(stage);

			success = UpgradeReadAck(ua, DIAG_PROTOCOL_UPGRADE_CRC_CHECK, waitTime, ackRequired);
			if (!success)
			{
				stage = string.Format("Ack failed after crc command...");
			}

			return success;
		}

		/// <summary>
		/// The arm payload is the special command, sub-command, action and the two magic bytes.
		/// </summary>
		private bool UpgradeActionArm(byte[] ua, ref string stage, UpdateStatusCallbackType updateFunc, int waitTime, bool ackRequired)
		{
			byte[] data = new byte[DEFAULT_PACKET_SIZE];
			bool success = false;

			stage = "Schedule arm command...";
			updateFunc(stage);

            byte controlCode = ackRequired ? DIAG_PROTOCOL_CONTROL_REQ_ACK : DIAG_PROTOCOL_CONTROL_REQ_NACK;
			ConstructHeader(ref data, ua, controlCode);

			int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
			data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_FLASH_UPGRADE;
			data[bufferSize++] = DIAG_PROTOCOL_UPGRADE_ARM;
			Array.Copy(DIAG_PROTOCOL_UPGRADE_MAGIC, 0, data, bufferSize, DIAG_PROTOCOL_UPGRADE_MAGIC.Length);
			bufferSize += DIAG_PROTOCOL_UPGRADE_MAGIC.Length;
			data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

			SendData(data, bufferSize);

			stage = "Waiting for ack from arm command...";
			updateFunc(stage);

			success = UpgradeReadAck(ua, DIAG_PROTOCOL_UPGRADE_ARM, waitTime, ackRequired);
			if (!success)
			{
				stage = string.Format("Ack failed after arm command...");
			}
			return success;
		}

		/// <summary>
		/// Last step of the local and remote paths.
		/// </summary>
		private bool UpgradeActionFlash(byte[] ua, ref string stage, UpdateStatusCallbackType updateFunc, int waitTime, bool ackRequired)
		{
			byte[] data = new byte[DEFAULT_PACKET_SIZE];
			bool success = false;

			stage = "Schedule flash upgrade command...";
			updateFunc(stage);

            byte controlCode = ackRequired ? DIAG_PROTOCOL_CONTROL_REQ_ACK : DIAG_PROTOCOL_CONTROL_REQ_NACK;
			ConstructHeader(ref data, ua, controlCode);

			int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
			data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_FLASH_UPGRADE;
			data[bufferSize++] = DIAG_PROTOCOL_UPGRADE_FLASH;
			data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

			SendData(data, bufferSize);

			stage = "Waiting for ack from flash upgrade command...";
			updateFunc(stage);

			success = UpgradeReadAck(ua, DIAG_PROTOCOL_UPGRADE_FLASH, waitTime, ackRequired);
			
			if (!success)
			{
				stage = string.Format("Ack failed after flash upgrade command...");
			}
			return success;
		}

		/// <summary>
		/// With ackRequired false it returns true without reading, which is how broadcast steps
		/// proceed. Otherwise a reply needs at least 14 bytes (header plus command, sub-command,
		/// status and action), control code 0, the expected address, a zero status and the echoed
		/// action.
		/// </summary>
		private bool UpgradeReadAck(byte[] ua, byte actionId, int waitTime, ref UpgradeStatus status, bool ackRequired)
		{
			if (!ackRequired)
				return true;
			if (!Read(waitTime))
				return false;

			int bufferSize = readBuffer.Length;
			if (bufferSize < 14)
				return false; // ack message length failed

			if (readBuffer[DIAG_PROTOCOL_CONTROL_CODE_OFFSET] != DIAG_PROTOCOL_CONTROL_RESP)
				return false; // unexpected control code

			if (!PacketUAMatch(ua))
				return false;    // packet UA doesn't match!

			int offset = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			// check to see if command field is FLASH_UPGRADE
			if (readBuffer[offset++] != DIAG_PROTOCOL_CMD_SPECIAL)
				return false;

			if (readBuffer[offset++] != DIAG_PROTOCOL_SPECIAL_FLASH_UPGRADE)
				return false;

			if (readBuffer[offset++] != DIAG_PROTOCOL_RESP_SUCCESS)
				return false;

			if (readBuffer[offset++] != actionId)
				return false;

			// For a status read, the byte after the action is stored when present; otherwise
			// status keeps the caller's value.
			if (DIAG_PROTOCOL_UPGRADE_READ_STATUS == actionId && offset < bufferSize)
				status = (UpgradeStatus) readBuffer[offset];

			return true; // assume success here
		}

		private bool PacketUAMatch(byte[] ua)
		{
			// make sure reply ua matches request ua
            byte[] readUa = new byte[UA_LEN];
			// A request sent to DIAG_PROTOCOL_CURRENT_UNIT accepts any reply address; any other
			// request needs reply bytes 1-6 to equal it.
			if (!Utils.ByteArraysEqual(ua, DIAG_PROTOCOL_CURRENT_UNIT))
			{
                Array.Copy(readBuffer, DIAG_PROTOCOL_UA_OFFSET, readUa, 0, UA_LEN);
                if (!Utils.ByteArraysEqual(readUa, ua))
                {
					return false;
                }
			}
			return true;
		}

		private bool UpgradeReadAck(byte[] ua, byte actionId, int waitTime, bool ackRequired)
		{
			UpgradeStatus result = UpgradeStatus.Cleared;
			// Discards the status byte for actions other than status reads.
			return UpgradeReadAck(ua, actionId, waitTime, ref result, ackRequired);
		}
		
		/// <summary>
		/// One acknowledged status request. On success readStatus holds the flags; on failure stage
		/// is set to the generic no-response text.
		/// </summary>
		private bool UpgradeReadStatus(byte[] ua, string preStage, ref string stage, UpdateStatusCallbackType updateFunc, ref UpgradeStatus readStatus, int waitTime)
		{
			bool success = false;

			stage = string.Format("{0}Request upgrade status...", preStage);
			updateFunc(stage);
			byte[] data = new byte[DEFAULT_PACKET_SIZE];
			ConstructHeader(ref data, ua, DIAG_PROTOCOL_CONTROL_REQ_ACK);

			int bufferSize = DIAG_PROTOCOL_PAYLOAD_OFFSET;
			data[bufferSize++] = DIAG_PROTOCOL_CMD_SPECIAL;
			data[bufferSize++] = DIAG_PROTOCOL_SPECIAL_FLASH_UPGRADE;
			data[bufferSize++] = DIAG_PROTOCOL_UPGRADE_READ_STATUS;
			data[DIAG_PROTOCOL_LEN_OFFSET] = (byte)(bufferSize - 1);

			SendData(data, bufferSize);

			stage = string.Format("{0}Waiting for upgrade status...", preStage);
			updateFunc(stage);
			success = UpgradeReadAck(ua, DIAG_PROTOCOL_UPGRADE_READ_STATUS, waitTime, ref readStatus, true);
			if (!success)
				stage = "No or invalid response";

			return success;
		}

		// mask status and match status should use regular and and or operators, not xor / xnor
		private bool UpgradeReadStatus(byte[] ua, string preStage, ref string stage, UpdateStatusCallbackType updateFunc, ref UpgradeStatus readStatus, 
			UpgradeStatus maskStatus, UpgradeStatus matchStatus, int waitTime1, int waitTime2, int readInterval)
		{
			bool success = false;

			// startTime is taken before the initial sleep, so waitTime1 counts toward waitTime2.
			// readTime starts one interval in the past, so the first status request goes out right
			// after the sleep.
			int startTime = Environment.TickCount;
			int readTime = startTime - readInterval;
			SleepTimer(string.Format("{0}Wait before read status...", preStage), ref stage, updateFunc, waitTime1);
			do
			{
				if ((Environment.TickCount - readTime) > readInterval)
				{
					readTime = Environment.TickCount;

					if (UpgradeReadStatus(ua, preStage, ref stage, updateFunc, ref readStatus, DEFAULT_WAIT_TIME))
					{
						// The masked flags must equal matchStatus exactly, so any bit inside the
						// mask that is absent from matchStatus must be clear.
						if ((readStatus & maskStatus) == matchStatus)
						{
							success = true;
							break;
						}
						else
						{
							stage = string.Format("{0}Status invalid {1}", preStage, readStatus.ToString());
						}
					}
				}
				// Between checks the loop sleeps 200 ms and pumps UI events; a new request goes
				// out only after readInterval ms.
				System.Threading.Thread.Sleep(200);
				Application.DoEvents();
			}
			while ((Environment.TickCount - startTime) < waitTime2);

			return success;
		}

		/// <summary>
		/// Blocks for waitTime ms in 200 ms steps while reporting a seconds countdown. With
		/// waitTime 60000 and 200 ms elapsed it shows (59800 / 1000) + 1 = 60.
		/// </summary>
		private void SleepTimer(string message, ref string stage, UpdateStatusCallbackType updateFunc, int waitTime)
		{
			stage = message;
			updateFunc(stage);

			int tickCount = Environment.TickCount;
			do
			{
				System.Threading.Thread.Sleep(200);
				stage = message;
				updateFunc(string.Format("{0}{1}{2}", stage, ((waitTime - (Environment.TickCount - tickCount)) / 1000) + 1, Environment.NewLine));
				Application.DoEvents();
			}
			while ((Environment.TickCount - tickCount) < waitTime);
		}

		/// <summary>
		/// Decodes each of the segment's eight 16-byte blocks with MHCoder, using the absolute
		/// block number seqNo * 8 + i, so segment 3 covers blocks 24 to 31. The segment is blank
		/// only if every decoded block is all 0xFF. A buffer that is not 128 bytes counts as blank.
		/// </summary>
		private bool CheckIsBlank(int flashUpgradeTypeId, byte[] buffer, ushort seqNo)
		{
			bool isEmptyData = true;
			if (!(buffer.Length == DIAG_PROTOCOL_UPGRADE_SEG_SIZE))
			{
				isEmptyData = true;
			}
			else
			{
				MHCoder.MHCoder mhCoder = new MHCoder.MHCoder();
				byte[] tmpByte = new byte[BYTES_IN_BLOCK];
				for (int i = 0; i < BLOCKS_IN_SEG; ++i)
				{
					Array.Copy(buffer, (i * BYTES_IN_BLOCK), tmpByte, 0, BYTES_IN_BLOCK);
					tmpByte = mhCoder.Decode(flashUpgradeTypeId, tmpByte, (seqNo * 8 + i));
					
					if (!isEmptyBlock(tmpByte))
					{
						isEmptyData = false;
						break;
					}
				}
			}
			return isEmptyData;
		}

        /// <summary>
        /// A frame counts as denied when its control code byte is 0x18; buffers too short to
        /// contain that byte do not.
        /// </summary>
        private bool CheckAccessDenied(byte[] buffer)
        {
            bool retVal = false;
            if (buffer.Length > DIAG_PROTOCOL_CONTROL_CODE_OFFSET && buffer[DIAG_PROTOCOL_CONTROL_CODE_OFFSET] == 0x18)
                retVal = true;
            return retVal;
        }

		/// <summary>
		/// Also true for an empty array, since no byte differs from 0xFF.
		/// </summary>
		private bool isEmptyBlock(byte[] data)
		{
			bool isEmptyBlock = true;
			for (int i = 0; i < data.Length; i++)
			{
				if ((byte) 0xFF != data[i])
				{
					isEmptyBlock = false;
					break;
				}
			}
			return isEmptyBlock;
		}

		/// <summary>
		/// Walks the concatenated replies by their length bytes. A frame with length byte 15 that
		/// fits in the rest of the buffer is parsed, and anything else is skipped by its own length
		/// + 3. A length-15 frame cut short at the end is skipped by 18, which ends the loop.
		/// </summary>
		private List<DiscoveryInfo> ParseDiscovery()
		{
			List<DiscoveryInfo> discoveryList = new List<DiscoveryInfo>();
			
			// break apart the frame
			int i = 0;
			byte pktSize = 0;
			byte[] buffer;
			byte[] tmpUA = new byte[UA_LEN];
			ushort magicNo = 0;
			string opMode = string.Empty;

			while (i < readBuffer.Length)
			{
				pktSize = readBuffer[i];
				if (((DIAG_PROTOCOL_DISCOVERY_PKT_SIZE == (pktSize + 3)) && (readBuffer.Length - i >= DIAG_PROTOCOL_DISCOVERY_PKT_SIZE)))
				{
					buffer = new byte[DIAG_PROTOCOL_DISCOVERY_PKT_SIZE];
					Array.Copy(readBuffer, i, buffer, 0, DIAG_PROTOCOL_DISCOVERY_PKT_SIZE);

					if (ParseDiscoveryPacket(buffer, ref tmpUA, ref magicNo, ref opMode))
					{
						DiscoveryInfo discoveryInfo = new DiscoveryInfo(Utils.ByteArrayToString(tmpUA), string.Empty, string.Empty, magicNo, string.Empty,
							string.Empty, opMode, string.Empty);
						// Each parsed frame becomes one entry; frames are not de-duplicated, so a
						// unit that answered several broadcasts can appear more than once.
						discoveryList.Add(discoveryInfo);
					}

					i += DIAG_PROTOCOL_DISCOVERY_PKT_SIZE;
				}
				else
				{
					i += pktSize + 3;
				}
			}
			return discoveryList;
		}

		// return true if successfully parsed
		private bool ParseDiscoveryPacket(byte[] buffer, ref byte[] ma, ref ushort ua, ref string opMode)
		{
			// ma receives the frame's six-byte address and ua the two-byte value of the address
			// attribute. Offset 11 holds the operating-mode id and 12 its value, which
			// ParseParamResult maps through the template's options. i then jumps to payload offset
			// 4, byte 14, past the value and the address attribute id. Without an operating-mode
			// attribute in the template, i stays 1 and opMode keeps its previous value.
			int i = 1;
			byte[] arrValue = new byte[2];
			Array.Copy(buffer, DIAG_PROTOCOL_UA_OFFSET, ma, 0, UA_LEN);
			Array.Copy(buffer, DIAG_PROTOCOL_PAYLOAD_OFFSET + i, arrValue, 0, arrValue.Length);
			
			foreach (RadioAttribute ra in radionetwork._RadioTemplate.RadioAttributes)
			{
				if (ra.ParameterID == DIAG_PROTOCOL_DISCOVERY_OP_MODE)
				{
					RadioAttributeOption[] tmpOptions = (RadioAttributeOption[]) ra.OptionList.ToArray(typeof(RadioAttributeOption));
					opMode = ParseParamResult(arrValue, buffer[DIAG_PROTOCOL_PAYLOAD_OFFSET + i], sizeof(byte), tmpOptions, RadioAttribute.AttributeTypeEnum.A_COMBO);
					i += 3; // increment past both attr
					break;
				}
			}

			Array.Copy(buffer, DIAG_PROTOCOL_PAYLOAD_OFFSET + i, arrValue, 0, 2);
			// Little-endian: bytes 0x34 0x12 give 0x1234.
			ua = (ushort) (arrValue[0] + arrValue[1] * 256);

			return true;
		}

		/// <summary>
		/// Pre-increments the shared counter, so the first frame sent carries 1.
		/// </summary>
		private ushort GetNextMagicNumber()
		{
			try
			{
				++m_magicNumber;
			}
			catch (OverflowException)
			{
				m_magicNumber = 0;
			}
			return m_magicNumber;
		}

		/// <summary>
		/// Writes the header, then count bytes as two-digit hex separated by spaces on one console
		/// line.
		/// </summary>
		private void Print(string header, byte[] buffer, int count)
		{
			Console.Write(header);
			for (int i = 0; i < count; i++)
			{
				Console.Write("{0:X2} ", buffer[i]);
			}
			Console.WriteLine();
		}
	};
}
