using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Crownwood.Magic.Common;
using Crownwood.Magic.Menus;

using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using GMap.NET.WindowsForms.ToolTips;

using DalleTro.RadioNetworkEngine;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Linq;

#if !PocketPC
using GMap.NET.WindowsForms; //use MouseEventArgs
#else
using GMap.NET.WindowsMobile.Forms;
#endif

namespace DalleTro.RadioNetworkEditor
{
    public class RadioNetworkMapViewer : GMapControl
    {
        DalleTro.RadioNetworkEngine.RadioNetwork _radioNetwork; //current network
        DalleTro.RadioNetworkEngine.RadioNetworkObject _radioNetworkObject;
        MainForm _mainForm;

        protected DalleTro.RadioNetworkEngine.UndoManager undo = new DalleTro.RadioNetworkEngine.UndoManager(5);

        Type _radioTypeSelected = null;
        Point _selectedLocation = Point.Empty;

        bool _networkShown = false;
        bool _isMovingRadio = false;
        RadioNetworkObject _movingRadio = null;
        Point _mouseDownLocation = Point.Empty;
        List<Point> _originalLocations;

        //for drawing the connector
        PointLatLng selectionStart;
        PointLatLng selectionEnd;
        GMapMarker _connectStart = null;
        GMapMarker _connectEnd = null;

        double _previousZoom = -1;

        GMapOverlay _gridLatLng;
        GMapOverlay _otherNetworks;
        GMapOverlay _links;
        GMapOverlay _radios;
        GMapOverlay _selections;

        private System.Windows.Forms.ToolTip toolTipMapViewer;
        private System.ComponentModel.IContainer components = null;

        public RadioNetworkMapViewer()
        {
            InitializeComponent();

            Position = new PointLatLng(51.14294907631988, -114.07526135444641);

            MapProvider = OpenStreetMapProvider.Instance;
            Manager.Mode = AccessMode.ServerAndCache;

            ShowCenter = false;

            DragButton = MouseButtons.Left;

            Zoom = 2;
            MaxZoom = 15;

            ScalePen = Pens.Black;

            //Overlay for showing longitude and latitude grids
            _gridLatLng = new GMapOverlay("gridLatLng");
            Overlays.Add(_gridLatLng);

            _otherNetworks = new GMapOverlay("otherNetworks");
            Overlays.Add(_otherNetworks);

            //Overlay for showing radio links (with ends on the interface nodes of the radios)
            _links = new GMapOverlay("links");
            Overlays.Add(_links);

            //Overlay for showing radios
            _radios = new GMapOverlay("radios");
            Overlays.Add(_radios);

            _selections = new GMapOverlay("selections");
            Overlays.Add(_selections);
        }

        public DalleTro.RadioNetworkEngine.RadioNetwork _RadioNetwork
        {
            get
            {
                return _radioNetwork;
            }
            set
            {
                if (value != _radioNetwork)
                {
                    _radioNetwork = value;

                    if (!_networkShown)
                    {
                        _ShowNetworkObjects();
                        _networkShown = true;
                    }
                }
            }
        }

        public DalleTro.RadioNetworkEngine.RadioNetworkObject _RadioNetworkObject
        {
            get
            {
                return _radioNetworkObject;
            }
        }

        public MainForm _MainForm
        {
            get
            {
                return _mainForm;
            }
            set
            {
                _mainForm = value;

                _mainForm.ToolStripBtnPointer.Click += new EventHandler(toolStripBtn_Click);
                _mainForm.ToolStripBtnLink.Click    += new EventHandler(toolStripBtn_Click);
                _mainForm.ToolStripBtnMaster.Click  += new EventHandler(toolStripBtn_Click);
                _mainForm.ToolStripBtnRepeater.Click += new EventHandler(toolStripBtn_Click);
                _mainForm.ToolStripBtnRemote.Click  += new EventHandler(toolStripBtn_Click);
                _mainForm.ToolStripBtnIp.Click      += new EventHandler(toolStripBtn_Click);
                _mainForm.ToolStripBtnPico.Click    += new EventHandler(toolStripBtn_Click);
            }
        }

        public void _Refresh()
        {
            if (_MainForm.Options.ShowOtherNetworks) _ShowOtherNetworks();
            else { _otherNetworks.Markers.Clear(); _otherNetworks.Routes.Clear(); }
            _ShowRadioLinks();
            _ShowSelections();
            _ShowRanges();
        }

        public void _ShowLatLngGrid()
        {
            //Regenerate grid only if zoom level has changed
            if (Zoom == _previousZoom) return;

            _previousZoom = Zoom;

            _gridLatLng.Routes.Clear();

            //Calculate Latitude range
            int latBegin = -800;
            int latEnd = 800;

            //Calculate Longitude range
            int lngBegin = -1700;
            int lngEnd = 1700;

            int step = 100;
            if (Zoom > 10) step = 1;
            else if (Zoom > 8) step = 2;
            else if (Zoom > 6) step = 10;
            else if (Zoom > 4) step = 50;

            //display horizontal lines
            for (int latitude = latBegin; latitude <= latEnd; latitude += step)
            {
                List<PointLatLng> points = new List<PointLatLng>();
                points.Add(new PointLatLng(latitude / 10.0, lngBegin / 10.0));
                points.Add(new PointLatLng(latitude / 10.0, lngEnd / 10.0));

                GMapRoute route = new GMapRoute(points, string.Format("Lat{0}", latitude / 10.0));
                if (latitude == 0) route.Stroke = new Pen(Brushes.Gray, 2);
                else route.Stroke = new Pen(Brushes.Gray, 1);

                _gridLatLng.Routes.Add(route);
            }

            //display vertical lines
            for (int longitude = lngBegin; longitude <= lngEnd; longitude += step)
            {
                List<PointLatLng> points = new List<PointLatLng>();
                points.Add(new PointLatLng(latBegin / 10.0, longitude / 10.0));
                points.Add(new PointLatLng(latEnd / 10.0, longitude / 10.0));

                GMapRoute route = new GMapRoute(points, string.Format("Lng{0}", longitude / 10.0));
                if (longitude == 0) route.Stroke = new Pen(Brushes.Gray, 2);
                else route.Stroke = new Pen(Brushes.Gray, 1);

                _gridLatLng.Routes.Add(route);
            }
        }

        public void _ReloadNetworkObjects()
        {
            _ShowNetworkObjects();
        }

        public void _UpdateRadioName(RadioNetworkObject r)
        {
            foreach (GMapMarker marker in _radios.Markers)
            {
                if (marker.Tag == r)
                {
                    marker.ToolTipText = r.ID;
                }
            }
        }

        public bool _ZoomAndCenterGroup(string strGroup)
        {
            RectLatLng? rect = GetRectOfGroup(strGroup);
            if (rect.HasValue)
            {
                return SetZoomToFitRect(rect.Value);
            }
            else
                return false;
        }

        #region Private Functions
        RectLatLng? GetRectOfGroup(string strGroup)
        {
            RectLatLng? region = null;

            double minLng = double.MaxValue;  //minimum longitude
            double maxLat = double.MinValue;  //maximum latitude
            double maxLng = double.MinValue;  //maximum longitude
            double minLat = double.MaxValue;  //minimum latitude

            foreach (GMapOverlay ov in Overlays)
            {
                if (ov.Id == "radios")
                {
                    if (ov.IsVisibile && ov.Markers.Count > 0)
                    {
                        foreach (GMapMarker m in ov.Markers)
                        {
                            //check if the marker is visible
                            if (m.IsVisible)
                            {
                                //check if the tag is an IP radio
                                if (m.Tag is BaseIpRadio)
                                {
                                    BaseIpRadio r = m.Tag as BaseIpRadio;
                                    if (r.SubFolder == strGroup ||
                                        r.SubFolder.StartsWith(string.Format("{0}\\", strGroup)))
                                    {
                                        if (m.Position.Lng < minLng)
                                        {
                                            minLng = m.Position.Lng;
                                        }
                                        if (m.Position.Lat > maxLat)
                                        {
                                            maxLat = m.Position.Lat;
                                        }
                                        if (m.Position.Lng > maxLng)
                                        {
                                            maxLng = m.Position.Lng;
                                        }
                                        if (m.Position.Lat < minLat)
                                        {
                                            minLat = m.Position.Lat;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (minLng != double.MaxValue && maxLng != double.MinValue && maxLat != double.MinValue && minLat != double.MaxValue)
            {
                region = RectLatLng.FromLTRB(minLng, maxLat, maxLng, minLat);
            }

            return region;
        }

        private void _ShowNetworkObjects()
        {
            if (_radioNetwork != null)
            {
                _radios.Markers.Clear();
                _links.Routes.Clear();
                _ClearSelections();

                for (int i = _radioNetwork.RadioNetworkObjects.Count - 1; i >= 0; i--)
                {
                    RadioNetworkObject rno = _radioNetwork.RadioNetworkObjects[i];

                    //show parents
                    if (rno is BaseRadio ||
                        rno is BaseIpRadio ||
                        rno is BasePicoRadio)
                    {
                        _ShowRadioObject(rno, _radios);
                    }

                    //start and end objects must have been shown for links
                    else if (rno is RadioLink)
                    {
                        _ShowRadioLink(rno as RadioLink, _links);
                    }
                }

                _ShowSelections();
                _ShowRanges();
            }
        }

        private void _ShowRadioObject(RadioNetworkObject rno, GMapOverlay overlay)
        {
            bool embedded = false;
            bool visible = true;

            System.Drawing.Color color = System.Drawing.Color.Transparent;
            int type = -1;
            if (rno is MasterRadio) type = 0;
            if (rno is RepeaterRadio) type = 1;
            if (rno is RemoteRadio) type = 2;
            if (rno is BaseIpRadio)
            {
                BaseIpRadio r = rno as BaseIpRadio;
                type = r.SubTemplate.MarkerId;

                if (r.EmbeddedIn != string.Empty)
                    embedded = true;

                if (embedded)
                {
                    visible = false;
                    foreach (RadioNetworkObject rob in r.RadioNetwork.RadioNetworkObjects)
                    {
                        if (rob is BaseIpRadio)
                        {
                            if ((rob as BaseIpRadio).MacAddress == r.EmbeddedIn)
                            {
                                if (rob.SubFolder != string.Empty)
                                {
                                    foreach (FolderObject fo in rob.RadioNetwork.Folders)
                                    {
                                        FolderObject f = (FolderObject)fo;
                                        if (rob.SubFolder == f.FullPath ||
                                            rob.SubFolder.StartsWith(string.Format("{0}\\", f.FullPath)))
                                        {
                                            visible = !f.Visible;
                                            color = f.Color;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (r.SubFolder != string.Empty)
                {
                    foreach (FolderObject fo in r.RadioNetwork.Folders)
                    {
                        FolderObject f = (FolderObject)fo;
                        if (r.SubFolder == f.FullPath ||
                            r.SubFolder.StartsWith(string.Format("{0}\\", f.FullPath)))
                        {
                            visible &= f.Visible;
                            color = f.Color;
                        }
                    }
                }
            }

            if (rno is BasePicoRadio)
            {
                type = 20;
                if (_radioNetwork.NetworkType != "Mesh")
                {
                    switch ((rno as BasePicoRadio).OperatingMode)
                    {
                        case "Master":
                            type = 0;
                            break;

                        case "Repeater":
                            type = 1;
                            break;

                        case "Slave(Remote)":
                            type = 2;
                            break;
                    }
                }
            }

            if (visible)
            {
                GMapMarkerDorvatia _marker = new GMapMarkerDorvatia(new PointLatLng(rno.Latitude, rno.Longitude), type);
                _marker.BackgroundColor = color;
                string id = rno.ID;
                if (rno is BaseIpRadio)
                {
                    foreach (RadioNetworkObject r in this._radioNetwork.RadioNetworkObjects)
                    {
                        if (r is BaseIpRadio && (r as BaseIpRadio).EmbeddedIn == (rno as BaseIpRadio).MacAddress)
                        {
                            id = id + " / " + r.ID;
                        }
                    }
                }
                if (rno is BasePicoRadio)
                {
                    if (_radioNetwork.NetworkType == "Mesh")
                        id += string.Format(" ({0})", Utils.ByteArrayToString((rno as BasePicoRadio).UnitAddress));
                    else
                        id += string.Format(" ({0})", Utils.ByteArrayToLong((rno as BasePicoRadio).UnitAddress));
                }
                _marker.ToolTipText = id;
                _marker.ToolTip.Format.Alignment = System.Drawing.StringAlignment.Near;
                _marker.Tag = rno;
                overlay.Markers.Add(_marker);

                //special handling for showing other network objects
                if (overlay.Id == "otherNetworks")
                {
                    _marker.OtherLayer = true;
                    _marker.ToolTipText = string.Format("{0}:{1}", rno.RadioNetwork.Name, rno.ID);
                }
            }
        }

        private void _ShowRadioLinks()
        {
            _links.Routes.Clear();

            foreach (RadioNetworkObject rno in _radioNetwork.RadioNetworkObjects)
            {
                if (rno is RadioLink)
                {
                    _ShowRadioLink(rno as RadioLink, _links);
                }
            }
        }
        
        private void _ShowRadioLink(RadioLink rl, GMapOverlay overlay)
        {
            bool visible = true;

            //check if the from object is visible
            if (rl.Connector1.ParentObject.SubFolder != string.Empty)
            {
                foreach (FolderObject fo in rl.Connector1.ParentObject.RadioNetwork.Folders)
                {
                    FolderObject f = (FolderObject)fo;
                    if (rl.Connector1.ParentObject.SubFolder == f.FullPath ||
                        rl.Connector1.ParentObject.SubFolder.StartsWith(string.Format("{0}\\", f.FullPath)))
                    {
                        visible &= f.Visible;
                    }
                }
            }

            //check if the to object is visible
            if (rl.Connector2.ParentObject.SubFolder != string.Empty)
            {
                foreach (FolderObject fo in rl.Connector2.ParentObject.RadioNetwork.Folders)
                {
                    FolderObject f = (FolderObject)fo;
                    if (rl.Connector2.ParentObject.SubFolder == f.FullPath ||
                        rl.Connector2.ParentObject.SubFolder.StartsWith(string.Format("{0}\\", f.FullPath)))
                    {
                        visible &= f.Visible;
                    }
                }
            }

            if (visible)
            {
                PointLatLng start = new PointLatLng(rl.Connector1.ParentObject.Latitude, rl.Connector1.ParentObject.Longitude);
                PointLatLng end = new PointLatLng(rl.Connector2.ParentObject.Latitude, rl.Connector2.ParentObject.Longitude);

                List<PointLatLng> points = new List<PointLatLng>();
                points.Add(start);
                points.Add(end);

                GMapRoute route = new GMapRoute(points, rl.ID);
                route.Tag = rl.Connector2.ParentObject; //to get the child radio.
                if (overlay.Id == "otherNetworks")
                    route.Stroke = new Pen(System.Drawing.Color.FromArgb(127, rl.BorderColor), rl.BorderWidth);
                else
                {
                    route.Stroke = new Pen(rl.BorderColor, rl.BorderWidth);
                    if (rl.LinkType == 1 || rl.LinkType == 3) //Repeater or Remote Repeater
                    {
                        route.Stroke.DashStyle = DashStyle.Dash;
                    }
                }
                overlay.Routes.Add(route);
            }
        }

        private void _ShowSelections()
        {
            GMapMarker marker = null;

            _selections.Markers.Clear();

            foreach (RadioNetworkObject rno in _radioNetwork.SelectedElements)
            {
                marker = _ShowSelection(rno);
            }

            if (_radioNetwork.SelectedElements.Count == 1 && marker != null)
            {
                if (!this.ViewArea.Contains(marker.Position))
                {
                    if (!this.ViewArea.Contains(marker.Position))
                    {
                        PointLatLng currentPos = this.Position;
                        PointLatLng newPos = this.Position;
                        int steps = 10;
                        for (int i = 1; i <= steps; i++)
                        {
                            // newPos = currentPos + (markerPos - currentPos)/steps*i;
                            newPos.Lat = currentPos.Lat + (marker.Position.Lat - currentPos.Lat) / steps * i;
                            newPos.Lng = currentPos.Lng + (marker.Position.Lng - currentPos.Lng) / steps * i;
                            this.Position = newPos;
                            Application.DoEvents();
                        }
                    }
                }
            }
        }

        private void _ShowOtherNetworks()
        {
            if (_MainForm != null && _RadioNetwork != null)
            {
                _otherNetworks.Markers.Clear();
                _otherNetworks.Routes.Clear();

                foreach (RadioNetwork rn in _MainForm._RadioNetworkPackExplorer._RadioNetworkPack.RadioNetworks)
                {
                    if (rn != _RadioNetwork)
                    {
                        for (int i = rn.RadioNetworkObjects.Count - 1; i >= 0; i--)
                        {
                            RadioNetworkObject rno = rn.RadioNetworkObjects[i];
                            if (rno is RadioLink)
                            {
                                _ShowRadioLink(rno as RadioLink, _otherNetworks);
                            }
                            else
                            {
                                _ShowRadioObject(rno, _otherNetworks);
                            }
                        }
                    }
                }
            }
        }

        private void _ShowRanges()
        {
            _gridLatLng.Polygons.Clear();

            if (_MainForm.Options.ShowRanges)
            {
                int points = 32;  //32 points on the circle

                double range = 360.0 / points; //every 11.25 degress for a full circle
                double radius = _MainForm.Options.Ranges / 6378.137; //6378.137 is the radius of the earth in kilometres

                foreach (RadioNetworkObject rno in _RadioNetwork.RadioNetworkObjects)
                {
                    if (rno is BaseRadio ||
                        rno is BaseIpRadio ||
                        rno is BasePicoRadio)
                    {
                        bool visible = true;

                        //check if the radio is in subfolder and is not visible
                        if (rno is BaseIpRadio)
                        {
                            if (rno is BaseIpRadio)
                            {
                                BaseIpRadio r = rno as BaseIpRadio;
                                if (r.SubFolder != string.Empty)
                                {
                                    foreach (FolderObject fo in r.RadioNetwork.Folders)
                                    {
                                        FolderObject f = (FolderObject)fo;
                                        if (r.SubFolder == f.FullPath ||
                                            r.SubFolder.StartsWith(string.Format("{0}\\", f.FullPath)))
                                        {
                                            visible &= f.Visible;
                                        }
                                    }
                                }
                            }
                        }

                        if (visible)
                        {
                            List<PointLatLng> pnts = new List<PointLatLng>();

                            double lat1r = Utils.ToRadian(rno.Latitude);
                            double lon1r = Utils.ToRadian(rno.Longitude);

                            //draw the circle around the center
                            for (int i = 0; i < points + 1; i++)
                            {
                                double bearing = Utils.ToRadian(i * range);

                                double lat2 = Math.Asin(Math.Sin(lat1r) * Math.Cos(radius) + Math.Cos(lat1r) * Math.Sin(radius) * Math.Cos(bearing));
                                double num = Math.Atan2(Math.Sin(bearing) * Math.Sin(radius) * Math.Cos(lat1r), Math.Cos(radius) - Math.Sin(lat1r) * Math.Sin(lat2));
                                double lon2 = ((lon1r + num + Math.PI) % (Math.PI * 2)) - Math.PI;

                                lat2 = Utils.ToDegree(lat2);
                                lon2 = Utils.ToDegree(lon2);
                                pnts.Add(new PointLatLng(lat2, lon2));
                            }

                            GMapPolygon polygon = new GMapPolygon(pnts, string.Format("Range_{0}", rno.ID));
                            polygon.Stroke = new Pen(Brushes.Aqua, 1);
                            polygon.Fill = new SolidBrush(System.Drawing.Color.FromArgb(64, System.Drawing.Color.White));
                            _gridLatLng.Polygons.Add(polygon);
                        }
                    }
                }
            }
        }

        private GMapMarker _ShowSelection(RadioNetworkObject rno)
        {
            bool visible = true;

            if (rno is BaseIpRadio)
            {
                BaseIpRadio r = rno as BaseIpRadio;
                if (r.SubFolder != string.Empty)
                {
                    foreach (FolderObject fo in r.RadioNetwork.Folders)
                    {
                        FolderObject f = (FolderObject)fo;
                        if (r.SubFolder == f.FullPath ||
                            r.SubFolder.StartsWith(string.Format("{0}\\", f.FullPath)))
                        {
                            visible &= f.Visible;
                        }
                    }
                }
            }

            if (visible)
            {
                PointLatLng pnt = new PointLatLng(rno.Latitude, rno.Longitude);
                GMapMarkerRect marker = new GMapMarkerRect(pnt);
                marker.Tag = rno;
                marker.ToolTipText = string.Empty;

                _selections.Markers.Add(marker);

                ShowToolTip(marker, rno);
                marker.ToolTipMode = MarkerTooltipMode.Always;
                marker.ToolTip.Fill = new SolidBrush(System.Drawing.Color.White);
                marker.ToolTip.Format.Alignment = System.Drawing.StringAlignment.Near;
                return marker;
            }

            return null;
        }

        private void ShowToolTip(GMapMarker marker, RadioNetworkObject radio)
        {
            //start with the id
            string id = radio.ID;
            if (radio is BaseIpRadio)
            {
                foreach (RadioNetworkObject r in _radioNetwork.RadioNetworkObjects)
                {
                    if (r is BaseIpRadio && (r as BaseIpRadio).EmbeddedIn == (radio as BaseIpRadio).MacAddress)
                    {
                        id = id + " / " + r.ID;
                    }
                }
            }

            marker.ToolTipText = string.Format("[{0}]", id);
            if (radio is BasePicoRadio)
            {
                if (_radioNetwork.NetworkType == "Mesh")
                    marker.ToolTipText += string.Format(" - {0}", Utils.ByteArrayToString(((BasePicoRadio) radio).UnitAddress));
                else
                    marker.ToolTipText += string.Format(" - {0}", Utils.ByteArrayToLong(((BasePicoRadio)radio).UnitAddress));
            }
            if (MapProvider != GMap.NET.MapProviders.EmptyProvider.Instance)
                marker.ToolTipText += string.Format("\n{0}", new PointEx(radio.Latitude, radio.Longitude).ToString(_MainForm.Options.CoordinateFormat));

            if (radio is BaseRadio)
            {
                ShowDistance(marker);
                ShowRSSI(marker);
            }
            else if (radio is BaseIpRadio)
            {
                ShowRadioInfo(marker);
            }
            else if (radio is BasePicoRadio)
            {
                ShowRSSI(marker);
            }
        }

        private void ShowRadioInfo(GMapMarker marker)
        {
            BaseIpRadio r = marker.Tag as BaseIpRadio;
            marker.ToolTipText += string.Format("\n{0}", r.IpAddress);

            foreach (RadioNetworkObject rno in r.RadioNetwork.RadioNetworkObjects)
            {
                if (rno is BaseIpRadio && (rno as BaseIpRadio).EmbeddedIn == r.MacAddress)
                {
                    marker.ToolTipText += string.Format(" / {0}", rno.IpAddress);
                }
            }

            CustomizedAttribute attr = r.CustomizedAttributes.Find(delegate(CustomizedAttribute x) { return x.AttributeName == "Radio_Operation_Mode"; });
            if (attr != null) marker.ToolTipText += string.Format("\n - {0}", attr.Value);
        }

        private void ShowDistance(GMapMarker marker)
        {
            RadioNetworkObject r = marker.Tag as RadioNetworkObject;

            if (r.Parent != null)
            {
                int rssi = Utils.GetRSSI((r as BaseRadio).CustomizedAttribute);

                PointLatLng start = new PointLatLng(r.Parent.Latitude, r.Parent.Longitude);
                PointLatLng end = new PointLatLng(r.Latitude, r.Longitude);

                double distance = MapProvider.Projection.GetDistance(start, end);

                if (_MainForm.Options.DistanceFormat == DISTANCE_FORMAT.KMS)
                {
                    if (distance < 1)
                        marker.ToolTipText += string.Format("\n{0:0} m ({2} dBm) from {1}", distance * 1000, r.Parent.ID, rssi == 0 ? "?" : string.Format("{0}", -rssi));
                    else
                        marker.ToolTipText += string.Format("\n{0:0.00} km ({2} dBm) from {1}", distance, r.Parent.ID, rssi == 0 ? "?" : string.Format("{0}", -rssi));
                }
                else if (_MainForm.Options.DistanceFormat == DISTANCE_FORMAT.MILES)
                {
                    marker.ToolTipText += string.Format("\n{0:0.00} miles ({2} dBm) from {1}", distance * 0.621371192, r.Parent.ID, rssi == 0 ? "?" : string.Format("{0}", -rssi));
                }
            }
        }

        private void ShowRSSI(GMapMarker marker)
        {
            RadioNetworkObject r = marker.Tag as RadioNetworkObject;

            if (r.Children.Count > 0)
            {
                int rssi;
                
                if (r is MasterRadio)
                {
                    rssi = Utils.GetRSSI((r as BaseRadio).CustomizedAttribute);
                    marker.ToolTipText += string.Format("\n{0} dBm from Childs (Average)", rssi == 0 ? "?" : string.Format("{0}", -rssi));
                }
                else
                {
                    if (r is BasePicoRadio)
                        rssi = Utils.GetChildsRSSI((r as BasePicoRadio).CustomizedAttribute);
                    else
                        rssi = Utils.GetChildsRSSI((r as BaseRadio).CustomizedAttribute);
                    marker.ToolTipText += string.Format("\n{0} dBm from Childs (Average)", rssi == 0 ? "?" : string.Format("{0}", -rssi));
                }
            }
        }

        private GMapMarker _ShowConnectionMarker(RadioNetworkObject rno)
        {
            PointLatLng pnt = new PointLatLng(rno.Latitude, rno.Longitude);
            GMapMarkerCircle marker = new GMapMarkerCircle(pnt);
            marker.Pen.Color = System.Drawing.Color.Purple;
            marker.Tag = rno;

            _selections.Markers.Add(marker);

            return marker;
        }

        public void _ClearSelections()
        {
            _radioNetwork.SelectedElements.Clear();
            _selections.Markers.Clear();
            _radioNetworkObject = null;
        }

        private RadioNetworkObject _StartAddElement(Point pt)
        {
            AddUndo();
            _ClearSelections();

            if (_radioTypeSelected == null)
            {
                if (_MainForm.ToolStripBtnMaster.Checked)
                    _radioTypeSelected = RadioNetworkObjectCache.GetType("DalleTro.RadioNetworkEngine.MasterRadio");
                else if (_MainForm.ToolStripBtnRepeater.Checked)
                    _radioTypeSelected = RadioNetworkObjectCache.GetType("DalleTro.RadioNetworkEngine.RepeaterRadio");
                else if (_MainForm.ToolStripBtnRemote.Checked)
                    _radioTypeSelected = RadioNetworkObjectCache.GetType("DalleTro.RadioNetworkEngine.RemoteRadio");
                else if (_MainForm.ToolStripBtnIp.Checked)
                    _radioTypeSelected = RadioNetworkObjectCache.GetType("DalleTro.RadioNetworkEngine.BaseIpRadio");
                else if (_MainForm.ToolStripBtnPico.Checked)
                    _radioTypeSelected = RadioNetworkObjectCache.GetType("DalleTro.RadioNetworkEngine.BasePicoRadio");
            }

            if (_RadioNetwork.ValidateAddType(_radioTypeSelected) == false)
            {
                return null;
            }

            // Create the radio
            RadioNetworkObject r = Activator.CreateInstance(_radioTypeSelected) as RadioNetworkObject;
            r.RadioNetwork = _radioNetwork;

            PointLatLng pnt = FromLocalToLatLng(pt.X, pt.Y);
            r.Latitude = pnt.Lat;
            r.Longitude = pnt.Lng;
            
            if (_radioTypeSelected == RadioNetworkObjectCache.GetType("DalleTro.RadioNetworkEngine.BaseIpRadio"))
            {
                //create the new radio
                string s = _radioNetwork.GetTempRadioName(r);
                string template = string.Empty;
                frmNewRadio dlg1 = new frmNewRadio(_mainForm, s);
                DialogResult result = dlg1.ShowDialog();
                if (result == DialogResult.OK)
                {
                    s = dlg1.RadioName;
                    template = dlg1.TemplateFileName;
                    r.IpAddress = dlg1.IpAddress;
                    (r as BaseIpRadio).MacAddress = dlg1.MacAddress;
                    (r as BaseIpRadio).Accessible = false;
                }
                else
                {
                    return null;
                }
                _MainForm._RadioNetworkPackExplorer._AddNewRadioNetworkObject(_radioNetwork, r, s, template);
                _MainForm.RefreshPropertyGrid();
                _MainForm._RadioNetworkPackExplorer._RefreshTreeView(_radioNetwork);
                _MainForm._RadioNetworkPackExplorer._SetObjectPropertyValue(r);
                _ShowRadioObject(r, _radios);
            }
            else if (_radioTypeSelected == RadioNetworkObjectCache.GetType("DalleTro.RadioNetworkEngine.BasePicoRadio"))
            {
                Utils.GetPicoVitalKeys(r as BasePicoRadio);
                Utils.PopulateCustomizedAttribute(r as BasePicoRadio);

                bool error; //false = no errors; true = one or multiple errors
                
                do
                {
                    error = false;
                    string s = _radioNetwork.GetTempRadioName(r);
                    bool mesh = (0 == _radioNetwork.NetworkType.CompareTo("Mesh"));
                    frmNewRadio2 dlg1 = new frmNewRadio2(_mainForm, s, mesh);
                    DialogResult result = dlg1.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        if (mesh) //mesh radios networks need mac address in hex format
                        {
                            if (Utils.ByteArraysEqual(Utils.ParseMac(dlg1.MacAddress),RadioInterfaceV6.DIAG_PROTOCOL_CURRENT_UNIT))
                            {
                                MessageBox.Show("MAC Address cannot be 00:00:00:00:00:00");
                                error = true;
                            }
                            else
                                if (Utils.ByteArraysEqual(Utils.ParseMac(dlg1.MacAddress), RadioInterfaceV6.DIAG_PROTOCOL_BROADCAST_UNIT))
                                {
                                    MessageBox.Show("MAC Address cannot be FF:FF:FF:FF:FF:FF");
                                    error = true;
                                }
                        }
                        if (!error) //no error yet
                        {
                            foreach (RadioNetworkObject ro in _radioNetwork.RadioNetworkObjects)
                            {
                                //radio must be pico
                                if (ro is BasePicoRadio)
                                {
                                    if (ro.ID.CompareTo(dlg1.RadioName) == 0)
                                    {
                                        MessageBox.Show("Another radio with the same name already exist");
                                        error = true;
                                    }
                                    else
                                        if (mesh && Utils.ByteArraysEqual((ro as BasePicoRadio).MacAddress,Utils.ParseMac(dlg1.MacAddress)))
                                        {
                                            MessageBox.Show("Another radio with the same MAC Address already exist");
                                            error = true;
                                        }
                                    else
                                        if (!mesh && 0==((string)(ro as BasePicoRadio).CustomizedAttribute["A02_UnitAddress"]).CompareTo(dlg1.UnitAddress.ToString()))
                                        {
                                            MessageBox.Show("Another radio with the same Unit Address already exist");
                                            error = true;
                                        }
                                }
                            }
                        }
                        if (!error) //no error yet
                        {
                            BasePicoRadio rr = r as BasePicoRadio;
                            r.ID = dlg1.RadioName;
                            if (mesh) //mesh network need mac address
                                rr.CustomizedAttribute[rr.MacAddressKey] = dlg1.MacAddress.Replace(":", "").Replace("-", "");
                            else //diag network need unit address
                                rr.CustomizedAttribute["A02_UnitAddress"] = dlg1.UnitAddress.ToString();

                            rr.Accessible = false;
                        }
                    }
                    else
                    {
                        return null;
                    }
                } while (error);
                _MainForm._RadioNetworkPackExplorer._AddNewRadioNetworkObject(_radioNetwork, r);
                AddRadioLink(r as BasePicoRadio , FromLocalToLatLng(pt.X, pt.Y));
                _MainForm.RefreshPropertyGrid();
                _MainForm._RadioNetworkPackExplorer._RefreshTreeView(_radioNetwork);
                _MainForm._RadioNetworkPackExplorer._SetObjectPropertyValue(r);
                _ShowRadioObject(r, _radios);
            }
            else
            {
                Utils.GetVitalKeys(r as BaseRadio);
                Utils.PopulateCustomizedAttribute(r as BaseRadio);
                _MainForm._RadioNetworkPackExplorer._AddNewRadioNetworkObject(_radioNetwork, r);
                if (!r.RadioNetwork._RadioTemplate.RadioTemplateName.Contains("Trans"))
                    AddRadioLink(r as BaseRadio, FromLocalToLatLng(pt.X, pt.Y));
                _MainForm.RefreshPropertyGrid();
                _MainForm._RadioNetworkPackExplorer._RefreshTreeView(_radioNetwork);
                _MainForm._RadioNetworkPackExplorer._SetObjectPropertyValue(r);
                _ShowRadioObject(r, _radios);
            }

            _Refresh();
            return r;
        }

        private void AddRadioLink(BaseRadio endRadio, PointLatLng pt)
        {
            double min = double.MaxValue;
            double dist = 0;
            PointLatLng closestPt = pt;

            //don't include link from master
            if (endRadio is MasterRadio) return;

            BaseRadio startRadio = null;
            foreach (GMapMarkerDorvatia rm in _radios.Markers)
            {
                if (rm.Tag is RemoteRadio) continue;

                dist = MapProvider.Projection.GetDistance(rm.Position, pt);
                if (dist < min)
                {
                    startRadio = rm.Tag as BaseRadio;
                    closestPt = rm.Position;
                    min = dist;
                }
            }

            if (startRadio != null)
            {
                ConnectorElement start = startRadio.Connectors[0];
                ConnectorElement end = endRadio.Connectors[0];

                if (endRadio is RepeaterRadio)
                    end = endRadio.Connectors[1];

                if (start != null && end != null)
                {
                    //members of the link might have no reference to the other
                    (end.ParentObject as BaseRadio).SetParent(null);

                    //if the parent has a reference to the radio, remove it first
                    if ((start.ParentObject as BaseRadio).Children.Contains(end.ParentObject))
                    {
                        (start.ParentObject as BaseRadio).Children.Remove(end.ParentObject);
                    }

                    BaseLinkElement bl = _radioNetwork.AddLink(start, end);
                    _ShowRadioLink(bl as RadioLink, _links);
                }
            }
        }
        
        private void AddRadioLink(BasePicoRadio endRadio, PointLatLng pt)
        {
            if (_radioNetwork.NetworkType == "Mesh")
                return;

            if (endRadio.OperatingMode == "0")
                return;

            double min = double.MaxValue;
            double dist = 0;
            PointLatLng closestPt = pt;

            //don't include link from master
            if (endRadio.OperatingMode == "Master") return;

            BasePicoRadio startRadio = null;
            foreach (GMapMarkerDorvatia rm in _radios.Markers)
            {
                if ((rm.Tag as BasePicoRadio).OperatingMode == "Slave(Remote)") continue;

                dist = MapProvider.Projection.GetDistance(rm.Position, pt);
                if (dist < min)
                {
                    startRadio = rm.Tag as BasePicoRadio;
                    closestPt = rm.Position;
                    min = dist;
                }
            }

            if (startRadio != null)
            {
                ConnectorElement start = startRadio.Connectors[0];
                ConnectorElement end = endRadio.Connectors[0];

                if (endRadio.OperatingMode == "Repeater")
                    end = endRadio.Connectors[1];

                if (start != null && end != null)
                {
                    //members of the link might have no reference to the other
                    (end.ParentObject as BasePicoRadio).SetParent(null);

                    //if the parent has a reference to the radio, remove it first
                    if ((start.ParentObject as BasePicoRadio).Children.Contains(end.ParentObject))
                    {
                        (start.ParentObject as BasePicoRadio).Children.Remove(end.ParentObject);
                    }

                    _radioNetwork.AddRadioLink(startRadio, endRadio);
                    _ShowRadioLinks();
                }
            }
        }
        #endregion //Private Functions

        #region Event Handlers
        private void toolStripBtn_Click(object sender, EventArgs e)
        {
            ToolStripButton btn = sender as ToolStripButton;
            if (btn == _MainForm.ToolStripBtnLink)
            {
                //clear all selections
                _RadioNetwork.Action = RadioNetworkViewerAction.Connect;
                _ClearSelections();

                if (_MainForm.ShownNetwork == _RadioNetwork.Name)
                    _MainForm._RadioNetworkPackExplorer._SelectObject(_RadioNetwork);
            }
            else if (btn == _MainForm.ToolStripBtnPointer)
            {
                _RadioNetwork.Action = RadioNetworkViewerAction.Select;
                //clear all selections
                _ClearSelections();

                if (_MainForm.ShownNetwork == _RadioNetwork.Name)
                    _MainForm._RadioNetworkPackExplorer._SelectObject(_RadioNetwork);

                CanDragMap = true;
            }
            else
            {
                if (btn == _MainForm.ToolStripBtnMaster)
                    _radioTypeSelected = RadioNetworkObjectCache.GetType("DalleTro.RadioNetworkEngine.MasterRadio");
                else if (btn == _MainForm.ToolStripBtnRepeater)
                    _radioTypeSelected = RadioNetworkObjectCache.GetType("DalleTro.RadioNetworkEngine.RepeaterRadio");
                else if (btn == _MainForm.ToolStripBtnRemote)
                    _radioTypeSelected = RadioNetworkObjectCache.GetType("DalleTro.RadioNetworkEngine.RemoteRadio");
                else if (btn == _MainForm.ToolStripBtnIp)
                    _radioTypeSelected = RadioNetworkObjectCache.GetType("DalleTro.RadioNetworkEngine.BaseIpRadio");
                else if (btn == _MainForm.ToolStripBtnPico)
                    _radioTypeSelected = RadioNetworkObjectCache.GetType("DalleTro.RadioNetworkEngine.BasePicoRadio");

                _RadioNetwork.Action = RadioNetworkViewerAction.Add;
                //clear all selections
                _ClearSelections();

                if (_MainForm.ShownNetwork == _RadioNetwork.Name)
                    _MainForm._RadioNetworkPackExplorer._SelectObject(_RadioNetwork);
            }

            _Refresh();
        }

        private GMapMarker AddSelectionMarker(GMapMarker item, bool clearOldSelection)
        {
            if (clearOldSelection) _ClearSelections();

            //use the tag to store the associated object
            RadioNetworkObject obj = item.Tag as RadioNetworkObject;
            _radioNetwork.SelectedElements.Add(obj);

            if (_radioNetwork.SelectedElements.Count == 0)
            {
                _radioNetworkObject = obj;
            }
            else
            {
                _radioNetworkObject = null; //pointer to radio not valid when multiple radios selected
            }

            return _ShowSelection(obj);
        }

        private void RemoveSelectionMarker(GMapMarker radioItem)
        {
            //Find it.
            int index = -1;
            for (int i = 0; i < _selections.Markers.Count; i++)
            {
                if (_selections.Markers[i].Position == radioItem.Position)
                {
                    index = i;
                }
            }

            if (index > -1) _selections.Markers.RemoveAt(index);
        }

        private GMapMarker AddConnectionMarker(GMapMarker item, bool clearOldSelection)
        {
            if (clearOldSelection) _ClearSelections();

            //use the tag to store the associated object
            RadioNetworkObject obj = item.Tag as RadioNetworkObject;

            return _ShowConnectionMarker(obj);
        }

        private void RemoveConnectionMarker(GMapMarker item)
        {
            _selections.Markers.Remove(item);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                CanDragMap = false;

            if (_radioNetwork.Action != RadioNetworkViewerAction.Select)
                CanDragMap = false;

            base.OnMouseDown(e);
        }
        
        protected override void OnMouseUp(MouseEventArgs e)
        {
            CanDragMap = true;
            base.OnMouseUp(e);
        }

        private void RadioNetworkMapViewer_MouseDown(object sender, MouseEventArgs e)
        {
            GMapMarker item;
            switch (_radioNetwork.Action)
            {
                case RadioNetworkViewerAction.Connect:
                    _connectStart = null;
                    _connectEnd = null;
                    if (e.Button == MouseButtons.Left)
                    {
                        item = GetRadioMarker(e);
                        if (item != null && !(item.Tag is MasterRadio))
                        {
                            _connectStart = AddConnectionMarker(item, true);

                            GMapRoute route = new GMapRoute(new List<PointLatLng> { item.Position, item.Position, item.Position }, "ConnectionLink");
                            route.Tag = item.Tag;
                            route.Stroke = new Pen(System.Drawing.Color.Purple, 2.0f);
                            _selections.Routes.Add(route);
                        }
                        else
                        {
                            _ClearSelections();
                            SetSelectObjects();
                        }
                    }
                    break;
                case RadioNetworkViewerAction.Select:
                    if (e.Button == MouseButtons.Left && ModifierKeys == Keys.Shift)
                    {
                        item = GetRadioMarker(e);
                        if (item != null)
                        {
                            GMapMarker m = null;
                            if (_radioNetwork.SelectedElements.Contains(item.Tag as RadioNetworkObject))
                            {
                                _radioNetwork.SelectedElements.Remove(item.Tag as RadioNetworkObject);
                                RemoveSelectionMarker(item);
                            }
                            else
                            {
                                m = AddSelectionMarker(item, false);
                            }

                            SetSelectObjects();
                        }

                        selectionStart = FromLocalToLatLng(e.X, e.Y);
                    }
                    else
                    {
                        _selectedLocation = e.Location;
                        item = GetRadioMarker(e);

                        bool alreadySelected = MarkerAlreadySelected(item);

                        if (!alreadySelected && item != null)
                        {
                            //single marker selected
                            GMapMarker m = AddSelectionMarker(item, true);
                            _MainForm._RadioNetworkPackExplorer._SelectObject((item.Tag as RadioNetworkObject));
                        }
                        else if (item == null)
                        {
                            _ClearSelections();
                            SetSelectObjects();
                        }
                        
                        if (!_MainForm.LocationLocked)
                        {
                            if (e.Button == MouseButtons.Left)
                            {
                                //check if it is moving
                                alreadySelected = MarkerAlreadySelected(item);
                                if (alreadySelected)
                                {
                                    AddUndo();
                                    _isMovingRadio = true;
                                    _movingRadio = item.Tag as RadioNetworkObject;
                                    _mouseDownLocation = e.Location;

                                    _originalLocations = new List<Point>();
                                    foreach (GMapMarker m in _selections.Markers)
                                    {
                                        GPoint point = FromLatLngToLocal(m.Position);
                                        Point pt = new Point((int)point.X, (int)point.Y);
                                        _originalLocations.Add(pt);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case RadioNetworkViewerAction.Add:
                    if (e.Button == MouseButtons.Left)
                    {
                        this.Cursor = Cursors.Default;
                        _StartAddElement(e.Location);
                    }
                    break;
            }
        }
        
        private void RadioNetworkMapViewer_MouseUp(object sender, MouseEventArgs e)
        {
            if ((e.Button == MouseButtons.Left) && (!selectionStart.IsEmpty))
            {
                BaseRadio first = null;

                //select all the radios within the rectangle
                foreach (GMapMarker m in _radios.Markers)
                {
                    if (SelectedArea.Contains(m.Position))
                    {
                        if (!_radioNetwork.SelectedElements.Contains(m.Tag as RadioNetworkObject))
                        {
                            AddSelectionMarker(m, false);
                        }
                        first = m.Tag as BaseRadio;
                    }
                }

                SetSelectObjects();
            }

            if ((e.Button == MouseButtons.Left) && (_connectStart != null) && (_connectEnd != null) && (_connectStart.Position != _connectEnd.Position))
            {
                BaseRadio startRadio = null;
                BaseRadio endRadio = null;
                RadioNetwork rn;
                ConnectorElement start;
                AddUndo();

                //Remove any legacy link on the start connector
                if ((_connectStart.Tag is BaseRadio) && (_connectEnd.Tag is BaseRadio))
                {
                    startRadio = _connectStart.Tag as BaseRadio;
                    endRadio = _connectEnd.Tag as BaseRadio;
                    rn = endRadio.RadioNetwork;
                    start = startRadio.Connectors[0];
                    if (startRadio is RepeaterRadio)
                        start = startRadio.Connectors[1];

                    RadioNetworkObject[] linksCollection = start.Links.GetArray();
                    foreach (RadioNetworkObject rno in linksCollection)
                    {
                        BaseLinkElement b = (BaseLinkElement)rno;
                        rn.DeleteLink(b);
                    }
                    start.Links.Clear();

                    //Create the new "suggested" Link here
                    rn.AddRadioLink(endRadio, startRadio);
                    _MainForm._RadioNetworkPackExplorer._RefreshTreeView(rn);
                    _ReloadNetworkObjects();
                    _selections.Markers.Clear();
                }
                else if ((_connectStart.Tag is BaseIpRadio) && ((_connectEnd.Tag as BaseIpRadio) != null))
                {
                    BaseIpRadio startIP = _connectStart.Tag as BaseIpRadio;
                    BaseIpRadio endIp = _connectEnd.Tag as BaseIpRadio;
                    rn = endIp.RadioNetwork;
                    rn.AddRadioLink(endIp, startIP);
                    _MainForm._RadioNetworkPackExplorer._RefreshTreeView(rn);
                    _ReloadNetworkObjects();
                    _selections.Markers.Clear();
                 }
            }

            _selections.Routes.Clear();

            if (_isMovingRadio)
            {
                foreach (GMapMarker m in _selections.Markers)
                {
                    RadioNetworkObject r = m.Tag as RadioNetworkObject;
                    ShowToolTip(m, r);
                }
                if (_selections.Markers.Count == 1)
                {
                    _MainForm.RefreshPropertyGrid();
                }
                _isMovingRadio = false;
                _movingRadio = null;
                this.Cursor = Cursors.Default;
            }
            if (e.Button == MouseButtons.Right)
            {
                GMapMarker item = GetRadioMarker(e);
                bool alreadySelected = MarkerAlreadySelected(item);

                if (alreadySelected)
                {
                    if (_radioNetwork.SelectedElements.Count > 1)
                    {
                        ArrayList menuItems = new ArrayList();
                        _MainForm._RadioNetworkPackExplorer._PopulateMultiSelectedPopMenu(_radioNetwork, menuItems);
                        if (menuItems.Count > 0)
                        {
                            PopupMenu pm = new PopupMenu();
                            pm.MenuCommands.AddRange((MenuCommand[])menuItems.ToArray(typeof(MenuCommand)));

                            pm.Style = VisualStyle.IDE;
                            pm.TrackPopup(this.PointToScreen(new Point(e.X, e.Y)));

                            this.Enabled = false;
                            this.Enabled = true;
                        }
                    }
                    else if (_radioNetwork.SelectedElements.Count > 0)
                    {
                        _radioNetworkObject = _radioNetwork.SelectedElements[0];

                        List<BaseIpRadio> ipRadios = new List<BaseIpRadio>();
                        if (_radioNetworkObject is BaseIpRadio)
                        {
                            foreach (RadioNetworkObject rno in _radioNetwork.RadioNetworkObjects)
                            {
                                if (rno is BaseIpRadio && (rno as BaseIpRadio).EmbeddedIn == (_radioNetworkObject as BaseIpRadio).MacAddress)
                                {
                                    ipRadios.Add(rno as BaseIpRadio);
                                }
                            }
                        }

                        if (ipRadios.Count > 0)
                        {
                            PopupMenu pm = new PopupMenu();
                            ArrayList menuItems = new ArrayList();

                            MenuCommand mnu = pm.MenuCommands.Add(new MenuCommand(_radioNetwork.SelectedElements[0].ID));
                            mnu.PopupStart += new CommandHandler(menuCommand_PopupStart);

                            _MainForm._RadioNetworkPackExplorer._PopulateRadioPopMenu(_radioNetwork.SelectedElements[0], menuItems);
                            if (menuItems.Count > 0)
                                mnu.MenuCommands.AddRange((MenuCommand[])menuItems.ToArray(typeof(MenuCommand)));

                            foreach (BaseIpRadio ipr in ipRadios)
                            {
                                mnu = pm.MenuCommands.Add(new MenuCommand(ipr.ID));
                                mnu.PopupStart += new CommandHandler(menuCommand_PopupStart);
                                menuItems.Clear();
                                _MainForm._RadioNetworkPackExplorer._PopulateRadioPopMenu(ipr, menuItems);
                                if (menuItems.Count > 0)
                                    mnu.MenuCommands.AddRange((MenuCommand[])menuItems.ToArray(typeof(MenuCommand)));
                            }

                            pm.Style = VisualStyle.IDE;
                            pm.TrackPopup(this.PointToScreen(new Point(e.X, e.Y)));

                            this.Enabled = false;
                            this.Enabled = true;
                        }
                        else
                        {
                            ArrayList menuItems = new ArrayList();
                            _MainForm._RadioNetworkPackExplorer._PopulateRadioPopMenu(_radioNetwork.SelectedElements[0], menuItems);
                            if (menuItems.Count > 0)
                            {
                                PopupMenu pm = new PopupMenu();
                                pm.MenuCommands.AddRange((MenuCommand[])menuItems.ToArray(typeof(MenuCommand)));

                                pm.Style = VisualStyle.IDE;
                                pm.TrackPopup(this.PointToScreen(new Point(e.X, e.Y)));

                                this.Enabled = false;
                                this.Enabled = true;
                            }
                        }
                    }
                }

                if (_radioNetwork.SelectedElements.Count == 0 && item == null)
                {
                    SetSelectObjects();
                    ArrayList menuItems = new ArrayList();
                    _MainForm._RadioNetworkPackExplorer._PopulateNetworkPopMenu(_radioNetwork, menuItems);
                    if (menuItems.Count > 0)
                    {
                        PopupMenu pm = new PopupMenu();
                        pm.MenuCommands.AddRange((MenuCommand[])menuItems.ToArray(typeof(MenuCommand)));

                        pm.Style = VisualStyle.IDE;
                        pm.TrackPopup(this.PointToScreen(new Point(e.X, e.Y)));
                        this.Enabled = false;
                        this.Enabled = true;
                    }
                }
            }
            _connectStart = null;
            _connectEnd = null;
            selectionStart = PointLatLng.Empty;
            SelectedArea = RectLatLng.Empty;
            selectionEnd = PointLatLng.Empty;
        }

        void menuCommand_PopupStart(MenuCommand item)
        {
            foreach (RadioNetworkObject r in _RadioNetwork.RadioNetworkObjects)
            {
                if (r.ID == item.Text)
                {
                    _mainForm._RadioNetworkPackExplorer._SelectObject(r);
                    break;
                }
            }
        }

        private void RadioNetworkMapViewer_MouseMove(object sender, MouseEventArgs e)
        {
            if (_radioNetwork.Action == RadioNetworkViewerAction.Add)
                this.Cursor = Cursors.Cross;
            else if (_radioNetwork.Action == RadioNetworkViewerAction.Select && e.Button == MouseButtons.None && this.Cursor != Cursors.Hand)
                this.Cursor = Cursors.Default;

            //auto scroll the map in direction of mouse cursor
            if (_isMovingRadio || !selectionStart.IsEmpty)
            {
                int dragX = 0;
                int b = 20;

                if (e.X < b)
                {
                    dragX = 1;
                }
                else if (e.X > Width - b)
                {
                    dragX = 2;
                }

                if (e.Y < b)
                {
                    dragX += 4;
                }
                else if (e.Y > Height - b)
                {
                    dragX += 8;
                }

                if (dragX > 0)
                {
                    PointLatLng point = Position;
                    GPoint pnt1 = base.FromLatLngToLocal(point);
                    int v = 10;

                    switch (dragX)
                    {
                        case 1:
                            Position = FromLocalToLatLng((int)(pnt1.X - v), (int)pnt1.Y);
                            break;

                        case 2:
                            Position = FromLocalToLatLng((int)(pnt1.X + v), (int)pnt1.Y);
                            break;

                        case 4:
                            Position = FromLocalToLatLng((int)pnt1.X, (int)(pnt1.Y - v));
                            break;

                        case 5:
                            Position = FromLocalToLatLng((int)(pnt1.X - v), (int)(pnt1.Y - v));
                            break;

                        case 6:
                            Position = FromLocalToLatLng((int)(pnt1.X + v), (int)(pnt1.Y - v));
                            break;

                        case 8:
                            Position = FromLocalToLatLng((int)pnt1.X, (int)(pnt1.Y + v));
                            break;

                        case 9:
                            Position = FromLocalToLatLng((int)(pnt1.X - v), (int)(pnt1.Y + v));
                            break;

                        case 10:
                            Position = FromLocalToLatLng((int)(pnt1.X + v), (int)(pnt1.Y + v));
                            break;
                    }
                }
            }

            Point p = new Point(e.X - _mouseDownLocation.X, e.Y - _mouseDownLocation.Y);
            if (_isMovingRadio)
            {
                for (int i = 0; i < _radioNetwork.SelectedElements.Count; i++)
                {
                    RadioNetworkObject radio = _radioNetwork.SelectedElements[i];

                    Point origPt = _originalLocations[i];

                    PointLatLng latLng = FromLocalToLatLng(origPt.X + p.X, origPt.Y + p.Y);
                    radio.Latitude = latLng.Lat;
                    radio.Longitude = latLng.Lng;
                    if (radio is BaseIpRadio)
                    {
                        foreach (RadioNetworkObject rno in _radioNetwork.RadioNetworkObjects)
                        {
                            if (rno is BaseIpRadio && (rno as BaseIpRadio).EmbeddedIn == (radio as BaseIpRadio).MacAddress)
                            {
                                rno.Latitude = radio.Latitude;
                                rno.Longitude = radio.Longitude;
                            }
                        }
                    }

                    GMapMarker marker = null;
                    foreach (GMapMarker m in _radios.Markers)
                    {
                        if (m.Tag == radio)
                        {
                            marker = m;
                            break;
                        }
                    }
                    if (marker != null) marker.Position = latLng;

                    GMapMarker selectionMarker = null;
                    foreach (GMapMarker m in _selections.Markers)
                    {
                        if (m.Tag == radio)
                        {
                            selectionMarker = m;
                            break;
                        }
                    }
                    if (selectionMarker != null) selectionMarker.Position = latLng;
                }

                GMapMarker selectmarker = null;
                foreach (GMapMarker m in _selections.Markers)
                {
                    if (m.Tag == _movingRadio)
                    {
                        selectmarker = m;
                        break;
                    }
                }
                if (selectmarker != null)
                {
                    ShowToolTip(selectmarker, _movingRadio);
                }

                _ShowRadioLinks();
                _ShowRanges();
            }

            if (!selectionStart.IsEmpty)
            {
                selectionEnd = FromLocalToLatLng(e.X, e.Y);

                double minLng = Math.Min(selectionStart.Lng, selectionEnd.Lng);
                double maxLat = Math.Max(selectionStart.Lat, selectionEnd.Lat);
                double maxLng = Math.Max(selectionStart.Lng, selectionEnd.Lng);
                double minLat = Math.Min(selectionStart.Lat, selectionEnd.Lat);

                SelectedArea = new RectLatLng(maxLat, minLng, maxLng - minLng, maxLat - minLat);
            }

            if (_connectStart != null)
            {
                //update wipe line end
                GMapRoute wipingLink = _selections.Routes[0];
                List<PointLatLng> points = new List<PointLatLng>() { wipingLink.Points[0], FromLocalToLatLng(e.X, e.Y) };
                GMapRoute route = new GMapRoute(points, "ConnectionLink");
                route.Tag = wipingLink.Tag;
                route.Stroke = wipingLink.Stroke;
                
                _selections.Routes[0] = route;

                GMapMarker marker = GetRadioMarker(e);
                if (marker != null && marker is GMapMarkerDorvatia)
                {
                    if (!(marker.Tag is RemoteRadio))
                    {
                        if (_connectEnd == null)
                        {
                            _connectEnd = AddConnectionMarker(marker, false);
                        }
                        else
                        {
                            RemoveConnectionMarker(_connectEnd);
                            _connectEnd = AddConnectionMarker(marker, false);                            
                        }
                    }
                }
                else
                {
                    if (_connectEnd != null)
                    {
                        RemoveConnectionMarker(_connectEnd);
                        _connectEnd = null;
                    }
                }
            }
        }
        #endregion //Event Handlers

        #region Private Functions
        private GMapMarker GetRadioMarker(MouseEventArgs e)
        {
            //will trigger OnMarkerEnter - but only if marker.IsVisible is true, try this: http://greatmaps.codeplex.com/Thread/View.aspx?ThreadId=237525
            foreach (GMapMarker m in _radios.Markers)
            {
                if (m.IsMouseOver)
                {
                    return m;
                }
            }

            return null;
        }

        private bool MarkerAlreadySelected(GMapMarker marker)
        {
            bool already = false;

            if (marker != null)
            {
                foreach (GMapMarker m in _selections.Markers)
                {
                    if (m.Tag == marker.Tag)
                    {
                        already = true;
                        break;
                    }
                }
            }

            return already;
        }
        #endregion //Private Functions

        #region Public Functions
        public void Copy()
        {
            if (_radioNetwork.SelectedElements.Count == 1)
                _MainForm._RadioNetworkPackExplorer._DoElementsCopy(_radioNetwork.SelectedElements.GetArray());
        }

        /// Paste the item from the ClipBoard
        public void Paste()
        {
            if (ClipBoard.RadioNetworkObjects.Count > 0)
            {
                RadioNetworkObject rno = ClipBoard.RadioNetworkObjects[0] as RadioNetworkObject;
                _radioTypeSelected = rno.GetType();

                if (_selectedLocation == Point.Empty)
                {
                    GPoint pt = FromLatLngToLocal(Position);
                    _selectedLocation = new Point((int)pt.X, (int)pt.Y);
                }

                RadioNetworkObject r = _StartAddElement(_selectedLocation);
                if (r != null)
                {
                    BaseRadio fromRadio = rno as BaseRadio;
                    BaseRadio toRadio = r as BaseRadio;
                    if (fromRadio != null && toRadio != null)
                    foreach (DictionaryEntry item in fromRadio.CustomizedAttribute)
                    {
                        if ((string)item.Key != fromRadio.UnitAddressKey && (string)item.Key != fromRadio.RoamingAddressKey)
                        {
                            toRadio.CustomizedAttribute[(string)item.Key] = (string)item.Value;
                        }
                    }
                    _MainForm.RefreshPropertyGrid();
                }
            }
        }

        public void SetMapType(string mapType)
        {
            switch (mapType)
            {
                case "GoogleMap":
                    MapProvider = GoogleMapProvider.Instance;
                    break;

                case "GoogleTerrainMap":
                    MapProvider = GoogleTerrainMapProvider.Instance;
                    break;

                case "GoogleHybridMap":
                    MapProvider = GoogleHybridMapProvider.Instance;
                    break;

                case "None":
                    MapProvider = GMap.NET.MapProviders.EmptyProvider.Instance;
                    break;

                default:
                    MapProvider = OpenStreetMapProvider.Instance;
                    break;
            }

            if (MapProvider == GMap.NET.MapProviders.EmptyProvider.Instance)
            {
                MapScaleInfoEnabled = false;
            }
            else
            {
                MapScaleInfoEnabled = true;
            }
        }
        
        public void AddUndo()
        {
            undo.AddUndo(_radioNetwork);
            _MainForm._RadioNetworkPackExplorer.Modified = true;
        }

        public void Undo()
        {
            if (undo.CanUndo)
            {
                DalleTro.RadioNetworkEngine.RadioNetwork r = _radioNetwork;
                _radioNetwork = undo.Undo() as DalleTro.RadioNetworkEngine.RadioNetwork;
                
                _MainForm._GetFillerTab(r).Tag = _radioNetwork;
                _MainForm._RadioNetworkPackExplorer._ReplaceTreeViewNode(r, _radioNetwork);
                _ReloadNetworkObjects();

                _MainForm._RadioNetworkPackExplorer.Modified = true;
            }            
        }       
        #endregion //Public Functions

        #region Event Handlers
        private void RadioNetworkMapViewer_OnMapTypeChanged(GMapProvider type)
        {
            _radioNetwork.MapType = type.ToString();
            _MainForm._RadioNetworkPackExplorer.Modified = true;
        }

        private void RadioNetworkMapViewer_OnMapZoomChanged()
        {
            _radioNetwork.ZoomLevel = Zoom;
            _mainForm._RadioNetworkPackExplorer.Modified = true;
        }

        private void RadioNetworkMapViewer_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (_RadioNetwork.SelectedElements.Count == 1)
            {
                if (_RadioNetwork.SelectedElements[0] is BaseIpRadio)
                    _MainForm._RadioNetworkPackExplorer.LaunchWebUi(_RadioNetwork.SelectedElements[0] as BaseIpRadio);
            }
            else if (_RadioNetwork.SelectedElements.Count == 0)
            {
                Position = FromLocalToLatLng(e.X, e.Y);

                // Create the Background Worker
                BackgroundWorker bgw = new BackgroundWorker();

                //Setup Background worker
                bgw.DoWork += this.bgw_DoWork;
                bgw.RunWorkerCompleted += this.bgw_RunWorkerCompleted;

                // Start Background Worker
                bgw.RunWorkerAsync();
            }
        }

        void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Zoom = Zoom + 1;
        }

        void bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.Sleep(100);
        }

        private void RadioNetworkMapViewer_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                _mainForm._RadioNetworkPackExplorer._DeleteSelected(_radioNetwork);
            }
        }

        private void SetSelectObjects()
        {
            _MainForm.ShowDistance(string.Empty);

            if (_RadioNetwork.SelectedElements.Count == 1)
                _MainForm._RadioNetworkPackExplorer._SelectObject(_RadioNetwork.SelectedElements[0]);
            else
            {
                _MainForm._RadioNetworkPackExplorer._SelectObject(_RadioNetwork);

                if (_RadioNetwork.SelectedElements.Count == 2)
                {
                    PointLatLng start = new PointLatLng(_RadioNetwork.SelectedElements[0].Latitude, _RadioNetwork.SelectedElements[0].Longitude);
                    PointLatLng end = new PointLatLng(_RadioNetwork.SelectedElements[1].Latitude, _RadioNetwork.SelectedElements[1].Longitude);
                    string distance = string.Empty;
                    double dist = MapProvider.Projection.GetDistance(start, end);
                    if (_MainForm.Options.DistanceFormat == DISTANCE_FORMAT.KMS)
                    {
                        if (dist < 1)
                            distance = string.Format("{0:0} m", dist * 1000);
                        else
                            distance = string.Format("{0:0.00} km", dist);
                    }
                    else if (_MainForm.Options.DistanceFormat == DISTANCE_FORMAT.MILES)
                    {
                        distance = string.Format("{0:0.00} miles", dist * 0.621371192);
                    }
                    _MainForm.ShowDistance(distance);
                }
            }
        }

        private void RadioNetworkMapViewer_OnMapDrag()
        {
            _radioNetwork.CenterLat = Position.Lat;
            _radioNetwork.CenterLng = Position.Lng;
            _mainForm._RadioNetworkPackExplorer.Modified = true;
        }
        
        private void RadioNetworkMapViewer_OnCurrentPositionChanged(PointLatLng point)
        {
            _radioNetwork.CenterLat = Position.Lat;
            _radioNetwork.CenterLng = Position.Lng;
            _MainForm._RadioNetworkPackExplorer.Modified = true;
        }
        #endregion //Event Handlers

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTipMapViewer = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Location = new System.Drawing.Point(0, 30);
            this.MaxZoom = 15;
            this.MinZoom = 3;
            this.Name = "RadioNetworkMapViewer";
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.RadioNetworkMapViewer_MouseDoubleClick);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.RadioNetworkMapViewer_MouseUp);
            this.OnPositionChanged += new GMap.NET.PositionChanged(this.RadioNetworkMapViewer_OnCurrentPositionChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RadioNetworkMapViewer_MouseDown);
            this.OnMapZoomChanged += new GMap.NET.MapZoomChanged(this.RadioNetworkMapViewer_OnMapZoomChanged);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RadioNetworkMapViewer_MouseMove);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RadioNetworkMapViewer_KeyDown);
            this.OnMapDrag += new GMap.NET.MapDrag(this.RadioNetworkMapViewer_OnMapDrag);
            this.OnMapTypeChanged += new GMap.NET.MapTypeChanged(this.RadioNetworkMapViewer_OnMapTypeChanged);
            this.ResumeLayout(false);
        }
    }
}
