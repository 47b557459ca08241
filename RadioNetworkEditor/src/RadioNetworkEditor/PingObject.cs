/*
 * Tracks ping statistics for one radio address. Each value assigned to ReplyTime counts as one
 * test and updates the timeout count, min, max, running average and timestamps. Reset clears only
 * those statistics and keeps name, network, address and Active.
 */
using System;

namespace DalleTro.RadioNetworkEditor {
    public class PingObject {
        public const long REPLY_TIME_NA = -1;
        /// <summary>
        /// Negative sentinel reply times; the setter counts a test as a timeout only when given
        /// this value.
        /// </summary>
        public const long REPLY_TIME_TIMEOUT = -2;

        private string m_radioName;
        private string m_radioNetwork;
        private string m_ipAddress;
        private long m_replyTime;
        private long m_minReplyTime;
        private long m_maxReplyTime;
        private double m_avgReplyTime;
        private DateTime m_lastPing;
        private DateTime m_lastRespond;
        private int m_tests;
        private int m_timeouts;
        private bool m_active;

        public PingObject(string radioName, string radioNetwork, string ipAddress) {
            m_radioName = radioName;
            m_radioNetwork = radioNetwork;
            m_ipAddress = ipAddress;
            m_active = true;

            Reset();
        }

        /// <summary>
        /// The -1 starting values mark min, max and average as having no sample; the min and
        /// average updates in the ReplyTime setter rely on this.
        /// </summary>
        public void Reset() {
            m_replyTime = -1;
            m_minReplyTime = -1;
            m_maxReplyTime = -1;
            m_avgReplyTime = -1;
            m_lastPing = DateTime.MinValue;
            m_lastRespond = DateTime.MinValue;
            m_tests = 0;
            m_timeouts = 0;
        }

        public string RadioName { get { return m_radioName; } }
        public string RadioNetwork { get { return m_radioNetwork; } }
        public string IpAddress { get { return m_ipAddress; } }
        public long ReplyTime {
            get { return m_replyTime; }
            set { 
                m_replyTime = value;
                m_tests++;
                if (m_replyTime == REPLY_TIME_TIMEOUT) m_timeouts++;
                else m_lastRespond = DateTime.Now;
                if (m_replyTime > m_maxReplyTime) m_maxReplyTime = m_replyTime;
                // Only non-negative replies can set the minimum, so it stays -1 until a real reply
                // arrives.
                if (m_replyTime >= 0 && (m_minReplyTime == -1 || m_replyTime < m_minReplyTime)) m_minReplyTime = m_replyTime;
                if (m_tests - m_timeouts > 0 && m_replyTime != REPLY_TIME_TIMEOUT) {
                    // Incremental mean over non-timeout tests: from -1, a first reply of 10 gives
                    // -1+11=10, then 20 gives 10+(20-10)/2=15.
                    m_avgReplyTime += (m_replyTime - m_avgReplyTime) / (m_tests - m_timeouts);
                }
                m_lastPing = DateTime.Now;
            }
        }
        public long MinReplyTime { get { return m_minReplyTime; } }
        public long MaxReplyTime { get { return m_maxReplyTime; } }
        public double AvgReplyTime { get { return m_avgReplyTime; } }
        public int Tests { get { return m_tests; } }
        public int Timeouts { get { return m_timeouts; } }
        public DateTime LastPing { get { return m_lastPing; } }
        public DateTime LastRespond { get { return m_lastRespond; } }
        public int Succeed {
            get {
                // int.MinValue signals that there are no tests; otherwise the integer percentage
                // truncates, so 3 tests with 1 timeout give 66.
                if (m_tests == 0) return int.MinValue;
                else return (m_tests - m_timeouts) * 100 / m_tests;
            }
        }
        public bool Active { get { return m_active; } set { m_active = value; } }
    }
}
