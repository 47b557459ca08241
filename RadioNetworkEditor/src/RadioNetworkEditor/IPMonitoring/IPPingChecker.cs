/*
 * Runs a background thread that checks one IP radio per pass, round-robin, and reports whether it
 * answers a ping to the main form. The constructor copies the ping options from the main form's
 * Options and starts the thread at once. UpdateOptions writes new settings under a lock, and the
 * thread copies them at the start of each pass. Each pass rebuilds the radio list, pings the next
 * radio in turn and records the result on it. Close sets a flag that the loop and the retry loop
 * both check.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Net.NetworkInformation;

using DalleTro.RadioNetworkEngine;

namespace DalleTro.RadioNetworkEditor
{
    /// <summary>
    /// IP ping checker
    /// </summary>
    public class IPPingChecker
    {
        /// <summary>
        /// One Ping instance, used only from the background thread for every send.
        /// </summary>
        private Ping m_pingSender;
        private PingOptions m_pingOptions;
        private byte[] m_pingBuffer;

        private bool USE_PING_CHECKER = false;
        private int INTERVAL = 1000;
        private int TIMEOUT = 8000;
        private int RETRY = 4;
        /// <summary>
        /// Index of the last radio pinged, starting at -1 so the first increment selects index 0.
        /// </summary>
        private int m_index;

        /// <summary>
        /// Checked at the top of each pass and after each failed ping attempt, so stopping waits
        /// for the current sleep and send to finish.
        /// </summary>
        private bool m_exit;
        private MainForm m_mainForm;

        /// <summary>
        /// Guards the four option fields so the thread never reads a half-applied update.
        /// </summary>
        private object m_lock = new object();
        private List<RadioNetworkObject> m_radios = new List<RadioNetworkObject>();
        /// <summary>
        /// Initializes a new instance of the <see cref="IPPingChecker"/> class.
        /// </summary>
        /// <param name="mainForm">The main form.</param>
        public IPPingChecker(MainForm mainForm)
        {
            m_exit = false;
            m_mainForm = mainForm;

            USE_PING_CHECKER = m_mainForm.Options.UsePingChecker;
            INTERVAL = m_mainForm.Options.PingCheckerInterval;
            TIMEOUT = m_mainForm.Options.PingCheckerTimeout;
            RETRY = m_mainForm.Options.PingCheckerRetry;

            m_index = -1;
            SetBuffer();
            m_pingSender = new Ping();
            m_pingOptions = new PingOptions();
            m_pingOptions.DontFragment = true;

            // The thread starts inside the constructor, so the main form's Options must already be
            // loaded.
            Thread thread = new Thread(new ParameterizedThreadStart(this.PingAllIPUnits));
            thread.Start();
        }

        /// <summary>
        /// Updates the options.
        /// </summary>
        /// <param name="options">The options.</param>
        public void UpdateOptions(Options options)
        {
            lock (m_lock)
            {
                USE_PING_CHECKER = options.UsePingChecker;
                INTERVAL = options.PingCheckerInterval;
                TIMEOUT = options.PingCheckerTimeout;
                RETRY = options.PingCheckerRetry;
            }
        }

        /// <summary>
        /// Determine the message string to send. 
        /// </summary>
        public void SetBuffer()
        {
            string data = new string('A', 32);
            m_pingBuffer = Encoding.ASCII.GetBytes(data);
        }

        #region Ping radios
        /// <summary>
        /// Pings at most one radio per pass: with 3 radios and a 1000 ms interval, each radio is
        /// visited about every 3 seconds, plus ping time.
        /// </summary>
        private void PingAllIPUnits(Object obj)
        {
            bool usePingChecker = false;
            int interval = 1000;
            int timeout = 8000;
            int retry = 4;

            while (!this.m_exit)
            {
                bool accessible;

                lock (m_lock)
                {
                    usePingChecker = USE_PING_CHECKER;
                    interval = INTERVAL;
                    timeout = TIMEOUT;
                    retry = RETRY;
                }

                // The sleep comes before the enabled check, so a disabled checker still wakes once
                // per interval to pick up option changes.
                Thread.Sleep(interval);

                if (usePingChecker)
                {
                    lock (m_radios)
                    {
                        // The list is rebuilt each pass, so m_index may exceed the new count and
                        // then wraps below.
                        QueryRadioList();

                        if (m_radios.Count > 0)
                        {
                            m_index++;
                            // With 3 radios, m_index goes 2 to 3 and wraps to 0.
                            if (m_index >= m_radios.Count)
                                m_index = 0;

                            // Can block for up to retry × timeout, for example 4 × 8000 ms = 32 s.
                            accessible = Ping(m_radios[m_index].IpAddress, timeout, retry);

                            ((BaseIpRadio)m_radios[m_index]).Accessible = accessible;
                            m_mainForm.UpdatePingCheckerResult(m_radios[m_index]);
                        }
                        else
                        {
                            // Reset so the first radio is checked first once any radios appear.
                            m_index = -1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true on the first reply with status Success. A thrown PingException or
        /// ArgumentException counts as a failed attempt, and a retry of zero or less returns false
        /// without sending.
        /// </summary>
        private bool Ping(string ipAddress, int timeout, int retry)
        {
            bool success = false;

            for (int ii = 0; ii < retry; ii++)
            {
                PingReply pingReply = null;
                try
                {
                    pingReply = m_pingSender.Send(ipAddress, timeout, m_pingBuffer, m_pingOptions);
                }
                catch (PingException)
                { }
                catch (ArgumentException)
                { }
                if (pingReply != null && pingReply.Status == IPStatus.Success)
                {
                    success = true;
                    break;
                }

                if (this.m_exit)
                    break;
            }

            return success;
        }

        /// <summary>
        /// Keeps only BaseIpRadio objects with a non-null ID outside the "Uncommitted" subfolder,
        /// in networks whose template uses SNMP. An exception ends the scan and keeps the radios
        /// already added.
        /// </summary>
        private void QueryRadioList()
        {
            //Load the radio list every time, in case the user has changed any options
            m_radios = new List<RadioNetworkObject>();

            try
            {
                if (m_mainForm._RadioNetworkPackExplorer._RadioNetworkPack != null)
                {
                    foreach (RadioNetwork radioNetwork in m_mainForm._RadioNetworkPackExplorer._RadioNetworkPack.RadioNetworks)
                    {
                        if (radioNetwork._RadioTemplate.UseSnmp)
                        {
                            foreach (RadioNetworkObject radio in radioNetwork.RadioNetworkObjects)
                            {
                                if (radio is BaseIpRadio && radio.ID != null && radio.SubFolder != "Uncommitted")
                                {
                                    m_radios.Add(radio);
                                }
                            }
                        }
                    }
                }
            }
            catch
            { }
        }
        #endregion

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            m_exit = true;
        }
    }
}
