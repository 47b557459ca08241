/*
 * Turns multi-line text into a list of AssociationInfo records, one per data row. The text is
 * split on CR/LF with empty lines dropped, and header lines starting with "ADDR" or "None" are
 * skipped. Each remaining row is split on spaces and mapped to fields by column position. With
 * type 0 one fixed layout is used; otherwise the layout depends on the latest line that contained
 * "RX_CCQ" or "CCQ". A row that fails to map is dropped after "Decode error" is printed to the
 * console, so one bad row never aborts the whole parse.
 */
using System;
using System.Collections.Generic;

namespace DalleTro.RadioNetworkEditor
{
    public class AssociationInfos : List<AssociationInfo>
    {
        public AssociationInfos()
            : base()
        {

        }
        /// <summary>
        /// Uses the type 0 column layout.
        /// </summary>
        public static AssociationInfos Parse(string str)
        {
            return Parse(str, 0);
        }

        /// <summary>
        /// A null str yields an empty list, never null. Any nonzero type selects the CCQ-aware
        /// layouts.
        /// </summary>
        public static AssociationInfos Parse(string str, int type)
        {
            AssociationInfos infos = new AssociationInfos();
            if (str != null)
            {
                string[] list = str.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                // This flag carries over from line to line, so a header line seen earlier decides
                // how the rows after it are read.
                int showSNR = 0; // 0=none, 1=CCQ, 2=CCQ AND CCQ RX
                foreach (string item in list)
                {
                    // "RX_CCQ" must be tested first because it also contains "CCQ". A later line
                    // with only "CCQ" moves the flag back from 2 to 1. The test runs before the
                    // header skip, so header lines set the flag too.
                    if (item.Contains("RX_CCQ"))
                        showSNR = 2;
                    else if (item.Contains("CCQ"))
                        showSNR = 1;
                    if (!item.StartsWith("ADDR") && !item.StartsWith("None")) // skip titles
                    {
                        // Repeated spaces collapse, so column indexes count non-blank tokens only.
                        string[] columns = item.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                        // Type 0 reads only columns 0, 3 and 5 and ignores the rest. A row with
                        // fewer than six tokens throws and is caught below.
                        if (type == 0)
                        {
                            try
                            {
                                AssociationInfo info1 = new AssociationInfo();
                                info1.MacAddress = columns[0].ToUpper();
                                info1.RateRx = columns[3];
                                info1.Rssi = int.Parse(columns[5]);
                                infos.Add(info1);
                            }
                            catch (Exception) // skip this list item if not expected
                            {
                                System.Console.WriteLine("Decode error");
                            }
                        }
                        else
                        {
                            // In the layouts below, each added CCQ column shifts SNR, noise, RSSI
                            // and the rates one position to the right. For example, RSSI is column
                            // 3, then 4, then 5.
                            if (showSNR == 0)
                            {
                                try
                                {
                                    AssociationInfo info1 = new AssociationInfo();
                                    info1.MacAddress = columns[0].ToUpper();
                                    info1.Snr = int.Parse(columns[1]);
                                    info1.Noise = int.Parse(columns[2]);
                                    // RSSI is stored as the raw column value minus 95; a raw 40
                                    // becomes -55.
                                    info1.Rssi = int.Parse(columns[3]) - 95;
                                    info1.RateTx = columns[4];
                                    info1.RateRx = columns[5];
                                    infos.Add(info1);
                                }
                                catch (Exception) // skip this list item if not expected
                                {
                                    System.Console.WriteLine("Decode error");
                                }
                            }
                            else if (showSNR == 1)
                            {
                                try
                                {
                                    AssociationInfo info1 = new AssociationInfo();
                                    info1.MacAddress = columns[0].ToUpper();
                                    info1.CcqTx = int.Parse(columns[1]);
                                    info1.Snr = int.Parse(columns[2]);
                                    info1.Noise = int.Parse(columns[3]);
                                    info1.Rssi = int.Parse(columns[4]) - 95;
                                    info1.RateTx = columns[5];
                                    info1.RateRx = columns[6];
                                    infos.Add(info1);
                                }
                                catch (Exception) // skip this list item if not expected
                                {
                                    System.Console.WriteLine("Decode error");
                                }
                            }
                            else
                            {
                                try
                                {
                                    AssociationInfo info1 = new AssociationInfo();
                                    info1.MacAddress = columns[0].ToUpper();
                                    info1.CcqRx = int.Parse(columns[1]);
                                    info1.CcqTx = int.Parse(columns[2]);
                                    info1.Snr = int.Parse(columns[3]);
                                    info1.Noise = int.Parse(columns[4]);
                                    info1.Rssi = int.Parse(columns[5]) - 95;
                                    info1.RateTx = columns[6];
                                    info1.RateRx = columns[7];
                                    infos.Add(info1);
                                }
                                catch (Exception) // skip this list item if not expected
                                {
                                    System.Console.WriteLine("Decode error");
                                }
                            }
                        }
                    }

                }
            }
            return infos;
        }
    }

    /// <summary>
    /// Holds one parsed row. Fields that the chosen layout doesn't read keep their defaults: null
    /// for the rates and 0 for the numbers.
    /// </summary>
    public class AssociationInfo
    {
        private string m_macAddress;
        private string m_rateRx;
        private string m_rateTx;
        private int m_ccqRx;
        private int m_ccqTx;
        private int m_rssi;
        private int m_snr;
        private int m_noise;

        public AssociationInfo()
        {

        }

        public string MacAddress
        {
            get { return m_macAddress; }
            set { m_macAddress = value; }
        }
        public string RateRx
        {
            get { return m_rateRx; }
            set { m_rateRx = value; }
        }
        public string RateTx
        {
            get { return m_rateTx; }
            set { m_rateTx = value; }
        }
        public int CcqRx
        {
            get { return m_ccqRx; }
            set { m_ccqRx = value; }
        }
        public int CcqTx
        {
            get { return m_ccqTx; }
            set { m_ccqTx = value; }
        }
        public int Rssi
        {
            get { return m_rssi; }
            set { m_rssi = value; }
        }

        public int Snr
        {
            get { return m_snr; }
            set { m_snr = value; }
        }

        public int Noise
        {
            get { return m_noise; }
            set { m_noise = value; }
        }

    }
}
