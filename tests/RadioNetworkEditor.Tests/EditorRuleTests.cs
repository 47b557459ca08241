/*
 * Unit tests of rules that need no window: the equality, ordering and text of NetworkRadio, how
 * HistoricalData keeps readings, how IPInfo parses neighbour tables in two text layouts, and which
 * errors the radio template reader raises. The template test writes small template files beside
 * the engine assembly, where LoadRadioTemplate resolves a bare file name, and deletes each one
 * after loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalleTro.RadioNetworkEditor;
using DalleTro.RadioNetworkEngine;
using Xunit;

namespace RadioNetworkEditor.Tests
{
    /// <summary>Rules the editor's views and the template reader rest on.</summary>
    public class EditorRuleTests
    {
        [Fact]
        public void NetworkRadioIsNamedByNetworkAndRadioAndSortsByNetworkThenRadio()
        {
            NetworkRadio pump = new NetworkRadio("Plant", "Pump", 1);

            // The third constructor argument takes no part in equality or hashing; the two names
            // do, case-sensitively.
            Assert.Equal(pump, new NetworkRadio("Plant", "Pump", 4));
            Assert.Equal(pump.GetHashCode(), new NetworkRadio("Plant", "Pump", 4).GetHashCode());
            Assert.NotEqual(pump, new NetworkRadio("Plant", "pump", 1));
            Assert.NotEqual(pump, new NetworkRadio("Mine", "Pump", 1));

            // Sorted by network, then by radio. Letter case does not decide the order ('alpha'
            // comes before 'Beta'), yet 'Pump' and 'pump' still compare unequal, with 'Pump'
            // first.
            NetworkRadio[] sorted = new[]
            {
                new NetworkRadio("Plant", "pump", 0), new NetworkRadio("Beta", "Gate", 0), pump, new NetworkRadio("alpha", "Zulu", 0), new NetworkRadio("Plant", "Gate", 0),
            }.OrderBy(r => r).ToArray();
            Assert.Equal(new[] { "alpha:Zulu", "Beta:Gate", "Plant:Gate", "Plant:Pump", "Plant:pump" }, sorted.Select(r => r.ToString()));
            Assert.NotEqual(0, pump.CompareTo(new NetworkRadio("Plant", "pump", 1)));
            // Null sorts first; any other type is refused with an ArgumentException.
            Assert.Equal(1, pump.CompareTo((object)null));
            Assert.Throws<ArgumentException>(() => pump.CompareTo("Plant:Pump"));
        }

        [Fact]
        public void HistoricalDataGivesTheLatestReadingAndKeepsAWeekAtMost()
        {
            HistoricalData rssi = new HistoricalData("A18_RSSI");
            // An empty history answers with NaN and DateTime.MinValue rather than throwing.
            Assert.True(double.IsNaN(rssi.GetMostRecentValue().Value));
            Assert.Equal(DateTime.MinValue, rssi.GetMostRecentValue().Timestamp);

            DateTime start = new DateTime(2024, 1, 1);
            // Adds 10081 readings one minute apart, the last exactly a week after the first, each
            // valued at minus its minute.
            for (int i = 0; i <= 7 * 24 * 60; i++)
                rssi.AddValue(start.AddMinutes(i), -i);

            // The first reading, a full week older than the newest, is expected gone, leaving
            // 10080 readings with -10080 as the latest value.
            Assert.Equal(7 * 24 * 60, rssi.Count);
            Assert.Equal(start.AddMinutes(1), rssi.Data[0].Timestamp);
            Assert.Equal(-7 * 24 * 60, rssi.GetMostRecentValue().Value);
        }

        [Fact]
        public void NeighbourTableKeepsCompleteUnicastEntriesOnce()
        {
            string procNetArp =
                "IP address       HW type     Flags       HW address            Mask     Device\n" +
                "127.0.0.2        0x1         0x2         00:0f:92:00:00:02     *        lo\n" +
                "127.0.0.3        0x1         0x0         00:0f:92:00:00:03     *        lo\n" +
                "127.0.0.4        0x1         0x2         00:00:00:00:00:00     *        lo\n" +
                "127.0.0.2        0x1         0x2         00:0f:92:00:00:02     *        lo\n";
            // arp -a output in two layouts. The broadcast entry and the one whose first byte is 01
            // (a group address) are expected to be dropped.
            string arpA =
                "? (127.0.0.5) at 00:0f:92:00:00:05 [ether] on lo\n" +
                "Interface: 127.0.0.1 --- 0x1\n" +
                "  Internet Address      Physical Address      Type\n" +
                "  127.0.0.6             00-0f-92-00-00-06     dynamic\n" +
                "  127.255.255.255       ff-ff-ff-ff-ff-ff     static\n" +
                "  127.0.0.7             01-00-5e-00-00-16     static\n";

            // MAC addresses come back upper case without separators, each paired with its IP.
            Assert.Equal(new[] { "000F92000002@127.0.0.2" }, IPInfo.ParseArpTable(procNetArp).Select(i => i.MacAddress + "@" + i.IPAddress));
            Assert.Equal(new[] { "000F92000005@127.0.0.5", "000F92000006@127.0.0.6" }, IPInfo.ParseArpTable(arpA).Select(i => i.MacAddress + "@" + i.IPAddress));
            Assert.Empty(IPInfo.ParseArpTable(string.Empty));
        }

        /// <summary>
        /// The smallest body the reader accepts: one network-level category, one radio category and
        /// one attribute in NC03.
        /// </summary>
        private const string Categories = "<RadioTemplateCategories><Category Name=\"NC03\" Description=\"Network Settings\" IsNetworkLevel=\"true\" /><Category Name=\"RC01\" Description=\"Radio Settings\" /></RadioTemplateCategories>";
        private const string Attributes = "<RadioTemplateAttributes><Attribute Name=\"N10_LinkRate\" Type=\"1\" IsNetworkLevel=\"true\" ReadOnly=\"false\" Category=\"NC03\" getDIAG=\"20\" /></RadioTemplateAttributes>";

        /// <summary>Loads a template written for the test beside the engine (where the reader looks), then deletes it.</summary>
        private static RadioTemplate Load(string version, string body)
        {
            // A unique name keeps parallel runs from reading each other's file.
            string name = "rule-" + Guid.NewGuid().ToString("N") + ".ott";
            string file = Path.Combine(Path.GetDirectoryName(typeof(RadioTemplate).Assembly.Location), name);
            File.WriteAllText(file, "<RadioTemplate " + version + " RadioTemplateName=\"Rule\" RadioTemplateModelName=\"R1\">" + body + "</RadioTemplate>");
            try
            {
                // The reader takes a bare file name, so the file is placed in the engine
                // assembly's folder.
                return RadioTemplate.LoadRadioTemplate(name);
            }
            finally
            {
                // Deleted even when the reader throws, so the failing cases leave nothing behind.
                File.Delete(file);
            }
        }

        [Fact]
        public void RadioTemplateReaderChecksVersionRequiredElementsAndCategories()
        {
            RadioTemplate good = Load("RadioTemplateVersion=\"1.0\"", Categories + Attributes);
            Assert.Equal("Rule", good.RadioTemplateName);
            Assert.Equal(new[] { "NC03:True", "RC01:False" }, good.Categorys.Cast<RadioAttributeCategory>().Select(c => c.CategoryName + ":" + c.IsNetworkLevel));
            RadioAttribute linkRate = good.RadioAttributes.Cast<RadioAttribute>().Single();
            Assert.True(linkRate.IsNetworkLevel);
            Assert.False(linkRate.ReadOnly);

            // A missing file gives null, not an exception.
            Assert.Null(RadioTemplate.LoadRadioTemplate("rule-missing-" + Guid.NewGuid().ToString("N") + ".ott"));
            // A missing version attribute and version 2.0 are refused, each with its own message.
            // So are missing categories, a missing attribute list and an attribute naming an
            // unknown category.
            Assert.Contains("Version not found", Assert.Throws<RadioNetworkEngineException>(() => Load("", Categories + Attributes)).Message);
            Assert.Contains("not compatible", Assert.Throws<RadioNetworkEngineException>(() => Load("RadioTemplateVersion=\"2.0\"", Categories + Attributes)).Message);
            Assert.Contains("Category information is missing", Assert.Throws<RadioNetworkEngineException>(() => Load("RadioTemplateVersion=\"1.0\"", Attributes)).Message);
            Assert.Contains("Attribute List is missing", Assert.Throws<RadioNetworkEngineException>(() => Load("RadioTemplateVersion=\"1.0\"", Categories)).Message);
            Assert.Contains("Invalid Category at attribute: N10_LinkRate",
                Assert.Throws<RadioNetworkEngineException>(() => Load("RadioTemplateVersion=\"1.0\"", Categories + Attributes.Replace("NC03", "NC99"))).Message);
            // Dropping ReadOnly raises a FormatException, or a subclass of it, rather than the
            // engine's own exception.
            Assert.ThrowsAny<FormatException>(() => Load("RadioTemplateVersion=\"1.0\"", Categories + Attributes.Replace(" ReadOnly=\"false\"", "")));
        }
    }
}
