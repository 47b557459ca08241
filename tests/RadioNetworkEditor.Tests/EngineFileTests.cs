/*
 * Round-trips workspace (.otp) and network (.otd) files through the engine's own loaders. Each
 * test builds a network or workspace in a fresh temp folder, saves it, loads it back and checks
 * what survived. NewNetwork and AddRadio are shared helpers that FileAndWindowTests also calls to
 * build its fixtures, so a change to them reaches both classes. The last test loads a template
 * directly and checks that its MIB-backed attributes carry enterprise OIDs.
 */
using System;
using System.IO;
using System.Linq;
using DalleTro.RadioNetworkEngine;
using Xunit;

namespace RadioNetworkEditor.Tests
{
    /// <summary>Workspace (.otp), network (.otd) and template files through the engine's own loaders.</summary>
    public class EngineFileTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder under the
        /// temp path, and Dispose deletes it with everything in it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rne-" + Guid.NewGuid().ToString("N"));

        public EngineFileTests()
        {
            Directory.CreateDirectory(dir);
            // Registers the engine assembly with the object cache before any network here is built
            // or loaded.
            RadioNetworkObjectCache.AddAssembly(typeof(RadioNetworkObject).Assembly);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        internal static RadioNetwork NewNetwork(string folder, string name, string template)
        {
            // Only the path is set here; nothing is written until Save is called.
            RadioNetwork rn = new RadioNetwork(Path.Combine(folder, name + ".otd"));
            rn.RadioTemplateFile = template;
            rn._RadioTemplate = RadioTemplate.LoadRadioTemplate(template);
            Utils.PopulateCustomizedAttribute(rn);
            return rn;
        }

        internal static T AddRadio<T>(RadioNetwork rn, string id, string ua) where T : BaseRadio, new()
        {
            T radio = new T();
            radio.RadioNetwork = rn;
            Utils.PopulateCustomizedAttribute(radio);
            radio.ID = id;
            radio.Latitude = 51.1;
            radio.Longitude = -114.1;
            // The unit address goes in as text under the radio's own key; the round-trip test
            // reads it back as the integer UnitAddress, so "7" becomes 7.
            radio.CustomizedAttribute[radio.UnitAddressKey] = ua;
            rn.AddElement(radio);
            return radio;
        }

        [Fact]
        public void NetworkSavedAndReloadedKeepsRadiosLinksFoldersAndAttributes()
        {
            RadioNetwork rn = NewNetwork(dir, "Plant", "SerialFH900.ott");
            MasterRadio master = AddRadio<MasterRadio>(rn, "Gate", "1");
            RemoteRadio remote = AddRadio<RemoteRadio>(rn, "Pump", "7");
            rn.AddRadioLink(master, remote);
            // The folder is created with false as its second argument, and the reload check
            // expects it to come back not Visible.
            rn.AddFolder("North", false);
            rn.Save();

            // Loads from rn.Url, the .otd path that NewNetwork gave the network.
            RadioNetwork back = RadioNetwork.LoadRadioNetwork(rn.Url);

            Assert.Equal("SerialFH900.ott", back.RadioTemplateFile);
            BaseRadio pump = (BaseRadio)back.GetRadioNetworkObject("Pump");
            Assert.IsType<RemoteRadio>(pump);
            Assert.Equal(7, pump.UnitAddress);
            Assert.IsType<MasterRadio>(back.GetRadioNetworkObject("Gate"));
            Assert.Single(back.RadioNetworkObjects.OfType<BaseLinkElement>());
            Assert.Contains(back.Folders, f => f.FolderName == "North" && !f.Visible);
        }

        [Fact]
        public void WorkspaceOpensItsNetworksAndWritesThemBack()
        {
            NewNetwork(dir, "Plant", "SerialFH900.ott").Save();
            string otp = Path.Combine(dir, "Site.otp");
            RadioNetworkPack pack = new RadioNetworkPack(otp);
            // Listed by relative name; NewNetwork saved Plant.otd in the same folder as Site.otp,
            // and the reopened workspace finds it there.
            pack.AddRadioNetwork("Plant.otd");
            pack.Save(null);

            RadioNetworkPack reopened = RadioNetworkPack.FromXml(otp, null);

            Assert.Equal(new[] { "Plant" }, reopened.RadioNetworks.Cast<RadioNetwork>().Select(n => n.Name));
        }

        [Fact]
        public void WorkspaceReportsANetworkFileThatIsGone()
        {
            // A hand-written workspace that names a network file which is never created in the
            // folder.
            File.WriteAllText(Path.Combine(dir, "Site.otp"), "<RadioNetworkPack><RadioNetwork RelUri=\"Lost.otd\" /></RadioNetworkPack>");
            Exception seen = null;

            // The error reaches the callback; if FromXml threw instead, the test would fail before
            // seen is checked.
            RadioNetworkPack.FromXml(Path.Combine(dir, "Site.otp"), (s, e) => seen = e.GetException());

            Assert.NotNull(seen);
        }

        [Fact]
        public void IpSubTemplateCompilesItsMibIntoSnmpAttributes()
        {
            RadioTemplate sub = RadioTemplate.LoadRadioTemplate("IPRadio.ott.sub");
            sub.LoadAttributes(-1);

            RadioAttribute name = sub.RadioAttributes.Cast<RadioAttribute>().First(a => a.AttributeName == "Software_Version");
            // TrimStart accepts the OID with or without a leading dot; 1.3.6.1.4.1 is the SNMP
            // private-enterprises prefix.
            Assert.StartsWith("1.3.6.1.4.1.", name.getSNMP.TrimStart('.'));
        }
    }
}
