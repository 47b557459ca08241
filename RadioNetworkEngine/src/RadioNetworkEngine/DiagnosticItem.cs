/*
 * Serializable settings for one diagnostic value: a name, a flag for keeping history, and a null
 * rule made of an on/off flag, an operator string and a numeric threshold. Every setter stores its
 * value as given.
 */
using System;

namespace DalleTro.RadioNetworkEngine
{
    [Serializable()]
    public class DiagnosticItem
    {
        string m_name;
        bool m_keepHistory;
        /// <summary>
        /// The three null-rule fields are not tied together in this class and have no initializers,
        /// so they start as false, null and 0.0.
        /// </summary>
        bool m_useNullRule;
        string m_nullRuleOperator;
        double m_nullRuleValue;

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public bool KeepHistory
        {
            get { return m_keepHistory; }
            set { m_keepHistory = value; }
        }

        public bool UseNullRule
        {
            get { return m_useNullRule; }
            set { m_useNullRule = value; }
        }

        public string NullRuleOperator
        {
            get { return m_nullRuleOperator; }
            set { m_nullRuleOperator = value; }
        }

        public double NullRuleValue
        {
            get { return m_nullRuleValue; }
            set { m_nullRuleValue = value; }
        }
    }
}
