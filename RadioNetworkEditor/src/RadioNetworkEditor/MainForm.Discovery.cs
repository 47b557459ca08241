/*
 * Merges network-discovery results into a radio network, rebuilds the association links between
 * radios, and handles the map layout, task-queue, keyboard, scan-timer and lock-button work around
 * them. Discovery records are matched to existing IP radios by MAC address. A match is updated,
 * renamed or replaced if it is a configuration placeholder; a record with no match becomes a new
 * radio built from its sub-template. The periodic scan ages each radio and queues a network-scan
 * task. Association links (link type 3) are removed and rebuilt from the radios' master and slave
 * association-list attributes. Screen refreshes are marshalled onto the UI thread.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using GMap.NET;
using GMap.NET.Internals;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using GMap.NET.WindowsForms.ToolTips;

using DalleTro.RadioNetworkEngine;
using MRULib;

namespace DalleTro.RadioNetworkEditor
{
	public partial class MainForm : Form, IMRUClient
	{
        /// <summary>
        /// Runs two passes. First, each discovery record is matched against the network's
        /// BaseIpRadio objects by MAC and either updates a radio, replaces placeholders, or adds a
        /// new radio. Then the whole list goes to radioNetwork.ProcessDiscoveryInfo, and the
        /// diagnostics view reloads if that returns true. The GUI refreshes only when a radio was
        /// added. Any exception is written to the console, which ends the pass: the remaining
        /// records and the network-level processing are skipped.
        /// </summary>
        private void ProcessDiscoveryInfoList(RadioNetwork radioNetwork, System.Collections.Generic.List<DiscoveryInfo> newRadios)
        {
            bool addedRadio = false;

            // The seed is the tick count truncated to int. This generator only supplies the
            // position jitter below.
            Random random = new Random((int)DateTime.Now.Ticks);
            if (newRadios.Count > 0)
            {
                try
                {
                    foreach (DiscoveryInfo di in newRadios)
                    {
                        // Fixed fallback position, used when the network has no map viewer.
                        // Otherwise the viewer's current centre is used.
                        PointLatLng pt = new PointLatLng(51.14294907631988, -114.07526135444641);
                        RadioNetworkMapViewer rnmv = _GetRadioNetworkViewer(radioNetwork);
                        if (rnmv != null)
                            pt = rnmv.Position;
                        // NextDouble is in [0,1), so each offset lies in (-0.05, 0.05] degrees;
                        // for example, NextDouble 0.2 gives +0.03. This spreads new radios so they
                        // don't land on one point.
                        pt.Lat += (0.5 - random.NextDouble()) / 10;
                        pt.Lng += (0.5 - random.NextDouble()) / 10;

                        // First check if the radio is existing
                        bool foundExistingDevice = false;
                        // Placeholders are collected here and deleted only after the scan, because
                        // removing from RadioNetworkObjects while the foreach below enumerates it
                        // would invalidate the enumerator.
                        List<RadioNetworkObject> cfgRadiosToDel= new List<RadioNetworkObject>(); // cfg radio to delete

                        // Placeholder matches don't break out of this loop, so several
                        // placeholders can be queued for one record.
                        foreach (RadioNetworkObject ro in radioNetwork.RadioNetworkObjects)
                        {
                            if (ro is BaseIpRadio)
                            {
                                BaseIpRadio br = ro as BaseIpRadio;

                                // Exact string comparison, so the MAC text must match in case and
                                // separator format.
                                if (br.MacAddress == di.MAC)
                                {
                                    // Update existing radio
                                    if ((di.Type & 1) > 0)
                                    {

                                        // A matched radio with sub-template Id 0, reported now
                                        // with a real ObjectId, is treated as a configuration-only
                                        // entry. It is queued for deletion, and its position is
                                        // copied so the radio added below takes its place on the
                                        // map.
                                        if (br.SubTemplate.Id == 0 && di.ObjectId != 0)
                                        {
                                            cfgRadiosToDel.Add(ro);
                                            pt.Lat = ro.Latitude;
                                            pt.Lng = ro.Longitude;
                                        }
                                        else
                                        {
                                            // Normal update path for a known radio: refresh its
                                            // address data from the record.
                                            br.IpAddress = di.IP;
                                            br.UA = di.UA;
                                            // Bit 2 also carries the immediate master. Setting Age
                                            // to 0 restarts the countdown that NetworkScan
                                            // applies.
                                            if ((di.Type & 2) > 0)
                                            {
                                                br.UAImmediateMaster = di.UAImmediateMaster;
                                                br.Age = 0;
                                            }

                                            bool rename = true;
                                            // The rename is refused only if a radio with a
                                            // different MAC already has the new name. The radio's
                                            // own entry is excluded by the MAC check.
                                            if (br.ID != di.Description)
                                            {
                                                foreach (RadioNetworkObject radioNetworkObject in br.RadioNetwork.RadioNetworkObjects)
                                                {
                                                    if (radioNetworkObject is BaseIpRadio)
                                                    {
                                                        // Another device may already use the new name
                                                        if ((radioNetworkObject as BaseIpRadio).MacAddress != br.MacAddress)
                                                        {
                                                            if (radioNetworkObject.ID == di.Description)
                                                                rename = false;
                                                        }
                                                    }
                                                }
                                                if (rename)
                                                    br.ID = di.Description;
                                                else
                                                    UpdateMessageBox(string.Format("Device '{0}' cannot be renamed to '{1}' because another device with the same name is in the network.", br.ID, di.Description));
                                            }
                                            // The break leaves only the inner loop.
                                            // foundExistingDevice makes the outer loop skip both
                                            // placeholder deletion and creation.
                                            foundExistingDevice = true;
                                            break;
                                        }
                                    }

                                    // Update link beat
                                    if ((di.Type & 2) > 0)
                                    {
                                        // Reached when bit 1 is clear or the placeholder branch
                                        // was taken. A record with bit 2 set is then handled only
                                        // as a link beat and marked as found, so nothing after the
                                        // scan runs for it.
                                        br.UAImmediateMaster = di.UAImmediateMaster;
                                        br.Age = 0;
                                        foundExistingDevice = true;
                                        break;
                                    }
                                }

                                // A radio with an all-zero MAC is matched by IP instead. It is
                                // queued for replacement, and its position is reused just as in
                                // the sub-template case.
                                if (br.MacAddress == "00:00:00:00:00:00" && br.IpAddress == di.IP)
                                {
                                    // Unprovisioned radio
                                    cfgRadiosToDel.Add(ro);
                                    pt.Lat = ro.Latitude;
                                    pt.Lng = ro.Longitude;
                                }
                            }
                        }
                        // Skips the deletions as well as the creation, so queued placeholders
                        // survive when a real match was also found.
                        if (foundExistingDevice)
                            continue;

                        //Delete config radios
                        foreach (RadioNetworkObject ro in cfgRadiosToDel)
                        {
                            // Removal goes through DeleteElement rather than directly on the list.
                            radioNetwork.DeleteElement(ro);
                        }

                        // Logged for every unmatched record, even when bit 1 is clear and no radio
                        // is created.
                        UpdateMessageBox(string.Format("New Radio Found on {0}: MAC={1}" + " IP={2}", radioNetwork.Name, di.MAC, di.IP));

                        // Only records with bit 1 set create radios. Bit-2-only records with no
                        // match end here.
                        if ((di.Type & 1) > 0)
                        {
                            // Add new radio
                            BaseIpRadio newRadio = new BaseIpRadio();

                            newRadio.RadioNetwork = radioNetwork;
                            newRadio.Latitude = pt.Lat;
                            newRadio.Longitude = pt.Lng;
                            newRadio.MacAddress = di.MAC;
                            newRadio.IpAddress = di.IP;
                            newRadio.UA = di.UA;
                            newRadio.UAImmediateMaster = di.UAImmediateMaster;
                            newRadio.Age = 0;
                            // ObjectId 0 marks the radio inaccessible, and
                            // ProcessAssociatedLink(RadioNetwork) skips inaccessible radios.
                            if (di.ObjectId == 0)
                                newRadio.Accessible = false;

                            // The sub-template is chosen by ObjectId. With no match the radio is
                            // not added at all; only a message is shown.
                            SubTemplateInfo subTI = SubTemplates.Find(x => x.Id == di.ObjectId);
                            if (subTI != null)
                            {
                                newRadio.SubTemplateFile = subTI.FileName;
                                // Load order is template, then its attributes, then customized
                                // attributes, then dynamic radios. The overrides below search
                                // CustomizedAttributes, so they run after these steps.
                                newRadio.SubTemplate = RadioTemplate.LoadRadioTemplate(newRadio.SubTemplateFile);
                                //Update Attributes
                                newRadio.SubTemplate.LoadAttributes(-1);
                                Utils.PopulateSubTemplateAttribute(newRadio);
                                newRadio.LoadDynamicRadios(_options);

                                // Each override applies only when the reported value is non-empty
                                // and the sub-template defines that attribute. A missing attribute
                                // is ignored without a message.
                                if (di.FirmwareVer != string.Empty)
                                {
                                    CustomizedAttribute ca = newRadio.CustomizedAttributes.Find(x => x.AttributeName == "Software_Version");
                                    if (ca != null)
                                    {
                                        ca.Value = di.FirmwareVer;
                                    }
                                }

                                if (di.Mode != string.Empty)
                                {
                                    CustomizedAttribute ca = newRadio.CustomizedAttributes.Find(x => x.AttributeName == "Radio_Operation_Mode");
                                    if (ca != null)
                                    {
                                        ca.Value = di.Mode;
                                    }
                                }

                                if (di.SSID != string.Empty)
                                {
                                    CustomizedAttribute ca = newRadio.CustomizedAttributes.Find(x => x.AttributeName == "Radio_NetWork_Name");
                                    if (ca != null)
                                    {
                                        ca.Value = di.SSID;
                                    }
                                }
                                // The explorer adds the radio under the record's Description.
                                // addedRadio then triggers a single GUI refresh after all records
                                // are processed.
                                _RadioNetworkPackExplorer._AddDiscoveredRadioNetworkObject(radioNetwork, newRadio, di.Description);

                                addedRadio = true;
                            }
                            else
                            {
                                UpdateMessageBox(string.Format("Radio found on {0} with ObjectId {1}", di.IP, di.ObjectId));
                            }
                        }
                    }

                    // Runs after the per-record pass, so it sees the network with placeholders
                    // removed and new radios added.
                    bool processed = radioNetwork.ProcessDiscoveryInfo(newRadios);
                    if (processed)
                    {
                        _RadioDiagnosticView.ForceReload();
                    }

                    // Add new radios or Move updated radios to proper place
                    if (addedRadio)
                    {
                        RefreshGui(radioNetwork);
                    }
                }
                catch (Exception exc)
                {
                    // Exceptions are swallowed here; callers get no failure signal.
                    Console.WriteLine(exc.ToString());
                }
            }
            else
            {
                // An empty list still goes to the network-level processing, so that step runs on
                // every call.
                bool processed = radioNetwork.ProcessDiscoveryInfo(newRadios);
                if (processed)
                {
                    _RadioDiagnosticView.ForceReload();
                }
                // Add new radios or Move updated radios to proper place
                if (addedRadio)
                {
                    RefreshGui(radioNetwork);
                }
            }
        }

        /// <summary>
        /// Rebuilds every association link in the network in two phases. First it removes all
        /// type-3 links from the object list and from the first connector of every BaseIpRadio.
        /// Then it reads each accessible radio's Master_Association_List (parsed with 0) and, for
        /// each dynamic radio with association info, the radio's Slave_Association_List (parsed
        /// with 1). Each listed MAC is resolved to a BaseIpRadio, directly or through one of its
        /// dynamic radios. Links are collected first and added only after all loops finish, so
        /// AddRadioLink never changes the collections while they are being enumerated.
        /// </summary>
        private void ProcessAssociatedLink(RadioNetwork rn)
        {
            // Collected first, since removing from RadioNetworkObjects inside the foreach would
            // break the enumeration.
            List<RadioNetworkObject> deletedLinks = new List<RadioNetworkObject>();
            foreach (RadioNetworkObject ro in rn.RadioNetworkObjects)
            {
                if (ro is RadioLink)
                {
                    RadioLink rl = ro as RadioLink;
                    if (rl.LinkType == 3)
                    {
                        deletedLinks.Add(rl);
                    }
                }
            }
            foreach (RadioNetworkObject ro in deletedLinks)
            {
                // Delete radio link and delete reference in Radio
                rn.RadioNetworkObjects.Remove(ro);
                foreach (RadioNetworkObject ron in rn.RadioNetworkObjects)
                {
                    if (ron is BaseIpRadio)
                    {
                        BaseIpRadio bir = ron as BaseIpRadio;
                        // Iterates backwards so RemoveAt doesn't shift an unchecked entry into the
                        // current index. Only connector 0 is searched.
                        for (int i = bir.Connectors[0].Links.Count - 1; i >= 0; i--)
                        {
                            if (bir.Connectors[0].Links[i].ID == ro.ID)
                                bir.Connectors[0].Links.RemoveAt(i);
                        }
                    }
                }
            }
        
            
            // Then add Association links
            System.Collections.ArrayList linkParams = new System.Collections.ArrayList();

            foreach (RadioNetworkObject ro in rn.RadioNetworkObjects)
            {
                if (ro is BaseIpRadio)
                {
                    BaseIpRadio radio = ro as BaseIpRadio;

                    // Radios created from a record with ObjectId 0 are never linked here.
                    if (!radio.Accessible) continue;

                    // Only radios whose sub-template declares association info have their master
                    // list read.
                    if (radio.SubTemplate.AssociationInfo != string.Empty)
                    {
                        CustomizedAttribute ca = radio.CustomizedAttributes.Find(x => x.AttributeName == "Master_Association_List");
                        if (ca != null)
                        {
                            // Mode 0 for the master list here; the slave-list passes use mode 1.
                            AssociationInfos associationInfos = AssociationInfos.Parse(ca.Value, 0);
                            foreach (AssociationInfo ai in associationInfos)
                            {
                                string pairedMac = ai.MacAddress;

                                // The paired could be via Radio or DynamicRadio. Look for Radio first
                                foreach (RadioNetworkObject ron in rn.RadioNetworkObjects)
                                {
                                    if (ron is BaseIpRadio)
                                    {
                                        BaseIpRadio ipr = ron as BaseIpRadio;
                                        // A direct MAC match links this radio to ipr, and the
                                        // break ends the search for this association entry.
                                        if (ipr.MacAddress == pairedMac)
                                        {
                                            ArrayList arrayList = new ArrayList();

                                            arrayList.Add(radio);
                                            arrayList.Add(ipr);
                                            // Type 3 is the same value phase one deletes, so
                                            // running this again replaces the links rather than
                                            // piling up duplicates.
                                            arrayList.Add(3);
                                            linkParams.Add(arrayList);
                                            break;
                                        }

                                        // Couldn't find Radio, look for DynamicRadio
                                        foreach (DynamicRadio drrr in ipr.DynamicRadios)
                                        {
                                            // A match on a dynamic radio links to its owning ipr.
                                            // This break leaves only the dynamic-radio loop, so
                                            // the scan of network objects goes on.
                                            DynamicRadio dr = drrr;
                                            if (dr.MacAddress == pairedMac)
                                            {
                                                ArrayList arrayList = new ArrayList();

                                                arrayList.Add(radio);
                                                arrayList.Add(ipr);
                                                arrayList.Add(3);
                                                linkParams.Add(arrayList);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The check is on each dynamic radio's sub-template, but the list read is the
                    // owning radio's Slave_Association_List attribute.
                    foreach (DynamicRadio dr in radio.DynamicRadios)
                    {
                        if (dr.SubTemplate.AssociationInfo != string.Empty)
                        {
                            CustomizedAttribute ca = radio.CustomizedAttributes.Find(x => x.AttributeName == "Slave_Association_List");
                            if (ca != null)
                            {
                                // Mode 1 selects slave-list parsing, as in the single-radio
                                // overload.
                                AssociationInfos associationInfos = AssociationInfos.Parse(ca.Value, 1);
								foreach (AssociationInfo associationInfo  in associationInfos)
                                {
                                    AssociationInfo ai = associationInfo;
                                    string pairedMac = ai.MacAddress;

                                    // The paired could be via Radio or DynamicRadio. Look for Radio first
                                    foreach (RadioNetworkObject ron in rn.RadioNetworkObjects)
                                    {
                                        if (ron is BaseIpRadio)
                                        {
                                            BaseIpRadio ipr = ron as BaseIpRadio;
                                            // MAC resolution mirrors the master pass: a direct
                                            // radio match first, then the radio's dynamic radios,
                                            // each resolving to the owning BaseIpRadio.
                                            if (ipr.MacAddress == pairedMac)
                                            {
                                                ArrayList arrayList = new ArrayList();

                                                arrayList.Add(radio);
                                                arrayList.Add(ipr);
                                                arrayList.Add(3);
                                                linkParams.Add(arrayList);
                                                break;
                                            }
                                            foreach (DynamicRadio drr in ipr.DynamicRadios)
                                            {
                                                DynamicRadio drrr = drr;
                                                if (drrr.MacAddress == pairedMac)
                                                {
                                                    ArrayList arrayList = new ArrayList();

                                                    arrayList.Add(radio);
                                                    arrayList.Add(ipr);
                                                    arrayList.Add(3);
                                                    linkParams.Add(arrayList);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Each entry holds source radio, target radio and link type, in that order, as built
            // above.
            foreach (object o in linkParams)
            {
                ArrayList arrayList = (ArrayList)o;
                rn.AddRadioLink((BaseIpRadio)arrayList[0], (BaseIpRadio)arrayList[1], (int)arrayList[2]);
            }
        }

        /// <summary>
        /// Single-radio variant. It removes only type-3 links whose StartNode or EndNode equals
        /// radio.ID, then rebuilds from the Slave_Association_List pass alone. It has no
        /// master-list pass and no Accessible check, unlike the network-wide overload.
        /// </summary>
        private void ProcessAssociatedLink(BaseIpRadio radio)
        {
            // First delete all Association links
            List<RadioNetworkObject> deletedLinks = new List<RadioNetworkObject>();
            foreach (RadioNetworkObject ro in radio.RadioNetwork.RadioNetworkObjects)
            {
                if (ro is RadioLink)
                {
                    RadioLink rl = ro as RadioLink;
                    if (rl.LinkType == 3)
                    {
                        // Links are matched to the radio by its ID string, not by MAC.
                        if (rl.StartNode == radio.ID || rl.EndNode == radio.ID)
                        {
                            deletedLinks.Add(rl);
                        }
                    }
                }
            }
            foreach (RadioNetworkObject ro in deletedLinks)
            {
                // Delete radio link and delete reference in Radio
                radio.RadioNetwork.RadioNetworkObjects.Remove(ro);
                foreach (RadioNetworkObject ron in radio.RadioNetwork.RadioNetworkObjects)
                {
                    if (ron is BaseIpRadio)
                    {
                        BaseIpRadio bir = ron as BaseIpRadio;
                        // Backwards removal over connector 0, as in the network-wide overload.
                        for (int i = bir.Connectors[0].Links.Count - 1; i >= 0; i--)
                        {
                            if (bir.Connectors[0].Links[i].ID == ro.ID)
                                bir.Connectors[0].Links.RemoveAt(i);
                        }
                    }
                }
            }


            // Then add Association links
            System.Collections.ArrayList linkParams = new System.Collections.ArrayList();

            // Only dynamic radios whose sub-template has association info trigger reading the
            // slave list.
            foreach (DynamicRadio dr in radio.DynamicRadios)
            {
                if (dr.SubTemplate.AssociationInfo != string.Empty)
                {
                    CustomizedAttribute ca = radio.CustomizedAttributes.Find(x => x.AttributeName == "Slave_Association_List");
                    if (ca != null)
                    {
                        AssociationInfos associationInfos = AssociationInfos.Parse(ca.Value, 1);
						foreach(AssociationInfo associationInfo in associationInfos)
                        {
							AssociationInfo ai = associationInfo;
                            string pairedMac = ai.MacAddress;

                            // The paired could be via Radio or DynamicRadio. Look for Radio first
                            foreach (RadioNetworkObject ron in radio.RadioNetwork.RadioNetworkObjects)
                            {
                                if (ron is BaseIpRadio)
                                {
                                    BaseIpRadio ipr = ron as BaseIpRadio;
                                    // The paired MAC is resolved the same way as in the
                                    // network-wide overload, to a BaseIpRadio or the owner of a
                                    // matching dynamic radio.
                                    if (ipr.MacAddress == pairedMac)
                                    {
                                        ArrayList arrayList = new ArrayList();

                                        arrayList.Add(radio);
                                        arrayList.Add(ipr);
                                        arrayList.Add(3);
                                        linkParams.Add(arrayList);
                                        break;
                                    }
                                    foreach (DynamicRadio dr2 in ipr.DynamicRadios)
                                    {
                                        DynamicRadio drrr = dr2;
                                        if (drrr.MacAddress == pairedMac)
                                        {
                                            ArrayList arrayList = new ArrayList();

                                            arrayList.Add(radio);
                                            arrayList.Add(ipr);
                                            arrayList.Add(3);
                                            linkParams.Add(arrayList);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Links are added only after enumeration, keeping the network's object list unchanged
            // during the scans above.
            foreach (object o in linkParams)
            {
                ArrayList arrayList = (ArrayList)o;
                radio.RadioNetwork.AddRadioLink((BaseIpRadio)arrayList[0], 
                                                (BaseIpRadio)arrayList[1], 
                                                (int)arrayList[2]);
            }
        }

        /// <summary>
        /// Can be called from a worker thread. When the explorer needs marshalling, the same
        /// refresh runs through Invoke, which blocks the caller until the UI thread finishes. The
        /// sequence is: rebuild the tree, select the network, refresh the property grid and the
        /// task view, then reload the map viewer if the network has one.
        /// </summary>
        public void RefreshGui(RadioNetwork radioNetwork)
        {
            RadioNetworkMapViewer theRadioNetworkMapViewer;
            if (_RadioNetworkPackExplorer.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate()
                    {
                        _RadioNetworkPackExplorer._RefreshTreeView(radioNetwork);
                        _RadioNetworkPackExplorer._SelectObject(radioNetwork);
                        RefreshPropertyGrid();
                        _radioTaskView.ReloadTaskView();

                        theRadioNetworkMapViewer = _GetRadioNetworkViewer(radioNetwork);
                        if (theRadioNetworkMapViewer != null)
                            theRadioNetworkMapViewer._ReloadNetworkObjects();
                    });
            }
            else
            {
                _RadioNetworkPackExplorer._RefreshTreeView(radioNetwork);
                _RadioNetworkPackExplorer._SelectObject(radioNetwork);
                RefreshPropertyGrid();
                _radioTaskView.ReloadTaskView();

                theRadioNetworkMapViewer = _GetRadioNetworkViewer(radioNetwork);
                if (theRadioNetworkMapViewer != null)
                    theRadioNetworkMapViewer._ReloadNetworkObjects();
            }
        }

        /// <summary>
        /// Arranges masters, repeaters and remotes in stacked sections. Every section uses the same
        /// row width: the largest group size, capped at 8. For example, 3 masters and 10 remotes
        /// give rowSize 8, so there is one master row of 3, then remote rows of 8 and 2.
        /// </summary>
        private void RadioAutoLayout(ArrayList roList)
        {
            const int MAX_COL = 8;
            
            ArrayList masterList = new ArrayList();
            ArrayList repeaterList = new ArrayList();
            ArrayList remoteList = new ArrayList();
            // Split the old list into three lists -- one listing for the masters, one for the repeaters and one for the remotes

            foreach(RadioNetworkObject ro in roList)
            {
                // Objects of none of the three radio types are left where they are.
                if(ro is MasterRadio)
                    masterList.Add(ro);
                else if(ro is RepeaterRadio)
                    repeaterList.Add(ro);
                else if(ro is RemoteRadio)
                    remoteList.Add(ro);
            }

            int rowSize = Math.Max(masterList.Count, 
                               Math.Max(repeaterList.Count, remoteList.Count));

            if (rowSize >= MAX_COL)
                rowSize = MAX_COL;

            // yOffset starts at one grid step. Each row adds another, and each non-empty section
            // adds one more as a gap before the next.
            int yOffset = Utils.GRID_SIZE;

            RadioLayoutSection(masterList, rowSize, ref yOffset);

            if(masterList.Count > 0)
                yOffset += Utils.GRID_SIZE;
            RadioLayoutSection(repeaterList, rowSize, ref yOffset);

            if(repeaterList.Count > 0)
                yOffset += Utils.GRID_SIZE;
            RadioLayoutSection(remoteList, rowSize, ref yOffset);
        }

        /// <summary>
        /// Splits the list into rows of maxCols and lays out the shorter remainder as a final row.
        /// An empty list produces no rows and leaves yOffset unchanged.
        /// </summary>
        private void RadioLayoutSection(ArrayList al, int maxCols, ref int yOffset)
        {
            ArrayList aList = new ArrayList();

            for(int i = 0; i < al.Count; i ++)
            {
                aList.Add(al[i]);
                if(aList.Count == maxCols)
                {
                    RadioLayoutRow(aList, maxCols, ref yOffset);
                    aList.Clear();
                }
            }

            if(aList.Count > 0)
                RadioLayoutRow(aList, maxCols, ref yOffset);
        }

        /// <summary>
        /// Centres a row by counting radios and gaps as slots of width 2n-1. With maxCols 8 (15
        /// slots) and 3 radios (5 slots), lineStart = (15-5)/2 = 5. Longitudes then move by -0.05,
        /// -0.04 and -0.03 degrees. Positions shift relative to each radio's current coordinates,
        /// not to a fixed origin.
        /// </summary>
        private void RadioLayoutRow(ArrayList al, int maxCols, ref int yOffset)
        {
            int maxLayoutWidth = maxCols * 2 - 1;
            int newRowWidth = al.Count * 2 - 1;
            int lineStart = (maxLayoutWidth - newRowWidth) / 2;

            // Rows step down by one grid unit each time, so yOffset keeps growing across sections.
            yOffset += Utils.GRID_SIZE;
            double xOffsetDeg = - lineStart * 0.01;

            // Latitude shift: yOffset 140 gives 0.0001 * 40 = 0.004 degrees, subtracted so later
            // rows sit further south.
            double yOffsetDeg = 0.0001 * (yOffset - 100);

            for(int i = 0; i < al.Count; i ++)
            {
                // Assumes every item is a BaseRadio, which holds for the three radio types sorted
                // in RadioAutoLayout.
                BaseRadio b = al[i] as BaseRadio;
                b.Latitude -= yOffsetDeg;
                b.Longitude += xOffsetDeg;

                xOffsetDeg += 0.01;
            }
        }

        /// <summary>
        /// Locks _radioTasks so removal doesn't interleave with other users of the list. Only the
        /// first task with the id is considered, and a task in the Processing state is kept. An
        /// unknown id changes nothing.
        /// </summary>
        public void DeleteTask(int taskId)
        {
            lock (_radioTasks)
            {
                for (int i = 0; i < _radioTasks.Count; i++)
                {
                    if (_radioTasks[i].TaskId == taskId)
                    {
                        if (_radioTasks[i].State != RadioTask.TaskState.Processing)
                        {
                            _radioTasks.RemoveAt(i);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Flips the run flag and returns the new state.
        /// </summary>
        public bool ToggleTaskRun()
        {
            _taskRun = !_taskRun;
            return _taskRun;
        }
        
        /// <summary>
        /// True while the background worker is executing.
        /// </summary>
        public bool BackgroundTaskRunning()
        {
            return _backgroundWorker.IsBusy;
        }
        #region Helper Methods
        /// <summary>
        /// Ctrl+Z tests e.Control, so it also fires when other modifiers are held. The tool
        /// shortcuts require Ctrl alone via Modifiers. Numpad + and - zoom the current map with no
        /// modifier check.
        /// </summary>
        private void MainForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            /*
             * This function provided quick keystroke access to the most common functions within the application
             */
            if (e.Control && e.KeyCode == Keys.Z)
            {
                // Uses the first control of the selected tab, cast with 'as' to the map viewer.
                RadioNetworkMapViewer currentMapViewer = _filler.SelectedTab.Control.Controls[0] as RadioNetworkMapViewer;
                currentMapViewer.Undo();
            }
            else if (e.KeyCode == Keys.Escape || (e.Modifiers == Keys.Control && e.KeyCode == Keys.P))
            {
                // Escape and Ctrl+P both go through PerformClick, so they run the same handler as
                // clicking the pointer tool.
                ToolStripBtnPointer.PerformClick();
            }
            else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.L)
            {
                ToolStripBtnLink.PerformClick();
            }
            else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.M)

            {
                ToolStripBtnMaster.PerformClick();
            }
            else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.R)
            {
                ToolStripBtnRepeater.PerformClick();
            }
            else if (e.Modifiers == Keys.Control && e.KeyCode == Keys.S)
            {
                ToolStripBtnRemote.PerformClick();
            }
            else if (e.KeyCode == Keys.Add)
            {
                RadioNetworkMapViewer currentMapViewer = _filler.SelectedTab.Control.Controls[0] as RadioNetworkMapViewer;
                currentMapViewer.Zoom += 1;
            }
            else if (e.KeyCode == Keys.Subtract)
            {
                RadioNetworkMapViewer currentMapViewer = _filler.SelectedTab.Control.Controls[0] as RadioNetworkMapViewer;
                currentMapViewer.Zoom -= 1;
            }
        }

        #endregion

        /// <summary>
        /// Skips the whole round while ComInUse is set. Otherwise every network in the open pack is
        /// scanned.
        /// </summary>
        private void timerNetworkScan_Tick(object sender, System.EventArgs e)
        {
            Console.WriteLine("NetworkScan - " + DateTime.Now.ToString() + " " + ComInUse);
            if (!ComInUse)
            {
                if (_RadioNetworkPackExplorer._RadioNetworkPack != null)
                {
                    foreach (RadioNetwork radioNetwork in _RadioNetworkPackExplorer._RadioNetworkPack.RadioNetworks)
                    {
                        NetworkScan(radioNetwork);
                    }
                }
            }
        }


        /// <summary>
        /// Ages each IP radio, then queues a NetworkScan task. Age counts down by one per scan, and
        /// the immediate master is cleared only once Age is already 0. For example, Age 2 becomes
        /// 1, then 0, and the third scan clears UAImmediateMaster.
        /// </summary>
        public void NetworkScan(RadioNetwork radioNetwork)
        {
            //Decrease the Age for all the radios in the network      
            foreach (RadioNetworkObject ro in radioNetwork.RadioNetworkObjects)
            {
                if (ro is BaseIpRadio)
                {
                    BaseIpRadio br = ro as BaseIpRadio;
                    if (br.Age == 0)
                        br.UAImmediateMaster = 0;
                    else
                        br.Age -= 1;
                }
            }

            // The discovery button is disabled and the scan icon shown when the task is queued;
            // neither is restored in this method.
            toolStripNetworkDiscovery.Enabled = false;
            toolStripNetworkScanIcon.Visible = true;

            //define a task
            BaseRadio br1 = new BaseRadio();
            // A bare BaseRadio only carries the network reference for the task.
            br1.RadioNetwork = radioNetwork;
            RadioTask rt = new RadioTask(br1, RadioTask.TaskType.NetworkScan);

            // For SNMP templates the task also receives the sub-template list.
            if (radioNetwork._RadioTemplate.UseSnmp)
                rt.TaskObject = _subTemplates;

            AddRadioTask(rt);
        }

        public bool LocationLocked
        {
            get
            {
                // Locked state comes straight from the lock button's Checked value.
                return toolStripBtnLock.Checked;
            }
        }

        private void toolStripLocal_Click(object sender, EventArgs e)
        {
            // Delegates entirely to the explorer's LaunchLocal.
            _RadioNetworkPackExplorer.LaunchLocal();
        }

        /// <summary>
        /// Locking forces the pointer tool, unchecks and disables every placement tool, and
        /// disables discovery. Unlocking re-enables them but leaves their checked states as they
        /// are; the pointer button is never disabled.
        /// </summary>
        private void toolStripBtnLock_Click(object sender, EventArgs e)
        {
            if(toolStripBtnLock.Checked)
            {
                toolStripBtnPointer.Checked = true;
                toolStripBtnLink.Checked = false;
                toolStripBtnMaster.Checked = false;
                toolStripBtnRepeater.Checked = false;
                toolStripBtnRemote.Checked = false;
                toolStripBtnIp.Checked = false;
                toolStripBtnPico.Checked = false;

                toolStripBtnLink.Enabled = false;
                toolStripBtnMaster.Enabled = false;
                toolStripBtnRepeater.Enabled = false;
                toolStripBtnRemote.Enabled = false;
                toolStripBtnIp.Enabled = false;
                toolStripBtnPico.Enabled = false;

                toolStripNetworkDiscovery.Enabled = false;
            }
            else
            {
                toolStripBtnLink.Enabled = true;
                toolStripBtnMaster.Enabled = true;
                toolStripBtnRepeater.Enabled = true;
                toolStripBtnRemote.Enabled = true;
                toolStripBtnIp.Enabled = true;
                toolStripBtnPico.Enabled = true;

                toolStripNetworkDiscovery.Enabled = true;
            }
        }
	}
}
