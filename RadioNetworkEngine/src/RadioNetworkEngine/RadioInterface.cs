/*
 * Drives a radio over either a serial port or a TCP socket, using one of two protocols chosen by
 * the network's SerialMethod: line-based AT commands or a binary diagnostic protocol. Each
 * diagnostic exchange builds a frame (length byte, two unit-address bytes, command byte, payload),
 * sends it through SendData, sleeps for accessDelay, then calls Read, which leaves the reply in
 * readBuffer; AT replies go to readstring instead. Attribute reads and writes look up an attribute
 * by name in the radio template to find its commands and vector list, then encode or decode values
 * as vector/value byte pairs. Successful attribute reads and writes are cached in two sorted lists
 * split by network level. OpenConnection must succeed before any exchange, and in AT mode
 * CloseConnection commits settings and leaves command mode before closing the port.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;

using Utilities = DalleTro.RadioNetworkEngine.Utils;

namespace DalleTro.RadioNetworkEngine
{
    /// <summary>
    /// Every exchange goes through the shared fields readBuffer, readstring and accessDelay, and no
    /// locking is done around them.
    /// </summary>
    public class RadioInterface
    {
        #region constants declaration

        /// <summary>
        /// Serial settings used in diagnostic mode whatever the network's own serial settings are;
        /// those apply only to AT mode. Together they give 115200 baud, 8 data bits, no parity and
        /// one stop bit.
        /// </summary>
        private BaudRate default_baudrate = BaudRate.B115200;
        private int default_databits = 8;
        private Parity default_parity = Parity.None;
        private StopBits default_stopbits = StopBits.One;

        //AT Command
        private const string AT_COMMIT_WRITE_COMMAND = "at&w";
        /// <summary>
        /// Factory-reset AT command; ResetRadioToDefault appends a single digit from 1 to 9 to it.
        /// </summary>
        private const string AT_RESET_TO_DEFAULT_COMMAND = "at&f";

        //Diagnostic protocol
        private const int DIAG_PROTOCOL_LEN_OFFSET = 0;
        /// <summary>
        /// Frame layout: byte 0 holds the number of bytes that follow it, so a 5-byte frame starts
        /// with 4; the unit address comes next, high byte first; byte 3 is the command.
        /// </summary>
        private const int DIAG_PROTOCOL_UA_OFFSET = 1; //1 and 2
        /// <summary>
        /// Index of the command byte; text replies are copied from the byte after it.
        /// </summary>
        private const int DIAG_PROTOCOL_DATA_OFFSET = 3;

        /// <summary>
        /// Most replies carry the request command plus this value in byte 3, so a request with
        /// command 44 is answered with 144. Replies to the parameter command 20 are checked against
        /// 100 itself.
        /// </summary>
        private const int DIAG_PROTOCOL_PARAMETER_ID = 100;
        /// <summary>
        /// Reset command byte. The same value 255 also pads short upgrade segments and is the
        /// payload of the channel-table reset.
        /// </summary>
        private const int DIAG_PROTOCOL_RESET_COMMAND = 255;
        private const int DIAG_PROTOCOL_RESET_TO_DEFAULT_COMMAND = 47;
        /// <summary>
        /// Parameter command: its payload is a list of vector bytes, and its reply is a list of
        /// vector/value pairs.
        /// </summary>
        private const int DIAG_PROTOCOL_PARAMETER_COMMAND = 20;
        /// <summary>
        /// The two vectors whose values together form the unit address, with the high byte taken
        /// from the first (see QueryCurrentUA).
        /// </summary>
        private const int DIAG_PROTOCOL_VECTOR_UA1 = 26;
        private const int DIAG_PROTOCOL_VECTOR_UA2 = 27;

        private const int DIAG_PROTOCOL_REQUEST_FIRMWARE_VERSION = 40;
        private const int DIAG_PROTOCOL_REQUEST_SERIAL_NUMBER = 41;
        private const int DIAG_PROTOCOL_REQUEST_FREQ_COMMAND = 44;
        private const int DIAG_PROTOCOL_NETWORK_DISCOVERY_COMMAND = 45;
        private const int DIAG_PROTOCOL_REQUEST_MODEL_NAME = 57;
        private const int DIAG_PROTOCOL_ROUTING_TABLE_COMMAND = 62;
        private const int DIAG_PROTOCOL_NETWORK_UPGRADE_COMMAND = 65;
        private const int DIAG_PROTOCOL_SET_FREQ_COMMAND = 82;
        private const int DIAG_PROTOCOL_SAVE_FREQ_COMMAND = 83;
        private const int DIAG_PROTOCOL_REPEATER_COMMAND = 84;
        private const int DIAG_PROTOCOL_REQUEST_CHANNEL_TABLE_COMMAND = 92;

        /// <summary>
        /// Action byte that follows DIAG_PROTOCOL_NETWORK_UPGRADE_COMMAND.
        /// UpgradeRadioInDiagProtocol runs the actions in the order clear, download, CRC, arm,
        /// flash, then clear again, and each ack echoes its action in byte 4.
        /// </summary>
        private const int DIAG_PROTOCOL_UPGRADE_ACTION_CLEAR = 0;
        private const int DIAG_PROTOCOL_UPGRADE_ACTION_DOWNLOAD = 1;
        private const int DIAG_PROTOCOL_UPGRADE_ACTION_ARM = 2;
        private const int DIAG_PROTOCOL_UPGRADE_ACTION_FLASH = 3;
        private const int DIAG_PROTOCOL_UPGRADE_ACTION_CRC = 4;
        /// <summary>
        /// Sent high byte first with the arm action, so 6001 becomes the bytes 23 and 113.
        /// </summary>
        private const ushort DIAG_PROTOCOL_UPGRADE_MAGIC = 6001;

        /// <summary>
        /// Unit address 0. QueryCurrentUA sends to it and reads the radio's own address from the
        /// reply.
        /// </summary>
        private const ushort DIAG_PROTOCOL_CURRENT_UNIT = 0x0000;

        /// <summary>
        /// Starting value of accessDelay: the pause after sending a frame and the poll interval
        /// inside Read.
        /// </summary>
        private const int DIAG_ACCESS_DELAY = 30;  // in ms.

        /// <summary>
        /// Multiplier applied to the access delay for the two slow-mode default models, giving 60
        /// ms.
        /// </summary>
        private const int SLOWMODE_FACTOR = 2;

        #endregion

        #region Variables declaration

        ///*Configuration Information*///
        private SerialPort comport = new SerialPort();

        ///* Diagnostic Port & AT Command Port */
        private string readstring;
        /// <summary>
        /// Last diagnostic reply as received by Read, trimmed to its byte count; most API methods
        /// parse it right after calling Read. It is replaced with an empty array when nothing
        /// arrives, but left unchanged when the port or socket is not open. readstring is its
        /// AT-mode counterpart.
        /// </summary>
        private byte[] readBuffer;

        /// <summary>
        /// Current pacing delay in ms. ReadSpecials raises it by 10 on each failed retry, and only
        /// ResetAccessDelay brings it back.
        /// </summary>
        private int accessDelay = DIAG_ACCESS_DELAY;

        ///////Ethernet port as comport
        TcpClient tcpclnt = new TcpClient();
        /// <summary>
        /// Stream of tcpclnt, set by OpenConnection and used for all IP-mode writes and reads.
        /// </summary>
        NetworkStream stm;
        /// <summary>
        /// Supplies the communication method, port settings, IP address and the radio template. The
        /// mode properties read it on every call.
        /// </summary>
        RadioNetwork radionetwork = null;

        /// <summary>
        /// Cache of attribute values keyed by attribute name, seeded with template defaults and
        /// updated by successful reads and writes. Network-level attributes go to
        /// network_attributes and all others to radio_attributes.
        /// </summary>
        private SortedList network_attributes = new SortedList();
        private SortedList radio_attributes = new SortedList();
        #endregion

        #region Properties

        /// <summary>
        /// AT mode is a single method value, while diagnostic mode covers both serial and IP
        /// diagnostic. For those three methods exactly one of IsTextMode and IsDiagMode holds.
        /// </summary>
        private bool IsTextMode { get { return radionetwork.SerialMethod == CommunicationMethod.AT_COMMAND; }  }

        public bool IsDiagMode {
            get {
                return radionetwork.SerialMethod == CommunicationMethod.DIAGNOSTIC_PORT ||
                    radionetwork.SerialMethod == CommunicationMethod.IP_DIAGNOSTIC;
            }
        }
        /// <summary>
        /// IP diagnostic is a subset of diagnostic mode; it sends and reads through the TCP socket
        /// instead of the serial port.
        /// </summary>
        public bool IsIpDiagMode { get { return radionetwork.SerialMethod == CommunicationMethod.IP_DIAGNOSTIC; } }
        #endregion

        #region Radio API
        /// <summary>
        /// Both properties return the live lists rather than copies, so callers see later updates
        /// and can change the cache.
        /// </summary>
        public SortedList NetworkAttributes { get { return this.network_attributes; } }
        public SortedList RadioAttributes { get { return this.radio_attributes; } }
        #endregion

        #region Constructors
        /// <summary>
        /// Fills both attribute caches from the template defaults. Throws when the network or its
        /// template is null. SortedList.Add throws ArgumentException if two attributes of the same
        /// level share a name.
        /// </summary>
        public RadioInterface(RadioNetwork rn)
        {
            this.radionetwork = rn;
            // set radio network attributes
            if (rn == null)
                throw new RadioNetworkEngineException("Radio Network is not initialized");

            /* Populates attributes_list */
            // set defaults
            this.radio_attributes.Clear();
            this.network_attributes.Clear();

            if(rn._RadioTemplate == null)
                throw new RadioNetworkEngineException("Radio Template is not initialized");

            // Each template attribute lands in exactly one list, chosen by IsNetworkLevel.
            foreach (RadioAttribute x in rn._RadioTemplate.RadioAttributes) {
                if (x.IsNetworkLevel)
                    this.network_attributes.Add(x.AttributeName, x.DefaultValue);
                else
                    this.radio_attributes.Add(x.AttributeName, x.DefaultValue);
            }
        }
        #endregion

        #region API Methods
        /// <summary>
        /// Shows a message box on failure.
        /// </summary>
        public bool OpenConnection()
        {
            return OpenConnection(true);
        }

        /// <summary>
        /// Opens either the TCP socket (IP diagnostic) or the serial port, and in AT mode then
        /// switches the radio into command mode. Returns false on any open error, showing a message
        /// box only when showMessageBox is set.
        /// </summary>
        public bool OpenConnection(bool showMessageBox)
        {
            // IP diagnostic uses the network's address and port; this path does not touch the
            // serial port.
            if (IsIpDiagMode)
            {
                // open ip connection
                string ip = radionetwork.IpAddress;
                int port = radionetwork.IpPort;
                
                try
                {
                    // A new TcpClient is created whenever the old one has no socket or its socket
                    // is not connected; a connected client is kept.
                    if (tcpclnt.Client == null || !tcpclnt.Client.Connected) tcpclnt = new TcpClient();
                    tcpclnt.Connect(ip, port);
                    stm = tcpclnt.GetStream();

                    // set the timeout
                    stm.WriteTimeout = 500;
                    // Read calls stm.Read only after bytes are reported available, so its own
                    // waitTime governs the wait. These timeouts bound the blocking stream calls.
                    stm.ReadTimeout = 2000;

                    //give the radio some time to completes its initialization
                    Thread.Sleep(1000);

                    // flush all it had
                    if (stm.DataAvailable)
                    {
                        // Drains whatever the radio sent at connect time and throws the bytes
                        // away, so the first reply read belongs to the first request.
                        int size = tcpclnt.Available;
                        byte[] buffer = new byte[size];
                        int read = stm.Read(buffer, 0, size);
                    }
                }
                catch (Exception e)
                {
                    if(showMessageBox)
                        MessageBox.Show("Error opening/writing to socket :: " + e.Message, "Error!");
                    return false;
                }
            }
            else
            {
                // open com port
                if (comport.IsOpen) comport.Close();

                if (radionetwork == null) return false;

                // The port name is the network's SerialPort value turned into text by ToString.
                comport.PortName = radionetwork.SerialPort.ToString();

                if (IsDiagMode)
                {
                    // Diagnostic mode always uses the fixed defaults. The network's configured
                    // baud, data bits, stop bits and parity are used only for AT mode.
                    comport.BaudRate = convertBaudRateEnumToInt(default_baudrate);
                    comport.DataBits = default_databits;
                    comport.StopBits = default_stopbits;
                    comport.Parity = default_parity;
                }
                else
                {
                    comport.BaudRate = convertBaudRateEnumToInt(radionetwork.SerialBaudRate);
                    comport.DataBits = radionetwork.SerialDataBits;
                    comport.StopBits = radionetwork.SerialStopBits;
                    comport.Parity = radionetwork.SerialParity;
                }

                // Diagnostic reads poll BytesToRead before reading, so these 500 ms timeouts
                // mainly bound writes and the AT-mode reads.
                comport.WriteTimeout = 500;
                comport.ReadTimeout = 500;

                try
                {
                    if (!comport.IsOpen) comport.Open();
                }
                catch (Exception e)
                {
                    if (showMessageBox)
                        MessageBox.Show("Error opening/writing to serial port :: " + e.Message, "Error!");
                    return false;
                }

                // The pacing delay is reset only on the serial path; in IP mode, whatever delay
                // earlier calls left stays in effect.
                ResetAccessDelay();
            }
            

            // In AT mode the connection counts as open only if the radio answered OK to the
            // escape-and-AT sequence.
            if (IsTextMode)
                return RequestCommandMode();
            return true;

        }

        /// <summary>
        /// In AT mode, commits settings with at&amp;w and sends ATA before the port is closed. Both
        /// need the port still open, so the close comes last. Their results are ignored.
        /// </summary>
        public void CloseConnection() 
        {
            if (IsIpDiagMode)
            {
                if (tcpclnt.Connected)
                    tcpclnt.Close();
            }

            if (IsTextMode)
            {
                CommitATCommand();
                RequestDataMode();
            }
            
            if (comport.IsOpen) 
                comport.Close(); 
        }

        /// <summary>
        /// For example, normal models get 30 ms and either slow-mode default model gets 30 * 2 = 60
        /// ms. AT mode always gets 30 ms.
        /// </summary>
        public void ResetAccessDelay()
        {
            accessDelay = DIAG_ACCESS_DELAY;
            if (!IsTextMode)
            {
                // for Slow Mode
                if (radionetwork.SelectedDefaultModel == RadioNetwork.DEFAULT_MODEL.SLOWMODE_POINT_MULTI ||
                    radionetwork.SelectedDefaultModel == RadioNetwork.DEFAULT_MODEL.SLOWMODE_POINT_POINT)
                {
                    accessDelay *= SLOWMODE_FACTOR;
                }
            }
        }

        /// <summary>
        /// Decodes a parameter reply held in buffer into radio.CustomizedAttribute. The frame is
        /// accepted only if it has bytes, its length byte equals bufferSize - 1, it has more than
        /// the header, and byte 3 is 100. The return value reports that check, not whether any
        /// attribute matched.
        /// </summary>
        private bool ProcessGroup(byte[] buffer, byte bufferSize, ref BaseRadio radio)
        {
            bool eop = bufferSize > 0;
            if (eop) eop = buffer[0] == bufferSize - 1;
            if (eop) eop = buffer[0] > 3;
            if (eop) eop = buffer[3] == DIAG_PROTOCOL_PARAMETER_ID;

            if (eop)
            {

                // Vector/value pairs start right after the command byte, at index 4.
                byte param = 4;

                byte vector;
                byte vectorValue;
                RadioAttribute radioAttribute;
                UInt32 result;
                bool back = false;
                // The loop needs both bytes of a pair; a trailing odd byte is ignored.
                while (param + 1 < bufferSize)
                {
                    vector = buffer[param++];
                    vectorValue = buffer[param++];

                    // Looks for the first non-network attribute whose first vector matches this
                    // pair's vector. Attributes with no vectors are skipped.
                    for (int atIndex = 0; atIndex < radio.RadioNetwork._RadioTemplate.RadioAttributes.Count; atIndex++)
                    {

                        radioAttribute = (RadioAttribute)radio.RadioNetwork._RadioTemplate.RadioAttributes[atIndex];
                        if(radioAttribute.IsNetworkLevel)
                            continue;

                        byte vectorCount = (byte)radioAttribute.VectorList.Count;
                        if (vectorCount == 0)
                            continue;

                        // VectorList holds vectors as decimal strings; Byte.Parse throws if one is
                        // not a number from 0 to 255.
                        if (vector != Byte.Parse((string)radioAttribute.VectorList[0]))
                            continue;

                        // Multi-byte values arrive as consecutive pairs, one per vector, most
                        // significant first. Example: attribute vectors 30 and 31 with pairs (30,
                        // 1) and (31, 44) give (1 << 8) + 44 = 300.
                        result = vectorValue;
                        back = false;
                        for (int vectorIndex = 1; vectorIndex < vectorCount; vectorIndex++)
                        {
                            // If the frame ends, or the next pair's vector differs, this attribute
                            // is abandoned and the search goes on with later attributes. The pairs
                            // read so far stay consumed because param is not moved back.
                            if (param + 1 >= bufferSize)
                            {
                                back = true;
                                break;
                            }
                            vector = buffer[param++];
                            vectorValue = buffer[param++];

                            if (vector != Byte.Parse((string)radioAttribute.VectorList[vectorIndex]))
                            {
                                back = true;
                                break;
                            }

                            result = ((result << 8) + vectorValue);
                        }

                        if (back) continue;

                        // With options, only a value equal to an option's Value string is stored,
                        // and it is stored as that option's Display; a value with no matching
                        // option leaves the attribute unchanged. Without options the decimal value
                        // is stored.
                        if (radioAttribute.OptionList.Count > 0)
                        {
                            for (int optionListIndex = 0; optionListIndex < radioAttribute.OptionList.Count; optionListIndex++)
                            {
                                if (((RadioAttributeOption)radioAttribute.OptionList[optionListIndex]).Value ==
                                    result.ToString())
                                {
                                    radio.CustomizedAttribute[radioAttribute.AttributeName] =
                                        ((RadioAttributeOption)radioAttribute.OptionList[optionListIndex]).Display;
                                    break;
                                }
                            }
                        }
                        else
                            radio.CustomizedAttribute[radioAttribute.AttributeName] = result.ToString();

                        // Only the first fully matching attribute takes a pair group; the outer
                        // loop then moves on to the next pair.
                        break;
                    }
                }
            }

            return eop;
            
        }

        /// <summary>
        /// Sends command cmd to unit ua and decodes the reply into radio. Returns true only when a
        /// reply arrived and passed the frame checks in ProcessGroup.
        /// </summary>
        public bool ReadGroup(UInt16 ua, byte cmd, ref BaseRadio radio)
        {
            byte[] buffer = new byte[256];
            byte bufferSize = 0;

            // The 256-byte buffer matches the largest frame Read can return.
            bool matched = ReadGroup(ua, ref buffer, ref bufferSize, cmd);
            if (matched) { 
                matched = ProcessGroup(buffer, bufferSize, ref radio);
            }

            return matched;
        }

        /// <summary>
        /// Sends a four-byte frame with no payload and copies the raw reply into ret. Does nothing
        /// and returns false in AT mode or without a template. bytesRead is left untouched when the
        /// reply is empty.
        /// </summary>
        private bool ReadGroup(UInt16 ua, ref byte[] ret, ref byte bytesRead, byte cmd)
        {
            bool eop = false;
            if (radionetwork != null && radionetwork._RadioTemplate != null && !IsTextMode)
            {
                int i = 0;
                byte[] buffer = new byte[256];

                // Index 0 is skipped by the pre-increment so the length can be written last. After
                // the command, i is 3, which becomes the length byte, and i++ makes 4 bytes to
                // send.
                buffer[++i] = (byte)((ua >> 8) & 0xFF);
                buffer[++i] = (byte)(ua & 0xFF);

                buffer[++i] = cmd;

                //no more information after cmd.

                buffer[0] = (byte)i;
                i++;

                SendData(buffer, i);
                // Waits before reading so the radio can answer, and again afterwards before the
                // next request is sent.
                Thread.Sleep(accessDelay);

                eop = Read();

                Thread.Sleep(accessDelay);

                // The reply is copied whatever Read returned, so ret may hold a partial frame; the
                // public overload decodes it only when the result is true.
                if (readBuffer.Length > 0)
                {
                    bytesRead = (byte)readBuffer.Length;
                    Array.Copy(readBuffer, ret, readBuffer.Length);
                }
            }
            return eop;
        }

        /// <summary>
        /// Reads each attribute whose get command is not the parameter command, one command per
        /// attribute, and stores text replies in radio.CustomizedAttribute. Always returns true;
        /// attributes that never answered are left unset. Each attribute's getDIAG must parse as an
        /// integer, or int.Parse throws.
        /// </summary>
        public bool ReadSpecials(UInt16 ua, ref BaseRadio radio)
        {
            bool eop = true;
            String ret = "";
            if (radionetwork != null && radionetwork._RadioTemplate != null && !IsTextMode)
            {
                foreach (RadioAttribute x in radionetwork._RadioTemplate.RadioAttributes)
                {
                    //Now supports only single attribut operation
                    if (int.Parse(x.getDIAG) != DIAG_PROTOCOL_PARAMETER_COMMAND)
                    {
                        // some values read wrong right after power up, retry ten times
                        int j;
                        // Up to ten attempts. Each failure adds 10 ms to accessDelay before
                        // sleeping, so ten failures on one attribute leave the delay 100 ms
                        // higher, and it stays raised for later calls until ResetAccessDelay.
                        for (j = 0; j < 10; j++)
                        {
                            // No vectors are sent, so parseDiagProtocol takes its text branch: the
                            // reply command must be the request command plus 100, and the rest of
                            // the reply is returned as characters.
                            ret = readFromDiagnosticPort(ua, x.getDIAG, new String[0]);
                            if (ret.Length > 0)
                            {
                                ret = parseDiagProtocol(ret, x.getDIAG, new RadioAttributeOption[0], new String[0]);
                                if (ret.Length > 0)
                                {
                                    radio.CustomizedAttribute[x.AttributeName] = ret;
                                    break;
                                }
                            }
                            accessDelay += 10;
                            Thread.Sleep(accessDelay);
                        }
                    }
                }
            }

            return eop;
        }

        /// <summary>
        /// Reads an attribute from unit 0.
        /// </summary>
        public bool ReadAttribute(ref String ret, String key)
        {
            return ReadAttribute(ref ret, 0, key);
        }

        /// <summary>
        /// Looks up key in the template, reads it in the way the current mode needs, and caches a
        /// non-empty result in the list chosen by its network level. Returns false if the key is
        /// unknown or nothing was read. In AT mode, an attribute without a get command returns true
        /// with ret emptied and nothing cached.
        /// </summary>
        public bool ReadAttribute(ref String ret, UInt16 ua, String key)
        {
            bool eop = false;
            if (radionetwork != null && radionetwork._RadioTemplate != null)
            {
                bool is_networklevel = false;
                bool is_inttype = false;
                String ATstr = "";
                String diagstr = "";
                RadioAttributeOption[] array_options = null;
                String[] array_vectors = null;
                bool found = false;

                // The first attribute with a matching name wins; its settings are copied out so
                // the reads below need no further template access.
                foreach (RadioAttribute x in radionetwork._RadioTemplate.RadioAttributes)
                {
                    if (x.AttributeName == key)
                    {
                        is_networklevel = x.IsNetworkLevel;
                        is_inttype = (x.AttributeType == RadioAttribute.AttributeTypeEnum.A_INT);
                        ATstr = x.getAT;
                        diagstr = x.getDIAG;
                        array_options = (RadioAttributeOption[])x.OptionList.ToArray(typeof(RadioAttributeOption));
                        array_vectors = (String[])x.VectorList.ToArray(typeof(String));
                        found = true;
                        break;
                    }
                }


                if (found)
                {
                    if (this.IsDiagMode)
                    {
                        // Up to three diagnostic attempts, pausing accessDelay after each one that
                        // fails.
                        for (int i = 0; i < 3; i++)
                        {

                            ret = readFromDiagnosticPort(ua, diagstr, array_vectors);
                            // A usable reply holds the command byte plus one vector/value pair per
                            // vector, for example 5 characters for two vectors.
                            if (ret.Length >= array_vectors.Length * 2 + 1)
                            {
                                ret = parseDiagProtocol(ret, diagstr, array_options, array_vectors);
                                // Raw values of some attributes are turned into physical units by
                                // the Utils helpers, chosen by substrings of the attribute name.
                                // Voltage uses a separate formula when the template's model name
                                // contains NANO. Voltage and VSWR are rounded to two decimals.
                                if (ret.Length > 0)
                                {
                                    //Calculate the real value for RSSI and Temperature
                                    if(key.Contains("RSSI"))
                                        ret = Utilities.GetRSSI(ret).ToString();
                                    else if(key.Contains("Temperature"))
                                        ret = Utilities.GetTemperature(ret).ToString();
                                    else if (key.Contains("Voltage"))
                                    {
                                        // The model name is checked only for Voltage; it comes
                                        // from the radio template.
                                        if (radionetwork._RadioTemplate.RadioTemplateModelName.Contains("NANO"))
                                            ret = Math.Round(Utilities.GetVoltageNano(ret), 2).ToString();
                                        else
                                            ret = Math.Round(Utilities.GetVoltage(ret), 2).ToString();
                                    }
                                    else if (key.Contains("VSWR"))
                                        ret = Math.Round(Utilities.GetVSWR(ret), 2).ToString();
                                    break;
                                }
                            }

                            Thread.Sleep(accessDelay);
                        }

                    }

                    else if (this.IsTextMode)
                    {
                        // Without a get command, the attribute counts as read in AT mode, with an
                        // empty value.
                        if (ATstr.Length > 0)
                        {
                            ret = readFromATCommandPort(ATstr);
                            if (ret.Length > 0)
                            {
                                // Integer attributes are trimmed to a numeric string by Utils.
                                // Other attributes are mapped from raw value to option display
                                // text when an option matches.
                                if (is_inttype)
                                {
                                    ret = Utilities.TrimToIntConvertable(ret);
                                }
                                else
                                {
                                    ret = convertValueToReadable(ret, array_options);
                                }
                            }
                        }
                        else
                        {
                            //Command doesn't support in AT mode
                            ret = "";
                            return true;
                        }
                    }

                    // The cache receives the converted value, so the lists hold physical units for
                    // RSSI and the other converted attributes.
                    if (ret.Length > 0)
                    {
                        if (is_networklevel)
                            this.network_attributes[key] = ret;
                        else
                            this.radio_attributes[key] = ret;
                        eop = true;
                    }
                }
            }
            return eop;
        }

        /// <summary>
        /// Reads many parameter-command attributes of unit ua with one request and stores them in
        /// radio_attributes. Only diagnostic mode does anything; in other modes it returns false.
        /// Names that are unknown, or whose get command is different, are skipped.
        /// </summary>
        public bool ReadAttributes(UInt16 ua, List<String> attributeNames)
        {
            bool eop = false;
            if (radionetwork != null && radionetwork._RadioTemplate != null)
            {
                // Vectors are concatenated in the order of attributeNames, each attribute adding
                // all of its vectors. An empty list still sends a frame with no vectors.
                List<byte> allVectors = new List<byte>();
                if (this.IsDiagMode)
                {
                    // put all DIAG vectors of attributeNames into allVectors

                    foreach (String key in attributeNames)
                    {
                        foreach (RadioAttribute x in radionetwork._RadioTemplate.RadioAttributes)
                        {
                            if (x.AttributeName == key && Convert.ToInt32(x.getDIAG) == DIAG_PROTOCOL_PARAMETER_COMMAND)
                            {
                                foreach (String vector in x.VectorList)
                                    allVectors.Add(Convert.ToByte(vector));
                                break;
                            }
                        }
                    }

                    List<byte> resultVectors = new List<byte>();

                    // read the list
                    int i;
                    // Up to five attempts. A failed attempt adds nothing to resultVectors, so only
                    // the one successful reply is parsed.
                    for (i = 0; i < 5; i++)
                    {
                        eop = ReadDiagParamList(ua, allVectors, ref resultVectors);
                        if (eop)
                        {
                            break;
                        }
                    }

                    // The parse result is not checked; the return value reports only that a reply
                    // arrived.
                    if (eop)
                        ParseDiagParamListResult(resultVectors);
                }
            }
            
            return eop;
        }

        /// <summary>
        /// Writes several attributes of unit ua in one diagnostic frame. It takes only writable
        /// attributes that have a set command, and among those only ones sharing the set command of
        /// the first such attribute met in key order; others are skipped without error. The cached
        /// lists are not updated. Returns true once a frame is sent, without reading a reply.
        /// </summary>
        public bool WriteAttributeListInDiagMode(UInt16 ua, SortedList list)
        {
            bool eop = false;
            if (radionetwork != null && radionetwork._RadioTemplate != null)
            {
                bool is_networklevel = false;
                
                String diagstr = "";
                RadioAttributeOption[] array_options = null;
                String[] array_vectors = null;

                String key = string.Empty;
                String value = string.Empty;
                String cummString = string.Empty;

                // SortedList enumerates by key, so the first set command is that of the
                // alphabetically first writable key that has one.
                for (int i = 0; i < list.Count; i++)
                {
                    key = (String)list.GetKey(i);
                    value = (String)list.GetByIndex(i);
                    foreach (RadioAttribute x in radionetwork._RadioTemplate.RadioAttributes)
                    {
                        if (x.AttributeName == key && x.ReadOnly == false)
                        {
                            if (x.setDIAG.Length > 0)
                            {
                                is_networklevel = x.IsNetworkLevel;
                                if (diagstr.Length <= 0)
                                {
                                    diagstr = x.setDIAG;
                                }

                                if (diagstr == x.setDIAG)
                                {
                                    array_options = (RadioAttributeOption[])x.OptionList.ToArray(typeof(RadioAttributeOption));
                                    array_vectors = (String[])x.VectorList.ToArray(typeof(String));
                                    // Each piece is a full frame: four header bytes followed by
                                    // its vector/value pairs.
                                    String tempStr = composeDiagProtocol(value, diagstr, array_options, array_vectors);
                                    if (tempStr.Length > 0)
                                    {
                                        if (cummString.Length <= 0)
                                        {
                                            cummString = tempStr;
                                        }
                                        else
                                        {
                                            // Later pieces drop their four header bytes, so only
                                            // their pairs are appended. Example: the piece for
                                            // vector 30 with value 5 is [5, 0, 0, cmd, 30, 5];
                                            // adding vector 31 with value 7 appends 31, 7, for 8
                                            // characters in all.
                                            cummString = cummString + tempStr.Substring(4, tempStr.Length - 4);
                                        }
                                    }

                                }

                            }
                        }
                    }

                }

                if (cummString.Length > 0)
                {
                    char[] processStr = cummString.ToCharArray();
                    int size = cummString.Length;

                    // The length byte still holds the first piece's length, so it is rewritten: 8
                    // characters give 7.
                    processStr[0] = (char)(size - 1);
                    cummString = ""; // reset the string
                    // Rebuilds the string from the patched char array.
                    for (int j = 0; j < size; j++)
                    {
                        cummString = cummString + (processStr[j]);
                    }

                    // writeToDiagnosticPort fills in the unit address bytes, which
                    // composeDiagProtocol left at 0.
                    eop = writeToDiagnosticPort(ua, cummString);
                    Thread.Sleep(accessDelay);
                }
                
            }
            return eop;
        }

        /// <summary>
        /// Writes an attribute on unit 0.
        /// </summary>
        public bool WriteAttribute(String key, String value)
        {
            return WriteAttribute(0, key, value);
        }

        /// <summary>
        /// Looks up key, without checking ReadOnly, encodes value for the current mode and sends
        /// it. On success the given value, not its encoded form, is cached by network level. In
        /// diagnostic mode success means only that a frame was composed and sent; in AT mode the
        /// radio must answer OK.
        /// </summary>
        public bool WriteAttribute(UInt16 ua, String key, String value)
        {
            bool eop = false;
            if (radionetwork != null && radionetwork._RadioTemplate != null)
            {
                bool is_networklevel = false;
                String ATstr = "";
                String diagstr = "";
                RadioAttributeOption[] array_options = null;
                String[] array_vectors = null;
                bool found = false;

                foreach (RadioAttribute x in radionetwork._RadioTemplate.RadioAttributes)
                {
                    if (x.AttributeName == key)
                    {
                        is_networklevel = x.IsNetworkLevel;
                        ATstr = x.setAT;
                        diagstr = x.setDIAG;
                        array_options = (RadioAttributeOption[])x.OptionList.ToArray(typeof(RadioAttributeOption));
                        array_vectors = (String[])x.VectorList.ToArray(typeof(String));
                        found = true;
                        break;
                    }
                }

                if (found)
                {
                    if (this.IsDiagMode)
                    {
                        // In diagnostic mode, an attribute without a set command is not written
                        // and the method returns false.
                        if (diagstr.Length > 0)
                        {
                            String tempStr = composeDiagProtocol(value, diagstr, array_options, array_vectors);
                            if (tempStr.Length > 0)
                                eop = writeToDiagnosticPort(ua, tempStr);
                        }
                    }
                    else if (ATstr.Length > 0 && this.IsTextMode)
                    {
                        if (ATstr.Length > 0)
                        {
                            // Display text is turned back into the option value; text with no
                            // matching option is sent as typed.
                            String tempStr = convertReadableToValue(value, array_options);
                            if (tempStr.Length > 0)
                                eop = writeToATCommandPort(ATstr, tempStr);
                        }
                    }

                    if (eop)
                    {
                        if (is_networklevel)
                            this.network_attributes[key] = value;
                        else
                            this.radio_attributes[key] = value;
                    }
                }

            }
            return eop;
        }

        /// <summary>
        /// Sends at&amp;w to store the AT settings. Success needs a non-empty reply with OK after
        /// its first character, such as after an echo; silence fails, and so does a reply that
        /// starts with OK at index 0.
        /// </summary>
        public bool CommitATCommand()
        {
            bool eop = true;
            int i = 0;
            int j = 0;
            int buffer_size = 0;
            string[] processStr = new string[256];
            string str = "";

            for (j = 0; j < processStr.Length; j++)
                processStr[j] = "";

            // form command string
            i = 0;
            // The pieces join to at&w followed by CR and LF.
            processStr[i++] = AT_COMMIT_WRITE_COMMAND;
            processStr[i++] = "\r";
            processStr[i++] = "\n";

            for (j = 0; j < i; j++)
                str += processStr[j];

            SendData(str);

            // Pauses 100 ms before reading and again after it, giving the radio time to answer and
            // settle.
            Thread.Sleep(100);

            //Now receive answer
            eop = Read();

            Thread.Sleep(100);

            // Check if reply is "OK"
            buffer_size = 0;

            buffer_size = readstring.Length;
            if (buffer_size <= 0)
            {
                eop = false;
            }
            else
            {
                if (readstring.IndexOf("OK", 0) <= 0)
                {
                    eop = false;
                }
            }

            return eop;

        }

        /// <summary>
        /// Sends a reset command to unit_address. No reply is read; the 600 ms pause is the only
        /// wait.
        /// </summary>
        public void ResetRadioInDiagProtocol(ushort unit_address)
        {
            byte[] buffer = new byte[256];
            int cnt = 0;

            buffer[cnt] = 0;
            cnt++;

            // The unit address is split high byte first, so 300 becomes 1 and 44.
            buffer[cnt] = (byte)(unit_address / 256);
            cnt++;

            buffer[cnt] = (byte)(unit_address % 256);
            cnt++;

            buffer[cnt] = DIAG_PROTOCOL_RESET_COMMAND;
            cnt++;

            buffer[0] = (byte)(cnt - 1);
            SendData(buffer, cnt);
            Thread.Sleep(600);
        }

        /// <summary>
        /// In diagnostic mode, sends commandId and commandCode to unit_address and returns true
        /// once sent; other modes return false without sending. No reply is read.
        /// </summary>
        public bool LoadFactorySetting(ushort unit_address, int commandId, int commandCode)
        {
            // load factory setting depending on the command type (soft or full factory)
            int i = 0;
            byte[] buffer = new byte[256];
            if (IsDiagMode)
            {

                buffer[i] = 0;
                i++;

                buffer[i] = (byte)(unit_address / 256);
                i++;

                buffer[i] = (byte)(unit_address % 256);
                i++;

                buffer[i] = (byte)commandId;
                i++;
                buffer[i] = (byte)commandCode;
                i++;

                buffer[0] = (byte)(i - 1);
                SendData(buffer, i);

                return true;
            }
            return false;
        }

        /// <summary>
        /// command must be a decimal number from 1 to 9. Values of 0 or from 10 to 255 return
        /// false, and non-numeric or larger text makes Convert.ToByte throw. AT mode sends at&amp;f
        /// plus the digit and waits for OK; diagnostic mode sends command 47 with the digit and
        /// returns true without reading a reply.
        /// </summary>
        public bool ResetRadioToDefault(ushort unit_address, String command)
        {
            byte[] buffer = new byte[256];
            int cnt = 0;

            if (Convert.ToByte(command) > 0 && Convert.ToByte(command) <= 9)
            {
                if (this.IsTextMode)
                {
                    return writeToATCommandPort(AT_RESET_TO_DEFAULT_COMMAND, command);
                }
                else if (IsDiagMode)
                {
                    buffer[0] = 0;
                    cnt++;

                    buffer[1] = (byte)(unit_address / 256);
                    cnt++;

                    buffer[2] = (byte)(unit_address % 256);
                    cnt++;

                    buffer[3] = DIAG_PROTOCOL_RESET_TO_DEFAULT_COMMAND;
                    cnt++;

                    buffer[4] = Convert.ToByte(command);
                    cnt++;

                    buffer[0] = (byte)(cnt - 1);
                    SendData(buffer, cnt);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends a firmware file to unit_address in stages, each retried: clear RAM, download the
        /// file in 128-byte segments, have the radio compute a CRC and compare it with one computed
        /// here, arm, flash, then clear again to check that the radio answers. Progress and failure
        /// text go to updateFunc on this thread. Returns false at the first stage that runs out of
        /// retries. Exceptions from opening or reading the file propagate.
        /// </summary>
        public bool UpgradeRadioInDiagProtocol(UInt16 unit_address, string filename, UpdateStatusCallbackType updateFunc)
        {
            byte[] buffer = new byte[256];
            // ua_lsb holds the high byte and ua_msb the low byte. They go into bytes 1 and 2 in
            // that order, so frames still carry the address high byte first.
            byte ua_lsb = (byte)(unit_address / 256);
            byte ua_msb = (byte)(unit_address % 256);
            int pid = 0;
            UInt16 segment = 0;
            // Retry budgets per stage: 3 for the first clear, each segment, arm and flash; 30 for
            // the CRC; and 100 for the final clear.
            int retryNo = 3;
            crc_16 checksumUnit = new crc_16();

            string step = "Upgrade Start...";

            step = "Starting to clear the RAM...";
            updateFunc(step + "\n");
            bool success = false;

            retryNo = 3;
            do
            {
                pid = 0;
                buffer[0] = 0;
                pid++;
                buffer[1] = ua_lsb;
                pid++;
                buffer[2] = ua_msb;
                pid++;
                buffer[3] = DIAG_PROTOCOL_NETWORK_UPGRADE_COMMAND;
                pid++;
                buffer[4] = DIAG_PROTOCOL_UPGRADE_ACTION_CLEAR;
                pid++;
                buffer[0] = (byte)(pid - 1);
                SendData(buffer, pid);

                step = "Waiting for ack after starting to clear the RAM...";
                updateFunc(step + "\n");
                // The ack must come from unit_address (or from any unit when it is 0), carry the
                // upgrade reply command, and echo the clear action.
                success = this.checkUpgradeAck(unit_address, DIAG_PROTOCOL_UPGRADE_ACTION_CLEAR, 0, ref segment, true);

                retryNo--;
            } while (success == false && retryNo > 0);

            if (success == false)
            {
                updateFunc("Firmware Upgrade Failed at " + step + "\n");
                return false;
            }
                
            step = "Download to RAM...";
            updateFunc(step + "\n");

            // Shadows the readBuffer field; only file bytes go here.
            byte[] readBuffer = new byte[128];
            FileStream stream = File.OpenRead(filename);

            BinaryReader reader = new BinaryReader(stream);

            segment = 0;
            // The CRC runs over the whole padded image. Every segment adds 128 bytes, so a short
            // last segment is counted with 255 filler bytes, just as it is sent.
            checksumUnit.crcInit(0);
            // Segments continue while each one is acknowledged; a segment that fails three times
            // ends the loop with success false.
            do
            {
                // An empty read means end of file. Breaking here leaves success as the previous
                // segment set it, or as the clear stage set it for an empty file.
                readBuffer = reader.ReadBytes(128);
                if (readBuffer.Length <= 0)
                    break;

                // The CRC is fed once per segment, before the retries, so resending a segment does
                // not count its bytes twice.
                for (int i = 0; i < 128; i++)
                {
                    if (i < readBuffer.Length)
                        checksumUnit.crc_addvalue(readBuffer[i]);
                    else
                        checksumUnit.crc_addvalue(DIAG_PROTOCOL_RESET_COMMAND);
                }

                success = false;
                retryNo = 3;
                do
                {
                    pid = 0;
                    buffer[0] = 0;
                    pid++;
                    buffer[1] = ua_lsb;
                    pid++;
                    buffer[2] = ua_msb;
                    pid++;
                    buffer[3] = DIAG_PROTOCOL_NETWORK_UPGRADE_COMMAND;
                    pid++;
                    buffer[4] = DIAG_PROTOCOL_UPGRADE_ACTION_DOWNLOAD;
                    pid++;
                    // Download frame: header, action, segment number high byte first, then 128
                    // data bytes. That is 135 bytes in all, with 134 in the length byte.
                    buffer[5] = (byte)(segment / 256);
                    pid++;
                    buffer[6] = (byte)(segment % 256);
                    pid++;

                    for (int i = 0; i < 128; i++)
                    {
                        if (i < readBuffer.Length)
                            buffer[7 + i] = readBuffer[i];
                        else
                            buffer[7 + i] = DIAG_PROTOCOL_RESET_COMMAND;
                        pid++;
                    }
                    buffer[0] = (byte)(pid - 1);
                    SendData(buffer, pid);

                    step = "Waiting for ack after download segment " + segment + " to RAM...";
                    // The ack must echo this segment number. segment is passed by ref, but the
                    // download branch of checkUpgradeAck does not change it.
                    success = this.checkUpgradeAck(unit_address, DIAG_PROTOCOL_UPGRADE_ACTION_DOWNLOAD, segment, ref segment, true);

                    // Reported from the second attempt on; the number shown is the segment being
                    // retried.
                    if(retryNo < 3)
                        updateFunc("Retrying on Seq no #" + segment + "...\n");

                    retryNo--;
                } while (success == false && retryNo > 0);

                segment++;

                // Progress is reported every 20 segments, which is 2560 bytes.
                if ((segment % 20) == 0)
                {
                    step = "Downloading segment #" + segment + "...";
                    updateFunc(step + "\n");
                }

            } while (success == true);

            if (success == false)
            {
                reader.Close();
                stream.Close();
                updateFunc("Firmware Upgrade Failed at " + step + "\n");
                return false;
            }
            reader.Close();
            stream.Close();

            // Pads the CRC out to 2048 segments of 128 bytes (262144 bytes) with 255 filler; a
            // file of 2048 or more segments gets no padding. Example: a 1000-byte file uses 8
            // segments, and 2040 filler segments follow.
            while (segment < 2048)
            {
                for (int i = 0; i < 128; i++)
                {
                    checksumUnit.crc_addvalue(DIAG_PROTOCOL_RESET_COMMAND);
                }
                segment++;
            }

            step = "Calculating the CRC...";
            updateFunc(step + "\n");

            success = false;
            retryNo = 30;
            do
            {
                pid = 0;
                buffer[0] = 0;
                pid++;
                buffer[1] = ua_lsb;
                pid++;
                buffer[2] = ua_msb;
                pid++;
                buffer[3] = DIAG_PROTOCOL_NETWORK_UPGRADE_COMMAND;
                pid++;
                buffer[4] = DIAG_PROTOCOL_UPGRADE_ACTION_CRC;
                pid++;
                buffer[0] = (byte)(pid - 1);
                SendData(buffer, pid); //Issue CRC Command

                // segment is reused here to receive the CRC that the radio reports in bytes 5 and
                // 6 of its ack.
                segment = 0;
                // This 50 ms comes on top of the 20 ms pause that checkUpgradeAck makes before
                // reading.
                Thread.Sleep(50); //wait 50ms before reading
                step = "Waiting for ack after CRC check...";
                updateFunc(step + "\n");
                success = this.checkUpgradeAck(unit_address, DIAG_PROTOCOL_UPGRADE_ACTION_CRC, 0, ref segment, true);

                retryNo--;
            } while (success == false && retryNo > 0);

            // Fails if no ack came, or if the radio's CRC differs from the local CRC over the
            // padded image.
            if (success == false || segment != checksumUnit.crcGet()) //checksum doesn't match.
            {
                updateFunc("Firmware Upgrade Failed at " + step + "\n");
                return false;
            }

            step = "Arming the programmer...";
            updateFunc(step + "\n");

            success = false;
            retryNo = 3;
            do
            {
                pid = 0;
                buffer[0] = 0;
                pid++;
                buffer[1] = ua_lsb;
                pid++;
                buffer[2] = ua_msb;
                pid++;
                buffer[3] = DIAG_PROTOCOL_NETWORK_UPGRADE_COMMAND;
                pid++;
                buffer[4] = DIAG_PROTOCOL_UPGRADE_ACTION_ARM;
                pid++;
                // The arm frame carries the magic number high byte first.
                buffer[5] = (byte)(DIAG_PROTOCOL_UPGRADE_MAGIC / 256);
                pid++;
                buffer[6] = (byte)(DIAG_PROTOCOL_UPGRADE_MAGIC % 256);
                pid++;
                buffer[0] = (byte)(pid - 1);
                SendData(buffer, pid); //Issue Arm Command

                Thread.Sleep(50); //wait 50 ms before reading
                step = "Waiting for ack after arming the programmer...";
                updateFunc(step + "\n");
                success = this.checkUpgradeAck(unit_address, DIAG_PROTOCOL_UPGRADE_ACTION_ARM, 0, ref segment, true);

                retryNo--;
            } while (success == false && retryNo > 0);

            if (success == false)
            {
                updateFunc("Firmware Upgrade Failed at " + step + "\n");
                return false;
            }

            step = "Programming to the flash...";
            updateFunc(step + "\n");

            success = false;
            retryNo = 3;
            do
            {
                pid = 0;
                buffer[0] = 0;
                pid++;
                buffer[1] = ua_lsb;
                pid++;
                buffer[2] = ua_msb;
                pid++;
                buffer[3] = DIAG_PROTOCOL_NETWORK_UPGRADE_COMMAND;
                pid++;
                buffer[4] = DIAG_PROTOCOL_UPGRADE_ACTION_FLASH;
                pid++;
                buffer[0] = (byte)(pid - 1);
                SendData(buffer, pid); //Issue Flash Command

                // Flashing gets 1 s before the first read, and its ack is not required. If a read
                // times out the stage still counts as done, but an ack that does arrive must
                // report status 0 in byte 5.
                Thread.Sleep(1000); //wait 1000 ms before reading
                step = "Waiting for ack after issuing the flash command...";
                updateFunc(step + "\n");
                success = this.checkUpgradeAck(unit_address, DIAG_PROTOCOL_UPGRADE_ACTION_FLASH, 0, ref segment, false);

                retryNo--;
            } while (success == false && retryNo > 0);

            if (success == false)
            {
                updateFunc("Firmware Upgrade Failed at " + step + "\n");
                return false;
            }

            step = "Validating...";
            updateFunc(step + "\n");

            success = false;
            // Up to 100 attempts of up to ten 2 s reads each, so this stage can wait a long time
            // for the radio to answer again.
            retryNo = 100;
            do
            {
                pid = 0;
                buffer[0] = 0;
                pid++;
                buffer[1] = ua_lsb;
                pid++;
                buffer[2] = ua_msb;
                pid++;
                buffer[3] = DIAG_PROTOCOL_NETWORK_UPGRADE_COMMAND;
                pid++;
                buffer[4] = DIAG_PROTOCOL_UPGRADE_ACTION_CLEAR;
                pid++;
                buffer[0] = (byte)(pid - 1);
                SendData(buffer, pid); //Issue Clear Command

                Thread.Sleep(100);
                step = "Waiting for ack after validating...";
                updateFunc(step + "\n");
                success = this.checkUpgradeAck(unit_address, DIAG_PROTOCOL_UPGRADE_ACTION_CLEAR, 0, ref segment, true);

                retryNo--;
            } while (success == false && retryNo > 0);

            if (success == false)
            {
                updateFunc("Firmware Upgrade Failed at " + step + "\n");
                return false;
            }

            updateFunc("Firmware Upgrade Completed\n");
            return true;

        }

        /// <summary>
        /// Asks unit 0 for the two unit-address vectors and returns the address in the reply, or 0
        /// when no valid reply arrives. Uses the fixed DIAG_ACCESS_DELAY rather than accessDelay.
        /// </summary>
        public UInt16 QueryCurrentUA()
        {
            byte[] buffer = new byte[256];
            int cnt = 0;
            bool bEop = false;
            UInt16 CurrentUA = 0;

            //Query this unit for UA
            buffer[0] = 0;
            cnt++;
            buffer[1] = (byte)((DIAG_PROTOCOL_CURRENT_UNIT & 0xFF00) >> 8);  //MSB
            cnt++;
            buffer[2] = (byte)(DIAG_PROTOCOL_CURRENT_UNIT & 0x00FF); //LSB
            cnt++;

            buffer[3] = DIAG_PROTOCOL_PARAMETER_COMMAND;
            cnt++;
            buffer[4] = DIAG_PROTOCOL_VECTOR_UA1;
            cnt++;
            buffer[5] = DIAG_PROTOCOL_VECTOR_UA2;
            cnt++;
            buffer[0] = (byte)(cnt - 1);

            SendData(buffer, cnt);
            Thread.Sleep(DIAG_ACCESS_DELAY);

            //Now receive answer
            bEop = Read();

            Thread.Sleep(DIAG_ACCESS_DELAY);

            if (bEop)
            {
                // Reply layout is [len, ua, ua, 100, 26, high, 27, low], so more than 7 bytes are
                // needed to reach the low byte.
                if (readBuffer.Length > 7 && readBuffer[3] == DIAG_PROTOCOL_PARAMETER_ID)
                {
                    // Example: pairs (26, 0x12) and (27, 0x34) give 0x1234, which is 4660.
                    CurrentUA = (UInt16)((readBuffer[5] << 8) + readBuffer[7]);
                }
            }

            return CurrentUA;
        }

        /// <summary>
        /// Collects the unit addresses reported by a network discovery into ua_list, skipping ones
        /// already present. First broadcasts a parameter request for vector 105 to address 0xFFFF
        /// without reading its replies. It then sends the discovery command to unit 0 and reads
        /// replies until Read finds nothing within its 2 s wait.
        /// </summary>
        public void RequestDiscovery(ArrayList ua_list)
        {
            byte[] buffer = new byte[256];
            int cnt = 0;
            byte tmp;
            bool eop = false;
            ushort discovery_ua;
            int i;

            ///Do a Network level query to get iGround and Gateway Unit idenfitied.
            buffer[0] = 0; //length
            cnt++;
            buffer[1] = 0xFF; //Unit Address MSB
            cnt++;
            buffer[2] = 0xFF; //Unit Address LSB
            cnt++;
            buffer[3] = DIAG_PROTOCOL_PARAMETER_COMMAND;
            cnt++;
            tmp = 105; //vector for iGround and Gateway Unit
            buffer[cnt++] = tmp;

            buffer[0] = (byte)(cnt - 1);
            SendData(buffer, cnt);
            // Pauses 200 ms after the broadcast. Replies to it are not read here; the loop below
            // uses only frames with command 145.
            Thread.Sleep(200);

            cnt = 0;
            buffer[0] = 0;
            cnt++;
            buffer[1] = 0;
            cnt++;
            buffer[2] = 0;
            cnt++;
            buffer[3] = DIAG_PROTOCOL_NETWORK_DISCOVERY_COMMAND;
            cnt++;
            buffer[0] = (byte)(cnt - 1);

            SendData(buffer, cnt);
            Thread.Sleep(accessDelay);  // for peridot to process

            // Each reply restarts Read's 2 s wait, so the loop ends only after 2 s with no data.
            while (eop = Read())
            {
                // Discovery replies carry command 45 + 100 = 145, followed by unit addresses as
                // 2-byte big-endian values from index 4.
                if (readBuffer.Length > 3 && readBuffer[3] - DIAG_PROTOCOL_NETWORK_DISCOVERY_COMMAND == DIAG_PROTOCOL_PARAMETER_ID)
                {

                    discovery_ua = (ushort)1;

                    for (i = 4; i + 1 < readBuffer.Length; i += 2)
                    {
                        discovery_ua = (ushort)((readBuffer[i] << 8) + readBuffer[i + 1]);
                        // Contains compares with Equals, so an address already stored as a ushort
                        // is not added again.
                        if (!ua_list.Contains(discovery_ua))
                        {
                            ua_list.Add(discovery_ua);
                        }
                    }
                }
                Thread.Sleep(accessDelay);
            }
        }

        /// <summary>
        /// Broadcasts the same vector-105 parameter request as RequestDiscovery to address 0xFFFF,
        /// then discards any replies already waiting on the TCP stream. Nothing is read back.
        /// </summary>
        public void BroadcastGetRssi()
        {
            byte[] buffer = new byte[256];
            int cnt = 0;

            // broadcast to all radio querying for rssi
            buffer[cnt++] = 0;    // length
            buffer[cnt++] = 0xFF;    // Unit Address MSB
            buffer[cnt++] = 0xFF;    // Unit Address LSB
            buffer[cnt++] = DIAG_PROTOCOL_PARAMETER_COMMAND;
            buffer[cnt++] = 105;
            buffer[0] = (byte)(cnt - 1);

            SendData(buffer, cnt);
            this.Flush();
        }

        // poll the tcp stream
        public void Flush()
        {
            // Acts only in IP mode with a connected client. Whatever is available at this instant
            // is read and dropped; bytes still in flight remain.
            if (IsIpDiagMode && this.tcpclnt.Connected)
            {
                if (stm.DataAvailable)
                {
                    int size = tcpclnt.Available;
                    byte[] buffer = new byte[size];
                    int read = stm.Read(buffer, 0, size);
                }
            }
        }

        /// <summary>
        /// Returns the slave count that unit 1 reports for routing-table sub-command 2, or 0 when
        /// no valid reply arrives. Pending input is cleared first: the serial buffers are
        /// discarded, while in IP mode one Read is done and its result dropped, which can take up
        /// to 2 s when nothing is pending.
        /// </summary>
        public int RequestMaxSlaves()
        {
            byte[] buffer = new byte[256];
            int cnt = 0;

            if (!IsIpDiagMode)
            {
                comport.DiscardOutBuffer();
                comport.DiscardInBuffer();
            }
            else
                this.Read();

            int slave_count = 0;
            buffer[cnt++] = 0x00;    // length
            buffer[cnt++] = 0x00;    // Unit Address MSB
            buffer[cnt++] = 0x01;    // Unit Address LSB
            buffer[cnt++] = DIAG_PROTOCOL_ROUTING_TABLE_COMMAND;
            buffer[cnt++] = 2;       // query # of slaves
            buffer[0] = (byte)(cnt - 1);

            SendData(buffer, cnt);
            Thread.Sleep(accessDelay);

            // read the rest of the results from other slots
            if (Read())
            {
                // Reply command 162, with the count as a big-endian 16-bit value in bytes 5 and 6;
                // for example 0x00 and 0x0C give 12.
                if (readBuffer.Length > 6 && readBuffer[3] - DIAG_PROTOCOL_ROUTING_TABLE_COMMAND == DIAG_PROTOCOL_PARAMETER_ID)
                {
                    //parse the first response
                    slave_count = (int)(readBuffer[5] * 256 + readBuffer[6]);
                }
            }

            return slave_count;
        }

        /// <summary>
        /// Requests one segment of the routing table from unit 0 and adds each entry whose UA is
        /// not yet in routes. Returns true when a reply with status byte 6 equal to 0 arrived, even
        /// if it held no entries.
        /// </summary>
        public bool RequestRoutingTable(byte segment, List<RadioRoute> routes)
        {
            byte[] buffer = new byte[256];
            int cnt = 0;
            bool eop = false;

            buffer[cnt++] = 0x00;    // length
            buffer[cnt++] = 0x00;    // Unit Address MSB
            buffer[cnt++] = 0x00;    // Unit Address LSB
            buffer[cnt++] = DIAG_PROTOCOL_ROUTING_TABLE_COMMAND;    // 
            buffer[cnt++] = 1;       // query routing table
            buffer[cnt++] = segment; // the segment that we care
            buffer[0] = (byte)(cnt - 1);

            SendData(buffer, cnt);
            Thread.Sleep(accessDelay);

            // read the rest of the results from other slots
            if (Read())
            {
                if (readBuffer.Length > 6 && readBuffer[3] - DIAG_PROTOCOL_ROUTING_TABLE_COMMAND == DIAG_PROTOCOL_PARAMETER_ID)
                {
                    if (readBuffer[6] == (byte)0)
                    {
                        int param = 7;

                        // Entries are 7 bytes each, starting at index 7: UA, next and previous
                        // address as big-endian pairs, then distance. An entry is read only if its
                        // last byte exists, so a 21-byte reply yields two entries and a partial
                        // tail is ignored.
                        while (param + 6 < readBuffer.Length)
                        {
                            UInt16 ua = (UInt16)(readBuffer[param++] << 8);
                            ua = (UInt16)(ua + readBuffer[param++]);
                            UInt16 next = (UInt16)(readBuffer[param++] << 8);
                            next = (UInt16)(next + readBuffer[param++]);
                            UInt16 prev = (UInt16)(readBuffer[param++] << 8);
                            prev = (UInt16)(prev + readBuffer[param++]);
                            byte dist = readBuffer[param++];

                            // Entries whose UA is already listed are skipped, so the first one
                            // seen is kept.
                            if(routes.Find(route => route.UA == ua) == null)
                            {

                                RadioRoute newRoute = new RadioRoute(ua, next, prev, dist);
                                routes.Add(newRoute);
                            }
                        }
                        eop = true;
                    }
                }
            }
            return eop;
        }

        /// <summary>
        /// Asks route.UA for its own routing entry and updates route with next hop and distance.
        /// Only a 14-byte reply, with length byte 13, is accepted; next comes from bytes 7 and 8
        /// and the distance from byte 13.
        /// </summary>
        public bool RequestRadioRoutingInfo(RadioRoute route)
        {
            byte[] buffer = new byte[256];
            int cnt = 0;
            bool eop = false;

            buffer[cnt++] = 0x00;    // length
            buffer[cnt++] = (byte)(route.UA / 256);
            buffer[cnt++] = (byte)(route.UA % 256);
            buffer[cnt++] = DIAG_PROTOCOL_ROUTING_TABLE_COMMAND;    //
            buffer[cnt++] = 0;       // query routing of this unit
            buffer[cnt++] = (byte)(route.UA / 256);
            buffer[cnt++] = (byte)(route.UA % 256);
            buffer[0] = (byte)(cnt - 1);

            SendData(buffer, cnt);
            Thread.Sleep(accessDelay);

            // read the rest of the results from other slots
            if (Read())
            {
                if (readBuffer[0] == 0x0D && readBuffer.Length > 13)
                {
                    if (readBuffer[3] - DIAG_PROTOCOL_ROUTING_TABLE_COMMAND == DIAG_PROTOCOL_PARAMETER_ID)
                    {
                        UInt16 next = (UInt16)(readBuffer[7] * 256 + readBuffer[8]);
                        byte dist = readBuffer[13];

                        route.UpdateRoute(next, dist);
                        eop = true;
                    }
                }
            }
            return eop;
        }

        /// <summary>
        /// Gets the same route data through the parameter command, asking for vectors 13, 30 and
        /// 31. The 10-byte reply [9, ua, ua, 100, 13, d, 30, hi, 31, lo] gives distance d and next
        /// hop hi * 256 + lo; for example hi 0x01 and lo 0x2C give 300.
        /// </summary>
        public bool RequestRadioRoutingInfo2(RadioRoute route)
        {
            byte[] buffer = new byte[256];
            int cnt = 0;
            bool eop = false;

            buffer[cnt++] = 0x00;    // length
            buffer[cnt++] = (byte)(route.UA / 256);
            buffer[cnt++] = (byte)(route.UA % 256);
            buffer[cnt++] = DIAG_PROTOCOL_PARAMETER_COMMAND;    // 
            buffer[cnt++] = 13;       // query parameter vector high low
            buffer[cnt++] = 30;
            buffer[cnt++] = 31;
            buffer[0] = (byte)(cnt - 1);

            SendData(buffer, cnt);
            Thread.Sleep(accessDelay);

            // read the rest of the results from other slots
            if (Read())
            {
                if (readBuffer[0] == 0x09 && readBuffer.Length > 9)
                {
                    if (readBuffer[3] == DIAG_PROTOCOL_PARAMETER_ID)
                    {
                        UInt16 next = (UInt16)(readBuffer[7] * 256 + readBuffer[9]);
                        int dist = readBuffer[5];

                        route.UpdateRoute2(next, dist);
                        eop = true;
                    }
                }
            }
            return eop;
        }

        /// <summary>
        /// Reads frequency table tableId from unit_address. On a reply with command 144, freqt is
        /// replaced with a new table; otherwise it is left as passed and false is returned.
        /// </summary>
        public bool RequestFreqTable(ref FrequencyTable freqt, UInt16 unit_address, byte tableId)
        {
            byte[] buffer = new byte[256];
            int cnt = 0;
            bool eop = false;

            buffer[0] = 0;
            cnt++;
            buffer[1] = (byte)(unit_address / 256);
            cnt++;
            buffer[2] = (byte)(unit_address % 256);
            cnt++;

            buffer[3] = DIAG_PROTOCOL_REQUEST_FREQ_COMMAND;
            cnt++;
            buffer[cnt++] = tableId;

            buffer[0] = (byte)(cnt - 1);
            SendData(buffer, cnt);

            Thread.Sleep(accessDelay);
            /////Now receive answer
            if (Read())
            {
                // The reply needs at least 7 bytes, so that the unit address at bytes 5 and 6 is
                // present.
                if (readBuffer.Length > 6 && readBuffer[3] - DIAG_PROTOCOL_REQUEST_FREQ_COMMAND == DIAG_PROTOCOL_PARAMETER_ID)
                {
                    FrequencyTable freq = new FrequencyTable();
                    int arrIndex = 0;

                    // Byte 4 is skipped; the unit address starts at index 5.
                    int proc = 5;

                    // process header
                    freq.UnitAddress = (UInt16)((readBuffer[proc++] << 8) + (readBuffer[proc++]));

                    // process body
                    while (proc + 3 < readBuffer.Length)
                    {
                        // C# evaluates operands left to right, so the first proc++ reads the high
                        // byte. Each range is 4 bytes, start then end, each big-endian. The loop
                        // needs all 4 bytes present, so a trailing partial range is dropped.
                        UInt16 start = (UInt16)((readBuffer[proc++] << 8) + (readBuffer[proc++]));
                        UInt16 end = (UInt16)((readBuffer[proc++] << 8) + (readBuffer[proc++]));

                        // Ranges fill FreqRanges from index 0 in reply order.
                        freq.FreqRanges[arrIndex++] = new FrequencyRange(start, end);
                    }

                    freqt = freq;
                    eop = true;
                }
                Thread.Sleep(accessDelay);
            }
            return eop;
        }

        /// <summary>
        /// Sends frequency table tableId from the network's FrequencyTables to unit_address and
        /// returns true when a reply with command 182 arrives. The table's data bytes follow the
        /// table id and must fit the 256-byte frame, which leaves at most 251 bytes; more would
        /// index past the buffer and throw.
        /// </summary>
        public bool SetFreqTable(UInt16 unit_address, byte tableId)
        {
            byte[] buffer = new byte[256];
            int cnt = 0;
            bool eop = false;

            buffer[0] = 0;
            cnt++;
            buffer[1] = (byte)(unit_address / 256);
            cnt++;
            buffer[2] = (byte)(unit_address % 256);
            cnt++;

            buffer[3] = DIAG_PROTOCOL_SET_FREQ_COMMAND;
            cnt++;
            buffer[cnt++] = tableId;

            FrequencyTable freq = radionetwork.FrequencyTables[tableId];
            List<byte> data = freq.GetDataArray();

            for (int i = 0; i < data.Count; i++)
            {
                buffer[cnt++] = data[i];
            }


            buffer[0] = (byte)(cnt - 1);
            SendData(buffer, cnt);
            Thread.Sleep(accessDelay);

            /////Now receive answer
            if (Read())
            {
                if (readBuffer.Length > 3 && readBuffer[3] - DIAG_PROTOCOL_SET_FREQ_COMMAND == DIAG_PROTOCOL_PARAMETER_ID)
                {
                    eop = true;
                }
                Thread.Sleep(accessDelay);
            }
            return eop;
        }

        /// <summary>
        /// Asks unit_address to store its frequency table. Sends only when the serial port is open
        /// or the IP socket is connected, then waits up to 15 s for a reply with command 183.
        /// </summary>
        public bool SaveFreqTable(UInt16 unit_address)
        {
            byte[] buffer = new byte[256];
            int cnt = 0;
            bool eop = false;

            buffer[0] = 0;
            cnt++;
            buffer[1] = (byte)(unit_address / 256);
            cnt++;
            buffer[2] = (byte)(unit_address % 256);
            cnt++;

            buffer[3] = DIAG_PROTOCOL_SAVE_FREQ_COMMAND;
            cnt++;

            buffer[0] = (byte)(cnt - 1);

            if (comport.IsOpen || (IsIpDiagMode && tcpclnt.Connected))
            {
                SendData(buffer, cnt);
                Thread.Sleep(200);

                /////Now receive answer
                if (Read(15000))
                {
                    if (readBuffer.Length > 3 && readBuffer[3] - DIAG_PROTOCOL_SAVE_FREQ_COMMAND == DIAG_PROTOCOL_PARAMETER_ID)
                    {
                        eop = true;
                    }
                    Thread.Sleep(accessDelay);
                }
            }
            return eop;
        }

        /// <summary>
        /// Sends the repeater list to unit_address and returns true on a reply with command 184.
        /// repeaters is a comma-separated list of decimal addresses, each sent as two bytes high
        /// first, so "5,300" becomes 0, 5, 1, 44. An empty or non-numeric entry makes
        /// Convert.ToUInt16 throw.
        /// </summary>
        public bool SetRepeaters(UInt16 unit_address, String repeaters)
        {
            byte[] buffer = new byte[256];
            int cnt = 0;
            bool eop = false;

            buffer[0] = 0;
            cnt++;
            buffer[1] = (byte)(unit_address / 256);
            cnt++;
            buffer[2] = (byte)(unit_address % 256);
            cnt++;

            buffer[3] = DIAG_PROTOCOL_REPEATER_COMMAND;
            cnt++;

            String[] units = repeaters.Split(new char[] { ',' });
            UInt16 unit;
            foreach (string unit_str in units)
            {
                unit = Convert.ToUInt16(unit_str);
                buffer[cnt++] = (byte)(unit / 256);
                buffer[cnt++] = (byte)(unit % 256);
            }

            buffer[0] = (byte)(cnt - 1);
            SendData(buffer, cnt);
            Thread.Sleep(accessDelay);

            /////Now receive answer
            if (Read())
            {
                if (readBuffer.Length > 3 && readBuffer[3] - DIAG_PROTOCOL_REPEATER_COMMAND == DIAG_PROTOCOL_PARAMETER_ID)
                {
                    eop = true;
                }
                Thread.Sleep(accessDelay);
            }
            return eop;
        }

        /// <summary>
        /// Reads channel channelId from unit_address using sub-command 0. A valid reply has byte 4
        /// equal to 0, byte 5 equal to channelId, a 32-bit frequency in bytes 6 to 9 high first,
        /// and the bw_dir byte at 10. ct is set to null when a reply arrives but fails those
        /// checks, and left unchanged when no matching reply arrives.
        /// </summary>
        public bool RequestChannelTable(ref ChannelTable ct, UInt16 unit_address, byte channelId)
        {
            byte[] buffer = new byte[256];
            int cnt = 0;
            bool eop = false;

            buffer[cnt++] = 0;
            buffer[cnt++] = (byte)(unit_address / 256);
            buffer[cnt++] = (byte)(unit_address % 256);
            buffer[cnt++] = DIAG_PROTOCOL_REQUEST_CHANNEL_TABLE_COMMAND;
            buffer[cnt++] = 0;
            buffer[cnt++] = channelId;
            buffer[0] = (byte)(cnt - 1);

            SendData(buffer, cnt);
            Thread.Sleep(accessDelay);

            /////Now receive answer
            if (Read())
            {
                if (readBuffer.Length > 10 && readBuffer[3] - DIAG_PROTOCOL_REQUEST_CHANNEL_TABLE_COMMAND == DIAG_PROTOCOL_PARAMETER_ID)
                {
                    ChannelTable channel = new ChannelTable();

                    int i = 4;
                    byte validity = readBuffer[i++];
                    byte channel_id = readBuffer[i++];
                    if (validity == 0 && channel_id == channelId)
                    {
                        // Example: the bytes 0x1A, 0x2B, 0x3C and 0x4D give 0x1A2B3C4D.
                        uint frequency = (uint)((readBuffer[i++] << 24) & 0xFF000000);
                        frequency |= (uint)((readBuffer[i++] << 16) & 0x00FF0000);
                        frequency |= (uint)((readBuffer[i++] << 8) & 0x0000FF00);
                        frequency |= (uint)(readBuffer[i++] & 0x000000FF);

                        byte bw_dir = readBuffer[i++];

                        channel.Frequency = frequency;
                        channel.BwDir = bw_dir;

                        ct = channel;
                        eop = true;
                    }
                    else
                    {
                        ct = null;
                        eop = false;
                    }
                }
                Thread.Sleep(accessDelay);
            }
            return eop;
        }

        /// <summary>
        /// Sends sub-command 1 with 255 to unit_address. Success needs a reply with command 192
        /// that echoes 1 and 255 in bytes 4 and 5.
        /// </summary>
        public bool ResetChannelTables(UInt16 unit_address)
        {
            byte[] buffer = new byte[256];
            int cnt = 0;
            bool eop = false;

            buffer[cnt++] = 0;
            buffer[cnt++] = (byte)(unit_address / 256);
            buffer[cnt++] = (byte)(unit_address % 256);
            buffer[cnt++] = DIAG_PROTOCOL_REQUEST_CHANNEL_TABLE_COMMAND;
            buffer[cnt++] = 1;
            buffer[cnt++] = DIAG_PROTOCOL_RESET_COMMAND;
            buffer[0] = (byte)(cnt - 1);

            SendData(buffer, cnt);
            Thread.Sleep(accessDelay);

            /////Now receive answer
            if (Read())
            {
                if (readBuffer.Length > 5 && readBuffer[3] - DIAG_PROTOCOL_REQUEST_CHANNEL_TABLE_COMMAND == DIAG_PROTOCOL_PARAMETER_ID)
                {
                    if (readBuffer[4] == 1 && readBuffer[5] == DIAG_PROTOCOL_RESET_COMMAND)
                        eop = true;
                }
                Thread.Sleep(accessDelay);
            }

            return eop;
        }

        /// <summary>
        /// Sends channel channelId from the network's ChannelTables with sub-command 1 and returns
        /// true on any reply with command 192. The data bytes must fit in the 250 bytes left in the
        /// frame.
        /// </summary>
        public bool SetChannelTable(UInt16 unit_address, byte channelId)
        {
            byte[] buffer = new byte[256];
            int cnt = 0;
            bool eop = false;

            buffer[cnt++] = 0;
            buffer[cnt++] = (byte)(unit_address / 256);
            buffer[cnt++] = (byte)(unit_address % 256);
            buffer[cnt++] = DIAG_PROTOCOL_REQUEST_CHANNEL_TABLE_COMMAND;
            buffer[cnt++] = (byte)1;
            buffer[cnt++] = channelId;
            ChannelTable ct = radionetwork.ChannelTables[channelId];
            List<byte> data = ct.GetDataArray();

            for (int i = 0; i < data.Count; i++)
            {
                buffer[cnt++] = data[i];
            }

            buffer[0] = (byte)(cnt - 1);
            SendData(buffer, cnt);
            Thread.Sleep(accessDelay);

            /////Now receive answer
            if (Read())
            {
                if (readBuffer.Length > 3 && readBuffer[3] - DIAG_PROTOCOL_REQUEST_CHANNEL_TABLE_COMMAND == DIAG_PROTOCOL_PARAMETER_ID)
                {
                    eop = true;
                }
                Thread.Sleep(accessDelay);
            }
            return eop;
        }

        /// <summary>
        /// Asks unit_address for its firmware version string. The reply's characters, from byte 4
        /// through the last byte the length byte covers, are appended to ret rather than assigned,
        /// so ret should come in empty. NUL characters are then removed from the whole string.
        /// </summary>
        public bool RequestFwVersion(ref string ret, UInt16 unit_address)
        {
            byte[] buffer = new byte[256];
            int cnt = 0;
            bool eop = false;

            buffer[0] = 0;
            cnt++;
            buffer[1] = (byte)(unit_address / 256);
            cnt++;
            buffer[2] = (byte)(unit_address % 256);
            cnt++;

            buffer[3] = DIAG_PROTOCOL_REQUEST_FIRMWARE_VERSION;
            cnt++;

            buffer[0] = (byte)(cnt - 1);

            SendData(buffer, cnt);
            Thread.Sleep(accessDelay);

            /////Now receive answer
            if (Read())
            {
                if (readBuffer.Length > 3)
                {
                    if (readBuffer[3] - DIAG_PROTOCOL_REQUEST_FIRMWARE_VERSION == DIAG_PROTOCOL_PARAMETER_ID)
                    {
                        // idx stops at readBuffer[0], the index of the frame's last byte, or at
                        // the end of what was actually read, whichever comes first.
                        for (int idx = DIAG_PROTOCOL_DATA_OFFSET + 1; idx < (readBuffer[0] + 1) && idx < readBuffer.Length; idx++)
                        {
                            ret = ret + (char)readBuffer[idx];
                        }
                        ret = ret.Replace(Convert.ToChar(0).ToString(), "");
                        eop = true;
                    }
                    Thread.Sleep(accessDelay);
                }
            }
            return eop;
        }

        /// <summary>
        /// Same exchange as RequestFwVersion, using the model-name command 57 and reply command
        /// 157.
        /// </summary>
        public bool RequestModelName(ref string ret, UInt16 unit_address)
        {
            byte[] buffer = new byte[256];
            int cnt = 0;
            bool eop = false;

            buffer[0] = 0;
            cnt++;
            buffer[1] = (byte)(unit_address / 256);
            cnt++;
            buffer[2] = (byte)(unit_address % 256);
            cnt++;

            buffer[3] = DIAG_PROTOCOL_REQUEST_MODEL_NAME;
            cnt++;

            buffer[0] = (byte)(cnt - 1);

            SendData(buffer, cnt);
            Thread.Sleep(accessDelay);

            /////Now receive answer
            if (Read())
            {
                if (readBuffer.Length > 3)
                {
                    if (readBuffer[3] - DIAG_PROTOCOL_REQUEST_MODEL_NAME == DIAG_PROTOCOL_PARAMETER_ID)
                    {
                        for (int idx = DIAG_PROTOCOL_DATA_OFFSET + 1; idx < (readBuffer[0] + 1) && idx < readBuffer.Length; idx++)
                        {
                            ret = ret + (char)readBuffer[idx];
                        }
                        ret = ret.Replace(Convert.ToChar(0).ToString(), "");
                        eop = true;
                    }
                    Thread.Sleep(accessDelay);
                }
            }
            return eop;
        }

        /// <summary>
        /// Same exchange as RequestFwVersion, using the serial-number command 41 and reply command
        /// 141.
        /// </summary>
        public bool RequestSerialNumber(ref string ret, UInt16 unit_address)
        {
            byte[] buffer = new byte[256];
            int cnt = 0;
            bool eop = false;

            buffer[0] = 0;
            cnt++;
            buffer[1] = (byte)(unit_address / 256);
            cnt++;
            buffer[2] = (byte)(unit_address % 256);
            cnt++;

            buffer[3] = DIAG_PROTOCOL_REQUEST_SERIAL_NUMBER;
            cnt++;

            buffer[0] = (byte)(cnt - 1);

            SendData(buffer, cnt);
            Thread.Sleep(accessDelay);

            /////Now receive answer
            if (Read())
            {
                if (readBuffer.Length > 3)
                {
                    if (readBuffer[3] - DIAG_PROTOCOL_REQUEST_SERIAL_NUMBER == DIAG_PROTOCOL_PARAMETER_ID)
                    {
                        for (int idx = DIAG_PROTOCOL_DATA_OFFSET + 1; idx < (readBuffer[0] + 1) && idx < readBuffer.Length; idx++)
                        {
                            ret = ret + (char)readBuffer[idx];
                        }
                        ret = ret.Replace(Convert.ToChar(0).ToString(), "");
                        eop = true;
                    }
                    Thread.Sleep(accessDelay);
                }
            }
            return eop;
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Switches an AT radio into command mode. Clears both buffers, sends +++ with no line end,
        /// waits 1.2 s and reads away the answer, then sends AT and requires a reply with OK after
        /// its first character.
        /// </summary>
        private bool RequestCommandMode()
        {
            bool eop = true;
            int i = 0;
            int j = 0;


            int buffer_size = 0;
            string[] processStr = new string[256];
            string str = "";

            // initialize string
            for (j = 0; j < processStr.Length; j++)
                processStr[j] = "";

            // discard in and out buffer
            comport.DiscardOutBuffer();
            comport.DiscardInBuffer();

            // send escape
            processStr[i] = "+++";
            str = processStr[i];

            SendData(str);

            // The +++ answer is read only to empty the input; its result is overwritten by the AT
            // check.
            Thread.Sleep(1200);
            eop = Read();
            Thread.Sleep(200);

            // send AT
            str = "";
            i = 0;

            j = 0;
            for (j = 0; j < processStr.Length; j++)
                processStr[j] = "";

            i = 0;
            processStr[i++] = "AT";
            processStr[i++] = "\r";
            processStr[i++] = "\n";

            for (j = 0; j < i; j++)
                str += processStr[j];

            SendData(str);

            Thread.Sleep(50);

            // Now receive answer
            eop = Read();
            Thread.Sleep(100);

            // Check if reply is "OK"
            buffer_size = 0;

            buffer_size = readstring.Length;
            if (buffer_size <= 0)
            {
                eop = false;
            }
            else
            {
                if (readstring.IndexOf("OK", 0) <= 0)
                {
                    eop = false;
                }
            }

            return eop;
        }

        /// <summary>
        /// Sends ATA to return to data mode. No reply is read, and the method always returns true.
        /// </summary>
        private bool RequestDataMode()
        {
            bool eop = true;
            int i = 0;
            int j = 0;
            int buffer_size = 0;
            string[] processStr = new string[256];
            string str = "";

            str = "";
            i = 0;
            j = 0;
            buffer_size = 0;
            for (j = 0; j < processStr.Length; j++)
                processStr[j] = "";

            i = 0;
            processStr[i++] = "ATA";
            processStr[i++] = "\r";
            processStr[i++] = "\n";

            for (j = 0; j < i; j++)
                str += processStr[j];

            SendData(str);
            return eop;
        }

        /// <summary>
        /// Uses the default wait of 2 s.
        /// </summary>
        private bool Read()
        {
            return this.Read(2000);
        }

        /// <summary>
        /// Fills readstring in AT mode, or readBuffer in the diagnostic modes, and returns true if
        /// anything arrived. waitTime applies only to the diagnostic modes.
        /// </summary>
        private bool Read(int waitTime)
        {
            bool eop = false;
            int nTickCount = Environment.TickCount;

            #region AT Mode
            //****** A/T Command Line Mode
            if (this.IsTextMode && this.comport.IsOpen)
            {
                int n = 0;
                readstring = "";

                // AT replies carry no length, so reading stops after six polls in a row find
                // nothing, about 300 ms of silence at 50 ms per poll. Each chunk received resets
                // the count, so a radio that keeps sending keeps this loop going.
                while (true)
                {
                    string chrs = comport.BytesToRead > 0 ? comport.ReadExisting() : "";
                    if (chrs.Length > 0)
                    {
                        n = 0;
                        readstring = readstring + chrs;
                    }
                    else
                        n++;

                    if (n > 5) break;

                    Thread.Sleep(50);
                }

                if (readstring.Length > 0) eop = true;
            }
            #endregion

            #region Diagnostics

            else
            {
                //****** Diagnostics Port
                if (this.IsIpDiagMode)
                {
                    if (tcpclnt.Connected)
                    {
                        int dataAvaialbleSize = 0;
                        int total = 0;
                        byte[] buffer = new byte[256];

                        int expectedTotalBytes = 0;
                        // Collects bytes until the frame is complete or waitTime ms have passed. A
                        // frame is complete when total reaches its first byte plus 1; for example,
                        // a length byte of 7 needs 8 bytes. That byte is at most 255, so a
                        // complete frame always fits the 256-byte buffer.
                        while (Environment.TickCount - nTickCount < waitTime)
                        {
                            // Exceptions from the stream are swallowed, and the loop tries again
                            // until waitTime runs out.
                            try
                            {
                                dataAvaialbleSize = tcpclnt.Available;
                                if (dataAvaialbleSize == 0)
                                {
                                    // While idle, the loop sleeps for accessDelay and pumps the
                                    // Windows message queue, so UI events can run during the wait.
                                    Thread.Sleep(accessDelay);
                                    Application.DoEvents();
                                    continue;
                                }
                                // Never reads more than the buffer has room for; extra bytes stay
                                // in the socket for the next Read.
                                if (dataAvaialbleSize > buffer.Length - total)
                                    dataAvaialbleSize = buffer.Length - total;
                                byte[] buff = new byte[dataAvaialbleSize];
                                dataAvaialbleSize = stm.Read(buff, 0, dataAvaialbleSize);

                                Buffer.BlockCopy(buff, 0, buffer, total, dataAvaialbleSize);
                                total += dataAvaialbleSize;

                                // The expected size comes from the first byte received. A frame
                                // whose first byte is 0 is complete as soon as it arrives, and
                                // bytes of a following frame that arrive in the same chunk stay in
                                // readBuffer after this one.
                                if (expectedTotalBytes == 0)
                                    expectedTotalBytes = buffer[0];

                                if (expectedTotalBytes + 1 > total)
                                    continue;
                                break;
                            }
                            catch
                            {
                            }
                        }

                        // A partial frame still counts as success; callers check the length they
                        // need before parsing.
                        if (total > 0)
                        {
                            this.readBuffer = new byte[total];
                            System.Array.Copy(buffer, this.readBuffer, total);
                            eop = true;
                        }
                        else
                            this.readBuffer = new byte[0];
                    }
                }
                else
                {
                    if (comport.IsOpen)
                    {
                        int dataAvaialbleSize = 0;
                        int total = 0;
                        byte[] buffer = new byte[256];

                        int expectedTotalBytes = 0;
                        // Same collection loop as the IP branch, on the serial port using
                        // BytesToRead.
                        while (Environment.TickCount - nTickCount < waitTime)
                        {
                            try
                            {
                                dataAvaialbleSize = comport.BytesToRead;
                                if (dataAvaialbleSize == 0)
                                {
                                    Thread.Sleep(accessDelay);
                                    Application.DoEvents();
                                    continue;
                                }
                                if (dataAvaialbleSize > buffer.Length - total)
                                    dataAvaialbleSize = buffer.Length - total;
                                byte[] buff = new byte[dataAvaialbleSize];
                                dataAvaialbleSize = comport.Read(buff, 0, dataAvaialbleSize);
                                
                                Buffer.BlockCopy(buff, 0, buffer, total, dataAvaialbleSize);
                                total += dataAvaialbleSize;

                                if (expectedTotalBytes == 0)
                                    expectedTotalBytes = buffer[0];

                                if (expectedTotalBytes + 1 > total)
                                    continue;
                                break;
                            }
                            catch
                            {
                            }
                        }

                        if (total > 0)
                        {
                            this.readBuffer = new byte[total];
                            System.Array.Copy(buffer, this.readBuffer, total);
                            eop = true;
                        }
                        else
                            this.readBuffer = new byte[0];
                    }
                }

                
            }

            #endregion


            // Diagnostic replies are logged to the console as hex after a << marker.
            if (eop && !this.IsTextMode)
            {
                Console.Write("<<");
                for (int i = 0; i < readBuffer.Length; i++)
                {
                    Console.Write("{0:X2}", readBuffer[i]);
                }
                Console.WriteLine();
            }

            return eop;
        }

        /// <summary>
        /// Writes text only in AT mode with the port open; otherwise the call does nothing.
        /// </summary>
        private void SendData(string strcommand)
        {
            if (this.IsTextMode)
            {
                if (comport.IsOpen)
                    comport.Write(strcommand);
            }
        }

        /// <summary>
        /// Writes the first count bytes of a frame, in the diagnostic modes only. Write errors are
        /// shown in a message box and not rethrown, so callers go on to their Read as if the send
        /// had succeeded.
        /// </summary>
        private void SendData(byte[] strcommand, int count)
        {

            if (!this.IsTextMode)
            {
                #region Diagnostic
                try
                {
                    if (IsIpDiagMode)
                    {
                        if (this.tcpclnt.Connected)
                        {
                            this.stm.Write(strcommand, 0, count);
                        }
                    }
                    else
                    {
                        if (comport.IsOpen)
                        {
                            // Serial sends are logged as hex after >>; IP sends are not logged.
                            Console.Write(">>");
                            for (int i = 0; i < count; i++)
                            {
                                Console.Write("{0:X2}", strcommand[i]);
                            }
                            Console.WriteLine();

                            comport.Write(strcommand, 0, count);
                        }
                    }
                }
                catch(Exception e) 
                {
                    MessageBox.Show(e.Message);
                }

                #endregion


            }
        }

        /// <summary>
        /// Turns an enum name such as B115200 into 115200 by dropping its first character.
        /// Convert.ToInt32 throws if the rest is not a number.
        /// </summary>
        public static int convertBaudRateEnumToInt(BaudRate enum_rate)
        {
            //remove "B" part
            string baudrate_str = enum_rate.ToString();
            baudrate_str = baudrate_str.Remove(0, 1);

            return Convert.ToInt32(baudrate_str);
        }

        /// <summary>
        /// Maps a raw value to its option's display text. If several options share the value the
        /// last one wins, and an unmatched value comes back unchanged.
        /// </summary>
        private String convertValueToReadable(String value, RadioAttributeOption[] array_values)
        {
            String readable = value;

            foreach (RadioAttributeOption option in array_values)
            {
                if (option.Value == value)
                    readable = option.Display;
            }
            return readable;
        }

        /// <summary>
        /// Decodes a diagnostic reply given as characters from the command byte on, one byte per
        /// character. If the command is 100 (the character d) and vectors are given, the
        /// vector/value pairs are combined into a number and mapped to an option display.
        /// Otherwise, if the command equals diagComm plus 100, the rest of the reply is returned as
        /// text. Anything else gives an empty string. value must not be empty.
        /// </summary>
        private String parseDiagProtocol(String value, String diagComm, RadioAttributeOption[] array_values, String[] vectors)
        {
            String readable = "";
            char[] processStr = value.ToCharArray();

            String result = "";
            int procIdx = 0;
            UInt32 data = 0;

            if(processStr[0] == 'd' && vectors.Length > 0)
            {
                String firstVector = vectors[0];
                procIdx++;

                // Skips pairs until the first vector is found; if it never appears, the result is
                // empty.
                while ((byte)processStr[procIdx] != Convert.ToByte(firstVector))
                {
                    procIdx += 2;
                    if (procIdx >= processStr.Length)
                        return "";
                }

                // Each vector expects its pair at the next position. Example: characters [100, 30,
                // 1, 31, 44] with vectors 30 and 31 give 1 * 256 + 44 = 300. A pair whose vector
                // differs adds nothing but still advances the position.
                foreach (String vector in vectors)
                {
                    //confirm that the next match to vector 
                    if ((byte)processStr[procIdx] == Convert.ToByte(vector))
                    {
                        data = (data * 256) + processStr[procIdx + 1];
                    }

                    result = data.ToString();

                    procIdx += 2;
                }

                if (result.Length > 0)
                {
                    readable = result;
                    foreach (RadioAttributeOption option in array_values)
                    {
                        if (option.Value == result)
                            readable = option.Display;
                    }
                }
                
            }
            else if ((Int32)processStr[0] - Convert.ToInt32(diagComm) == DIAG_PROTOCOL_PARAMETER_ID)
            {
                // Copies every character after the command byte.
                for (int i = 1; i < processStr.Length; i++)
                {
                    readable = readable + processStr[i];
                }
            }

            return readable;
        }

        /// <summary>
        /// Builds a write frame as a string of byte-valued characters: a length byte, two zero
        /// address bytes that writeToDiagnosticPort fills in later, the command from diagComm, then
        /// one vector/value pair per vector. The value comes from the option whose Display equals
        /// value; with no options, it comes from value parsed as an unsigned number.
        /// </summary>
        private String composeDiagProtocol(String value, String diagComm, RadioAttributeOption[] array_values, String[] vectors)
        {
            byte[] processStr = new byte[256];
            String ret = "";
            int procIdx = 0;

            UInt32 data = 0;
            int i;
            int packet_size = 0;


            processStr[0] = 0;
            packet_size++;
            processStr[1] = 0;
            packet_size++;
            processStr[2] = 0;
            packet_size++;
            processStr[3] = Convert.ToByte(diagComm);
            packet_size++;
            procIdx = 4;

            // With no options, a numeric value goes into data. Text that does not parse is copied
            // byte by byte from index 4 and counted in packet_size.
            if (array_values.Length <= 0)
            {
                try
                {
                    bool bRet = UInt32.TryParse(value, out data);
                    if (!bRet)
                    {
                        for (i = 0; i < value.Length; i++)
                        {
                            processStr[procIdx + i] = (byte)(value[i]);
                            packet_size++;
                        }
                    }
                }
                catch
                {
                    for (i = 0; i < value.Length; i++)
                    {
                        processStr[procIdx + i] = (byte)(value[i]);
                        packet_size++;
                    }
                    
                } 
            }
            // If options exist but none has this display text, data stays 0 and every vector is
            // sent with value 0.
            foreach (RadioAttributeOption option in array_values)
            {
                if (option.Display == value)
                {
                    data = Convert.ToUInt32(option.Value);
                }
            }
            for (i = 0; i < vectors.Length; i++)
            {
                // Values are split across the vectors most significant byte first. Example:
                // vectors 30 and 31 with value 300 give byte_offset 8 and then 0, so pairs (30, 1)
                // and (31, 44). A single vector takes only the low byte of data.
                int byte_offset = (8 * (vectors.Length - 1 - i));
                processStr[procIdx + (i * 2)] = Convert.ToByte(vectors.GetValue(i));
                processStr[procIdx + i * 2 + 1] = (byte)((((ulong)(data)) & (((UInt32)0xFF) << byte_offset)) >> byte_offset);
                packet_size += 2;
            }

            // The length byte is the header plus pairs minus one, so two vectors give 8 bytes and
            // a length of 7.
            processStr[0] = (byte)(packet_size - 1);

            for (i = 0; i < packet_size; i++)
            {
                ret = ret + (char)processStr[i];
            }
            return ret;
        }

        /// <summary>
        /// Reverse of convertValueToReadable: maps display text to the option value, with the last
        /// match winning and unmatched text returned unchanged.
        /// </summary>
        private String convertReadableToValue(String readable, RadioAttributeOption[] array_values)
        {
            String value = readable;

            foreach (RadioAttributeOption option in array_values)
            {
                if (option.Display == readable)
                    value = option.Value;
            }

            return value;
        }

        /// <summary>
        /// Waits for an upgrade ack with reply command 165 and action_id echoed in byte 4, from
        /// unit_address or from any unit when it is 0. Download acks must echo seq_no in bytes 5
        /// and 6; CRC acks return the radio's CRC through crc; flash acks succeed only with status
        /// 0 in byte 5; other actions succeed on any matching ack.
        /// </summary>
        private bool checkUpgradeAck(UInt16 unit_address, byte action_id, UInt16 seq_no, ref UInt16 crc, bool required)
        {
            bool ack_detected = false;
            // An initial pause of DIAG_PROTOCOL_PARAMETER_COMMAND milliseconds, which is 20.
            Thread.Sleep(DIAG_PROTOCOL_PARAMETER_COMMAND);

            // Up to ten Read calls of up to 2 s each. When required is false, a Read that finds
            // nothing sets the result to true but the loop keeps going, so a later flash ack with
            // nonzero status can still turn it back to false.
            for(int i = 10; i > 0;i--)
            {
                bool got_msg = this.Read();
                if (got_msg)
                {
                    // Frames from other units, frames with other commands or actions, and download
                    // acks for another segment are skipped, and the next Read is tried.
                    if (readBuffer[0] >= 4 && readBuffer.Length > 4)
                    {
                        UInt16 src_unit_id = readBuffer[1];
                        src_unit_id *= 256;
                        src_unit_id += readBuffer[2];
                        if ((src_unit_id == unit_address || unit_address == 0) && readBuffer[3] - DIAG_PROTOCOL_NETWORK_UPGRADE_COMMAND == DIAG_PROTOCOL_PARAMETER_ID && readBuffer[4] == action_id)
                        {
                            if(action_id == DIAG_PROTOCOL_UPGRADE_ACTION_DOWNLOAD)
                            {
                                if (readBuffer.Length >= 7)
                                {
                                    UInt16 ack_segno = readBuffer[5];
                                    ack_segno *= 256;
                                    ack_segno += readBuffer[6];
                                    if (ack_segno == seq_no)
                                    {
                                        ack_detected = true;
                                        break;
                                    }
                                }
                            }
                            else if (action_id == DIAG_PROTOCOL_UPGRADE_ACTION_CRC)
                            {
                                if (readBuffer.Length >= 7)
                                {
                                    crc = readBuffer[5];
                                    crc *= 256;
                                    crc += readBuffer[6];
                                    ack_detected = true;
                                    break;
                                }
                            }
                            else if (action_id == DIAG_PROTOCOL_UPGRADE_ACTION_FLASH)
                            {
                                // A flash ack with a nonzero status ends the wait at once with
                                // false.
                                if (readBuffer.Length >= 6)
                                {
                                    ack_detected = (0 == readBuffer[5]);
                                    break;
                                }
                            }
                            else
                            {
                                ack_detected = true;
                                break;
                            }
                        }

                    }
                    
                }
                else
                {
                    //no message, and no ack required, just think that the message has gone over.
                    if(!required)
                        ack_detected = true;
                }

            }
            return ack_detected;
        }

        /// <summary>
        /// Sends one parameter request listing all the vectors to unit_address and appends the raw
        /// reply to result. The frame is sized exactly: four header bytes plus one byte per vector.
        /// Returns false only when nothing arrived.
        /// </summary>
        private bool ReadDiagParamList(UInt16 unit_address, List<byte> allVectors, ref List<byte> result)
        {
            bool eop = true;

            // Example: 3 vectors give a 7-byte frame whose length byte is 6.
            int packetLength = allVectors.Count + 4;
            byte[] buffer = new byte[packetLength];

            int cnt = 0;
            buffer[cnt++] = (byte)(packetLength - 1);	// length
            buffer[cnt++]  = (byte)(unit_address / 256);	// Unitaddress MSB
            buffer[cnt++] = (byte)(unit_address % 256);	// Unitaddress LSB
            buffer[cnt++] = DIAG_PROTOCOL_PARAMETER_COMMAND;	// command id

            foreach (byte vector in allVectors)
            {
                buffer[cnt++] = vector;     // vector
            }
            SendData(buffer, packetLength);
            Thread.Sleep(accessDelay);

	        if(Read())
	            result.AddRange(readBuffer);
	        else
		        eop = false;

            return eop;
        }

        /// <summary>
        /// Decodes a parameter-list reply into radio_attributes. The length byte must equal the
        /// byte count minus 1, and only reply command 100 is processed; the source address is read
        /// but not checked. Returns false for a short or mislengthed frame, or when a multi-vector
        /// attribute's pairs are incomplete or out of order; values stored before that point are
        /// kept.
        /// </summary>
        private bool ParseDiagParamListResult(List<byte> result)
        {
            if (result.Count < 3)
                return false;


            int headerIndex = 0;
            byte bufferSize = result[headerIndex++];
            if (result.Count - 1 != bufferSize)
                return false;

            UInt16 src_unit_id = 0;
            src_unit_id |= (UInt16)(result[headerIndex++] << 8);
            src_unit_id |= (result[headerIndex++]);

            byte bodyCmdId = result[headerIndex++];
            byte vector = 0;
            UInt32 val = 0;
            if (bodyCmdId == 100)
            {
                // Pairs whose vector starts no attribute are skipped. Unlike ProcessGroup,
                // network-level attributes are matched too, and they are also stored in
                // radio_attributes.
                while (headerIndex + 1 < result.Count)
                {

                    vector = result[headerIndex++];
                    val = result[headerIndex++];


                    foreach (RadioAttribute x in radionetwork._RadioTemplate.RadioAttributes)
                    {
                        // Uses the same big-endian combining as ProcessGroup: vectors 30 and 31
                        // with values 1 and 44 give 300.
                        if (x.VectorList != null && x.VectorList.Count > 0 && Convert.ToByte(x.VectorList[0]) == vector)
                        {
                            bool eop = true;
                            for (int i = 1; i < x.VectorList.Count; i++)
                            {
                                if (headerIndex + 1 >= result.Count)
                                    return false;
                                vector = result[headerIndex++];
                                if (Convert.ToByte(x.VectorList[i]) == vector)
                                {
                                    val = ((val << 8) + result[headerIndex++]);
                                }
                                else
                                {
                                    val = result[headerIndex++];
                                    eop = false;
                                    break;
                                }
                            }
                            if (eop)
                            {
                                string ret = val.ToString();
                                String name = x.AttributeName;
                                if (ret.Length > 0)
                                {
                                    //Calculate the real value for RSSI and Temperature
                                    if (name.Contains("RSSI"))
                                        ret = Utilities.GetRSSI(ret).ToString();
                                    else if (name.Contains("Temperature"))
                                        ret = Utilities.GetTemperature(ret).ToString();
                                    else if (name.Contains("Voltage"))
                                    {
                                        if (radionetwork._RadioTemplate.RadioTemplateModelName.Contains("NANO"))
                                            ret = Math.Round(Utilities.GetVoltageNano(ret), 2).ToString();
                                        else
                                            ret = Math.Round(Utilities.GetVoltage(ret), 2).ToString();
                                    }
                                    else if (name.Contains("VSWR"))
                                        ret = Math.Round(Utilities.GetVSWR(ret), 2).ToString();
                                }
                                // The unit-converted value is stored first, then replaced by the
                                // option display if the raw value matches an option.
                                this.radio_attributes[x.AttributeName] = ret;


                                if (x.OptionList != null && x.OptionList.Count > 0)
                                {
                                    foreach (RadioAttributeOption option in x.OptionList)
                                    {
                                        if (option.Value == val.ToString())
                                        {
                                            this.radio_attributes[x.AttributeName] = option.Display;
                                            break;
                                        }
                                    }


                                }
                            }
                            else
                                return false;
                            break;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sends an AT query and returns the text between the echoed command and the next CR LF.
        /// Returns an empty string when there is no reply or no OK after the first character.
        /// Example: for a command X, the reply X CR LF 5 CR LF CR LF OK yields 5.
        /// </summary>
        private String readFromATCommandPort(String str_atcommand)
        {
            bool eop = true;
            int i = 0;
            int j = 0;
            int buffer_size = 0;
            string[] processStr = new string[256];
            string str = "";
            String value = "";

            for (j = 0; j < processStr.Length; j++)
                processStr[j] = "";

            // form command string
            i = 0;
            processStr[i++] = str_atcommand;
            processStr[i++] = "\r";
            processStr[i++] = "\n";

            for (j = 0; j < i; j++)
                str += processStr[j];

            SendData(str);

            Thread.Sleep(100);

            // receive portion ::
            eop = Read();

            Thread.Sleep(100);

            buffer_size = 0;


            buffer_size = readstring.Length;
            if (buffer_size <= 0)
            {
                eop = false;
            }
            else if (readstring.IndexOf("OK", 0) > 0)
            {
                int malloc_size = str.Length;
                int posStart = 0;
                int posNext = 0;

                // The echo is searched for together with its CR LF, and the value starts right
                // after it.
                posStart = readstring.IndexOf(str, posNext);

                posNext = posStart + malloc_size;

                // retrieve the reply value
                posStart = readstring.IndexOf("\r\n", posNext);
                value = readstring.Substring(posNext, posStart- posNext );

            }

            if (eop) return value;
            return "";
        }

        /// <summary>
        /// Sends the command and value joined and followed by CR LF; for example at&amp;f with 3
        /// gives at&amp;f3. Returns true only if the reply has OK after its first character.
        /// </summary>
        private bool writeToATCommandPort(String str_atcommand, String strvalue)
        {
            bool eop = true;
            int i = 0;
            int j = 0;
            int buffer_size = 0;
            string[] processStr = new string[256];
            string str = "";

            for (j = 0; j < processStr.Length; j++)
                processStr[j] = "";

            i = 0;
            processStr[i++] = str_atcommand;
            processStr[i++] = strvalue;
            processStr[i++] = "\r";
            processStr[i++] = "\n";

            for (j = 0; j < i; j++)
                str += processStr[j];

            SendData(str);

            Thread.Sleep(100);

            //Now receive answer
            eop = Read();

            Thread.Sleep(100);

            //  check if the reply is "OK"
            buffer_size = 0;

            buffer_size = readstring.Length;
            if (buffer_size <= 0)
            {
                eop = false;
            }
            else
            {
                if (readstring.IndexOf("OK", 0) <= 0)
                {
                    eop = false;
                }
            }

            return eop;
        }

        /// <summary>
        /// Sends a get frame with command str_getDiag and the given vectors, waits up to 10 s for a
        /// reply, and returns it as characters from the command byte through the last byte the
        /// length byte covers. Replies of 4 bytes or fewer give an empty string. When unit_address
        /// is nonzero, a reply from another unit also gives an empty string; unit 0 accepts a reply
        /// from any unit.
        /// </summary>
        private String readFromDiagnosticPort(UInt16 unit_address, String str_getDiag, String[] vectors)
        {
            bool eop = true;
            int i = 0;
            int j = 0;
            int buffer_size = 0;
            byte[] processBuffer = new byte[256];
            String processStr = "";

            for (j = 0; j < processBuffer.Length; j++)
                processBuffer[j] = 0;

            // form command string

            i = 0;
            processBuffer[i] = (byte)0;
            i++;

            processBuffer[1] = (byte)(unit_address / 256);
            i++;

            processBuffer[2] = (byte)(unit_address % 256);
            i++;

            processBuffer[i++] = Convert.ToByte(str_getDiag);

            foreach (String vector in vectors)
            {
                processBuffer[i++] = Convert.ToByte(vector);
            }


            processBuffer[0] = (byte)(i - 1);
            SendData(processBuffer, i);

            // receive portion ::
            eop = Read(10000);
            buffer_size = 0;
            buffer_size = readBuffer.Length;
            if (buffer_size <= 4)
            {
                eop = false;
            }
            else
            {
                int idx = 0;

                UInt16 ans_ua = 0;
                if (unit_address > 0)
                {
                    ans_ua = readBuffer[idx + DIAG_PROTOCOL_UA_OFFSET]; //unit address MSB
                    ans_ua *= 256; 
                    ans_ua += readBuffer[idx + DIAG_PROTOCOL_UA_OFFSET + 1]; //unit address LSB

                    if (ans_ua != unit_address)
                    {
                        return "";
                    }
                }

                i = 3;
                // Example: the reply [5, 0, 7, 100, 30, 12] yields the characters 100, 30 and 12.
                // The bound on buffer_size stops early if fewer bytes arrived than the length byte
                // claims.
                while (i <= readBuffer[idx] && i + idx < buffer_size)
                {
                    processStr = processStr + (char)(readBuffer[i + idx]);
                    i++;
                }
            }
            if (eop) return processStr;
            return "";
        }

        /// <summary>
        /// Writes unit_address into bytes 1 and 2 of a composed frame, sends it, then waits
        /// accessDelay. No reply is read, so the result is always true. buffer must be at least 3
        /// characters long, and each character is truncated to a byte.
        /// </summary>
        private bool writeToDiagnosticPort(UInt16 unit_address, String buffer)
        {
            bool eop = true;
            int buffer_size = buffer.Length;
            int i = 0;
            byte[] processStr = new byte[buffer_size];

            for (i = 0; i < buffer.Length; i++)
                processStr[i] = (byte)buffer[i];

            processStr[1] = (byte)(unit_address / 256);
            processStr[2] = (byte)(unit_address % 256);

            SendData(processStr, buffer_size);
            Thread.Sleep(accessDelay);
            return eop;
        }


        #endregion
    }



}
