/*
 * Static helpers for a radio network model, covering file naming, colour and hex conversion,
 * lookups in the object tree, validation of IDs and addresses, upkeep of attribute collections,
 * and turning raw telemetry strings into display values. Objects form a tree through Parent and
 * Children. GetRelativeRadioNetworkPath writes paths that
 * GetRadioNetworkObjectFromRelativeRadioNetworkPath reads back, both split on
 * RadioNetworkPathSeparator. The attribute routines read the names in the network's radio
 * template. GetVitalKeys or GetPicoVitalKeys must fill a radio's key properties before validation
 * or attribute updates index by them, which is why the populate methods call them first.
 * Network-level attributes are kept on RadioNetwork.CustomizedAttribute and per-radio ones on each
 * radio, and the copy routines send each value to one side or the other by that split.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace DalleTro.RadioNetworkEngine
{
    public class Utils
    {
        #region WPA 

        /// <summary>
        /// These are static fields, not constants, so any code can change them at run time and
        /// every reader sees the new value.
        /// </summary>
        public static int NODE_SIZE = 32;
        public static int GRID_SIZE = 50;
        public static int VERSION_CONVERSION_COEFFICIENT = 100000;
        public static int VERSION_CONTROL_LOWER_LIMIT_FREQ_RESTRICT = 459000;

        #endregion WPA

        /// <summary>
        /// Separator for paths inside the network tree, such as "/A/B". It has nothing to do with
        /// file-system separators.
        /// </summary>
        public const char RadioNetworkPathSeparator = '/';

        public static bool IsSubdirectory(String uri, String baseUri)
        {
            // Upper-cases both strings and does a plain prefix test on characters, so casing is
            // ignored and path segments get no special treatment.
            return uri.ToUpper().StartsWith(baseUri.ToUpper());
        }

        public static String GetRelativeDirectory(String uri, String baseUri)
        {
            // The base must be a case-insensitive prefix of uri, or the method throws before any
            // cutting is done.
            if (!IsSubdirectory(uri, baseUri))
                throw new RadioNetworkEngineException("GetRelativeDirectory() error");

            // The cut keeps uri's own casing. For example, "C:\Data\Net\a.otd" with base "C:\Data"
            // becomes "\Net\a.otd" here and "Net\a.otd" once the separator is dropped below.
            uri = uri.Substring(baseUri.Length);
            if (uri.StartsWith(Path.DirectorySeparatorChar.ToString())
             || uri.StartsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                // Only one leading separator, primary or alternate, is removed, so the result
                // reads as relative.
                uri = uri.Substring(1);
            }
            return uri;
        }

        public static String GetParentDirectory(String path)
        {
            int n;
            // The primary separator is searched first, and the alternate one is tried only when no
            // primary one is found at all.
            n = path.LastIndexOf(Path.DirectorySeparatorChar);
            if (n < 0)
                n = path.LastIndexOf(Path.AltDirectorySeparatorChar);
            // A path with no separator comes back unchanged. "C:\a\b" becomes "C:\a".
            if (n >= 0)
                path = path.Substring(0, n);
            return path;
        }

        public static string GetRandomWorkspaceFileName(string path)
        {
            int i = 0;
            string FILE_NAME = "Workspace";
            string testFileName = null;

            do
            {
                // Tries Workspace0.otp, then Workspace1.otp, and so on in path. It returns the
                // first name with no file on disk at call time, and nothing is created.
                testFileName = Path.Combine(path, FILE_NAME + i.ToString() + ".otp");
                i++;
            }
            while (File.Exists(testFileName));

            return testFileName;
        }

        public static string GetRandomNetworkFileName(string path)
        {
            int i = 0;
            string FILE_NAME = "Network";
            string testFileName = null;

            do
            {
                // Same numbering scheme as GetRandomWorkspaceFileName, but with the "Network"
                // prefix and the ".otd" extension.
                testFileName = Path.Combine(path, FILE_NAME + i.ToString() + ".otd");
                i++;
            }
            while (File.Exists(testFileName));

            return testFileName;
        }

        public static string DecodeUptime(string uptime)
        {
            string result = "";
            // uint.Parse throws on text that isn't a non-negative integer. The division by 100
            // drops the remainder, and the loop below then splits the value by 60, 60 and 24.
            uint totalBc = uint.Parse(uptime) / 100;
            long[] bjxbcb = new long[4];
            // Each step keeps the remainder for its slot and passes the quotient on. For example,
            // "8640000" gives 86400, which becomes seconds 0, then 1440 gives minutes 0, then 24
            // gives hours 0, and 1 day is left.
            bjxbcb[3] = (totalBc >= 60) ? totalBc % 60 : totalBc;
            bjxbcb[2] = (totalBc /= 60) >= 60 ? totalBc % 60 : totalBc;
            bjxbcb[1] = (totalBc /= 60) >= 24 ? totalBc % 24 : totalBc;
            bjxbcb[0] = totalBc /= 24;
            // Formats as days.hours:minutes:seconds with two digits each, so the example gives
            // "01.00:00:00". More than 99 days just widens the first field.
            result = string.Format("{0:D2}.{1:D2}:{2:D2}:{3:D2}",
            bjxbcb[0], bjxbcb[1], bjxbcb[2], bjxbcb[3]);

            return result;
        }

        internal static Color String2Color(string text)
        {
            // Takes "R,G,B" as opaque, or "A,R,G,B" in the order Color2String writes. Any other
            // number of parts throws, and so does a non-integer part or a value outside 0 to 255
            // (thrown by Color.FromArgb).
            string[] parts = text.Split(',');
            Color color;
            if (parts.Length == 3)
            {
                color = Color.FromArgb(Convert.ToInt32(parts[0], CultureInfo.InvariantCulture),
                                       Convert.ToInt32(parts[1], CultureInfo.InvariantCulture),
                                       Convert.ToInt32(parts[2], CultureInfo.InvariantCulture));
            }
            else if (parts.Length == 4)
            {
                color = Color.FromArgb(Convert.ToInt32(parts[0], CultureInfo.InvariantCulture),
                                       Convert.ToInt32(parts[1], CultureInfo.InvariantCulture),
                                       Convert.ToInt32(parts[2], CultureInfo.InvariantCulture),
                                       Convert.ToInt32(parts[3], CultureInfo.InvariantCulture));
            }
            else
                throw new Exception("Invalid color format!");
            return color;
        }

        internal static string Color2String(Color c)
        {
            StringBuilder sb = new StringBuilder(128);
            // Writes alpha first so String2Color's four-part branch reads the text back as the
            // same colour. Opaque red becomes "255,255,0,0".
            sb.Append(Convert.ToString(c.A, CultureInfo.InvariantCulture));
            sb.Append(',');
            sb.Append(Convert.ToString(c.R, CultureInfo.InvariantCulture));
            sb.Append(',');
            sb.Append(Convert.ToString(c.G, CultureInfo.InvariantCulture));
            sb.Append(',');
            sb.Append(Convert.ToString(c.B, CultureInfo.InvariantCulture));
            return sb.ToString();
        }

        public static void DrawTransparentImage(Graphics g, Image image, Rectangle rect, float alpha, WrapMode wrapMode)
        {
            // Create a matrix with alpha information
            float[][] matrixItems = 
            { new float[]{1, 0, 0, 0, 0}, 
              new float[]{0, 1, 0, 0, 0}, 
              new float[]{0, 0, 1, 0, 0},
              new float[]{0, 0, 0, alpha, 0}, 
              new float[]{0, 0, 0, 0, 1}};
            // In the 5x5 GDI+ colour matrix, the fourth diagonal entry scales each pixel's alpha.
            // An alpha of 0.5 halves opacity and leaves RGB alone.
            ColorMatrix colorMatrix = new ColorMatrix(matrixItems);

            //Assign 'Image Attributes' to the 'Graphics'
            ImageAttributes imageAtts = new ImageAttributes();            
            // The wrap mode decides how the source is tiled or clamped at its edges while it is
            // scaled into rect.
            imageAtts.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            imageAtts.SetWrapMode(wrapMode);

            // The whole source image, in pixels, is stretched into rect, and the colour matrix is
            // applied as it draws.
            g.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAtts);
        }

        public static XmlElement[] GetOnlyChildElementsByTagName(XmlElement parent, string tag)
        {
            ArrayList al = new ArrayList();
            // Only direct children are looked at, unlike XmlElement.GetElementsByTagName, which
            // searches every descendant. Text, comment and other non-element nodes are skipped.
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement)
                {
                    XmlElement elem = node as XmlElement;
                    // LocalName is compared, so a namespace prefix on the element does not stop a
                    // match.
                    if (elem.LocalName == tag)
                    {
                        al.Add(elem);
                    }
                }
            }

            // When nothing matches, the result is an empty array, not null.
            return al.ToArray(typeof(XmlElement)) as XmlElement[];
        }

        private static RadioNetworkObject SearchInsideObjectWithID(Type type, RadioNetworkObject curParent, string id)
        {
            RadioNetworkObject result = null;

            // Depth-first, pre-order search. Each child is tested, and then its whole subtree is
            // searched before the next sibling. The first hit ends the search at every level.
            foreach (RadioNetworkObject child in curParent.Children)
            {
                Type realType = child.GetType();
                // Type matches cover the given type and any subclass of it. The ID is compared
                // exactly and is case-sensitive.
                if (realType.IsSubclassOf(type) || realType == type)
                {
                    if (child.ID == id)
                        return child;
                }

                result = SearchInsideObjectWithID(type, child, id);
                if (result != null)
                    break;
            }

            return result;
        }

        public static RadioNetworkObject GetFirstObjectWithID(Type type, RadioNetworkObject curParent, RadioNetworkObject stop, string id)
        {
            RadioNetworkObject result = null;

            // Searches what comes before a position in the tree. Only the siblings that appear
            // before stop are tested, and with a null stop, every child is.
            foreach (RadioNetworkObject child in curParent.Children)
            {
                if (child == stop)
                    break;

                Type realType = child.GetType();
                if (realType.IsSubclassOf(type) || realType == type)
                {
                    if (child.ID == id)
                        return child;
                }
            }

            // The second pass goes into the subtrees of those same earlier siblings, still halting
            // at stop. Direct siblings are therefore tested before anything deeper.
            foreach (RadioNetworkObject child in curParent.Children)
            {
                if (child == stop)
                    break;

                result = SearchInsideObjectWithID(type, child, id);
                if (result != null)
                    return result;
            }

            // Then climbs one level, passing curParent as the new stop, so only the earlier
            // siblings of each ancestor are searched. The ancestors themselves are never tested,
            // and once the root is done, null is returned.
            if (curParent.Parent != null)
                result = Utils.GetFirstObjectWithID(type, curParent.Parent, curParent, id);
            return result;
        }

        public static RadioNetworkObject GetFirstChildObjectWithID(Type type, RadioNetworkObject curParent, string id)
        {
            RadioNetworkObject result = null;

            // Direct children are all tested first, and only then are their subtrees searched in
            // child order. Unlike GetFirstObjectWithID, there is no stop and no climb upward.
            foreach (RadioNetworkObject child in curParent.Children)
            {
                Type realType = child.GetType();
                if (realType.IsSubclassOf(type) || realType == type)
                {
                    if (child.ID == id)
                        return child;
                }
            }

            foreach (RadioNetworkObject child in curParent.Children)
            {
                result = SearchInsideObjectWithID(type, child, id);
                if (result != null)
                    return result;
            }

            return result;
        }

        public static void GetChildRadioNetworkObjects(RadioNetworkObject curParent, ArrayList ar)
        {
            // Appends every descendant of curParent to ar in pre-order (each child comes before
            // its own children), but not curParent itself. ar is not cleared, so results pile up
            // across calls.
            foreach (RadioNetworkObject child in curParent.Children)
            {
                ar.Add(child);
                if (child.Children.Count > 0)
                {
                    GetChildRadioNetworkObjects(child, ar);
                }
            }
        }

        public static string GetFullRadioNetworkPath(RadioNetworkObject obj)
        {
            // The root's path is just "/", and its ID never appears in any path.
            if (obj.Parent == null)
                return RadioNetworkPathSeparator.ToString();
            else
            {
                string path = "";
                while (obj.Parent != null)
                {
                    // Builds the path from the leaf up to the root. For root R with child A and
                    // grandchild B, B's path is "/A/B".
                    path = RadioNetworkPathSeparator + obj.ID + path;
                    obj = obj.Parent;
                }
                return path;
            }
        }

        public static string GetRelativeRadioNetworkPath(RadioNetworkObject from, RadioNetworkObject to)
        {
            string result = null;
            string path1 = Utils.GetFullRadioNetworkPath(from);
            string path2 = Utils.GetFullRadioNetworkPath(to);
            if (path1.Length > 0 && path2.Length > 0)
            {
                StringBuilder sb = new StringBuilder();
                // Both paths start with "/", so element 0 of each split is always "". For the
                // root, "/" splits into two empty strings.
                string[] parts1 = path1.Split(RadioNetworkPathSeparator);
                string[] parts2 = path2.Split(RadioNetworkPathSeparator);
                int i = 0;
                // i ends up as the number of leading segments the two paths share. For "/A/B" and
                // "/A/C" the parts are ["","A","B"] and ["","A","C"], which gives i = 2.
                while (parts1.Length > i && parts2.Length > i && parts1[i] == parts2[i])
                    i++;
                // nFromUp counts the segments of from left over after the shared prefix. The
                // resolver treats a lone "." as the parent of from, and a leading "../" as its
                // grandparent.
                int nFromUp = parts1.Length - i;
                if (nFromUp > 1)
                {
                    // Writes nFromUp-1 "../" steps. From "/A/B/D" to "/A/C", nFromUp is 2, and the
                    // result is "../C". An empty segment here means from is the root, and then
                    // nothing is written.
                    if (parts1[i].Length > 0)
                    {
                        for (int j = 0; j < nFromUp - 1; j++)
                        {
                            sb.Append("..");
                            sb.Append(Utils.RadioNetworkPathSeparator);
                        }
                    }
                }
                else if (nFromUp == 1)
                {
                    // Siblings get "./". From "/A/B" to "/A/C", the result is "./C". When from is
                    // the root, the empty segment skips the prefix, so from root to "/A" the
                    // result is "A".
                    if (parts1[i].Length > 0)
                    {
                        sb.Append(".");
                        sb.Append(Utils.RadioNetworkPathSeparator);
                    }
                }
                else if (nFromUp < 0)
                    throw new Exception("GetRelativeRadioNetworkPath error nFromUp < -1");

                // Appends the rest of the target's segments joined by "/". When from and to are
                // the same object, nothing is left and the result is "".
                for (int j = i; j < parts2.Length; j++)
                {
                    sb.Append(parts2[j]);
                    if (j != parts2.Length - 1)
                        sb.Append(Utils.RadioNetworkPathSeparator);
                }
                result = sb.ToString();
            }
            return result;
        }

        public static RadioNetworkObject GetRadioNetworkObjectFromRelativeRadioNetworkPath(RadioNetworkObject from, string radionetworkPath)
        {
            if (radionetworkPath == null)
                return null;
            // Reads paths made by GetRelativeRadioNetworkPath. A null path returns null, and a
            // path whose last segment isn't a child ID also returns null.
            string[] names = radionetworkPath.Split(Utils.RadioNetworkPathSeparator);
            RadioNetworkObject radionetwork = null;
            RadioNetworkObject parent = from;
            for (int i = 0; i < names.Length; i++)
            {
                // "." moves to the current object's parent. At the root it stops, which returns
                // null.
                if (names[i] == ".")
                {
                    if (parent.Parent == null)
                        break;
                    parent = parent.Parent;
                }
                else if (names[i] == "..")
                {
                    if (parent.Parent == null)
                        break;
                    if (i == 0 && parent.Parent.Parent == null)
                        break;
                    // A leading ".." jumps two levels, to the grandparent of from, because the
                    // writer counts one "../" fewer than the extra levels. Later ".." segments go
                    // up one level each. From E in "/A/B/D/E", "../../C" goes to B, then to A,
                    // then finds C.
                    parent = (i == 0) ? parent.Parent.Parent : parent.Parent;
                }
                else
                {
                    RadioNetworkObject foundChild = null;
                    foreach (RadioNetworkObject child in parent.Children)
                    {
                        // The first child whose ID matches exactly is taken.
                        if (child.ID == names[i])
                        {
                            foundChild = child;
                            break;
                        }
                    }
                    if (foundChild == null)
                        break;
                    // Only a named segment in the last position yields a result. A path that ends
                    // in "." or ".." returns null.
                    if (i == names.Length - 1)
                    {
                        radionetwork = foundChild;
                        break;
                    }
                    parent = foundChild;
                }
            }
            return radionetwork;
        }

        public static void CheckValidID(string value)
        {
            if (value == null)
                throw new RadioNetworkEngineException("ID can not be empty");
            // The trim applies only to the local copy being checked. Leading and trailing spaces
            // are therefore accepted, and the caller's string is not changed.
            value = value.Trim();
            if (value.Length == 0)
                throw new RadioNetworkEngineException("ID can not be empty");

            // The first character must be a letter, digit or underscore. Later ones may also be a
            // space, ':', '.' or '-'. Char.IsLetterOrDigit accepts any Unicode letter or digit, so
            // "Über_1" passes and "-x" throws.
            if (!Char.IsLetterOrDigit(value[0]) && value[0] != '_')
            {
                throw new RadioNetworkEngineException("ID contains invalid leading character");
            }

            for (int i = 1; i < value.Length; i++)
            {
                if (!Char.IsLetterOrDigit(value[i])
                    && value[i] != '_'
                    && value[i] != ' '
                    && value[i] != ':'
                    && value[i] != '.'
                    && value[i] != '-'
                    )
                    throw new RadioNetworkEngineException(String.Format("ID contains invalid character {0}", value[i]));
            }
        }

        public static string ReplaceFirst(string text, string search, string replace)
        {
            // An empty search string is found at position 0, so replace is put in front of text.
            int pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }

        public static bool CheckValidUnitAddress(String value, BaseRadio radioObj)
        {
            int MinValue = 0;
            int MaxValue = 0;
            bool result = true;
            // With no unit address key (see GetVitalKeys), the check fails at once.
            if (radioObj.UnitAddressKey == null)
            {
                result = false;
                return result;
            }

            // Reads the allowed range from the template attribute whose name equals the key. If
            // several match, the last one wins. If none match, the range stays 0 to 0.
            foreach (RadioAttribute att in radioObj.RadioNetwork._RadioTemplate.RadioAttributes)
            {
                if (att.AttributeName == radioObj.UnitAddressKey)
                {
                    MinValue = (int)(att.MinValue);
                    MaxValue = (int)(att.MaxValue);
                }
            }

            // Convert.ToInt32 throws on non-numeric text, so callers must pass digits.
            if (Convert.ToInt32(value) < MinValue || Convert.ToInt32(value) > MaxValue)
            {
                result = false;
                return result;
            }

            // Code Check for Master Radio cannot be non-one,and One is for Master Only
            // Temp patch for TransUnitAddress as TransUnitAddress can be non-one
            if (!radioObj.RadioNetwork._RadioTemplate.RadioTemplateName.Contains("Trans"))
            {
                // Unless the template name contains "Trans", address 1 is reserved: a MasterRadio
                // must have it and every other radio must not.
                if (Convert.ToInt32(value) != 1 && (radioObj is MasterRadio))
                {
                    result = false;
                    return result;
                }
                if (Convert.ToInt32(value) == 1 && !(radioObj is MasterRadio))
                {
                    result = false;
                    return result;
                }
            }
            foreach (RadioNetworkObject i in radioObj.RadioNetwork.RadioNetworkObjects)
            {
                if (i is BaseRadio)
                {
                    BaseRadio radioItem = i as BaseRadio;
                    // Duplicates are found by exact string comparison with each other radio's
                    // value under that radio's own key, so "01" and "1" don't clash.
                    if (radioObj != radioItem && value == (String)radioItem.CustomizedAttribute[radioItem.UnitAddressKey])
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        public static bool CheckValidUnitAddress(String value, BasePicoRadio radioObj)
        {
            bool result = true;
            // There is no numeric range. A null key, an empty value, twelve zeros, or twelve Fs in
            // either case is rejected, and then duplicates are checked as for BaseRadio.
            if (radioObj.UnitAddressKey == null || string.IsNullOrEmpty(value) || value.CompareTo("000000000000") == 0 || 0 == value.ToUpper().CompareTo("FFFFFFFFFFFF"))
            {
                result = false;
                return result;
            }

            foreach (RadioNetworkObject i in radioObj.RadioNetwork.RadioNetworkObjects)
            {
                if (i is BasePicoRadio)
                {
                    BasePicoRadio radioItem = i as BasePicoRadio;
                    if (radioObj != radioItem && value == (String)radioItem.CustomizedAttribute[radioItem.UnitAddressKey])
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        public static bool CheckValidMacAddress(BasePicoRadio radioObj)
        {
            bool result = true;
            // Reads this radio's MAC under its MacAddressKey and rejects empty values, all zeros
            // and all Fs (in any case) before looking for duplicates.
            string macAddr = (String)radioObj.CustomizedAttribute[radioObj.MacAddressKey];
            if (string.IsNullOrEmpty(macAddr) || macAddr.CompareTo("000000000000") == 0 || 0 == macAddr.ToUpper().CompareTo("FFFFFFFFFFFF"))
            {
                result = false;
                return result;
            }

            foreach (RadioNetworkObject i in radioObj.RadioNetwork.RadioNetworkObjects)
            {
                if (i is BasePicoRadio)
                {
                    BasePicoRadio radioItem = i as BasePicoRadio;
                    // Each other pico radio's value is read under this radio's MacAddressKey, and
                    // the comparison is an exact string match.
                    if (radioObj != radioItem && macAddr == (String)radioItem.CustomizedAttribute[radioObj.MacAddressKey])
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        public static string TrimToIntConvertable(String input)
        {
            int num = 0;
            // Drops characters from the end until the rest parses as an int. "123abc" gives "123"
            // and "99999999999" gives "999999999". TryParse sets num to 0 when it fails, so "abc"
            // or "" gives "0".
            while (input.Length > 0 && !int.TryParse(input, out num))
            {
                input = input.Remove(input.Length - 1);
            }
            return num.ToString();
        }

        public static int GetMaxUnitAddress(RadioNetwork rn)
        {
            // Starts at 0, so the result is never negative, and an empty network returns 0.
            int maxUnitAddr = 0;
            int temp = 0;
            foreach (RadioNetworkObject i in rn.RadioNetworkObjects)
            {
                if (i is BaseRadio)
                {
                    BaseRadio RadioObj = i as BaseRadio;
                    // If any BaseRadio has no unit address key yet, 0 is returned straight away
                    // without finishing the scan.
                    if (RadioObj.UnitAddressKey == null)
                    {
                        return 0;
                    }
                    // Convert.ToInt32 throws on text that isn't an integer.
                    temp = Convert.ToInt32(RadioObj.CustomizedAttribute[RadioObj.UnitAddressKey]);
                    if (temp > maxUnitAddr)
                    {
                        maxUnitAddr = temp;
                    }
                }
            }

            return maxUnitAddr;
        }

        public static void UnitAddressChanged(BaseRadio o, String newUnitAddress)
        {
            // Every direct child gets the new unit address as its roaming address. The foreach
            // casts each child to BaseRadio.
            foreach (BaseRadio child in o.Children)
            {
                child.CustomizedAttribute[child.RoamingAddressKey] = newUnitAddress;
            }
            // In point-to-point networks, a RemoteRadio's new address also becomes the destination
            // address of every MasterRadio in the network.
            if (o.RadioNetwork.IsPoint2Point)
            {
                if (o is RemoteRadio)
                {
                    foreach (RadioNetworkObject i in o.RadioNetwork.RadioNetworkObjects)
                    {
                        if (i is MasterRadio)
                        {
                            MasterRadio masterRadio = i as MasterRadio;
                            masterRadio.CustomizedAttribute[masterRadio.DestinationAddressKey] = newUnitAddress;
                        }
                    }
                }
            }
        }

        public static void PopulateSubTemplateAttribute(BaseIpRadio o)
        {
            String AttrValue = String.Empty;

            // Rebuilds the list from scratch, one entry per sub-template attribute in template
            // order. A_INT attributes get "0" and all others get "".
            o.CustomizedAttributes.Clear();     // Sub Template is fixed so just re-populate is ok

            foreach (RadioAttribute att in o.SubTemplate.RadioAttributes)
            {
                if (att.AttributeType == RadioAttribute.AttributeTypeEnum.A_INT)
                    AttrValue = "0";
                else AttrValue = String.Empty;
                o.CustomizedAttributes.Add(new CustomizedAttribute(att.AttributeName, AttrValue));
            }
        }

        public static void PopulateDynTemplateAttribute(DynamicRadio o)
        {
            String AttrValue = String.Empty;

            // Only the name list is rebuilt. Attribute values live on the parent, and existing
            // ones are kept.
            o.AttributeNames.Clear();

            foreach (RadioAttribute ra in o.SubTemplate.RadioAttributes)
            {
                if (ra.AttributeType == RadioAttribute.AttributeTypeEnum.A_INT)
                    AttrValue = "0";
                else AttrValue = String.Empty;

                // A parent attribute is added, with "0" for A_INT and "" otherwise, only when no
                // attribute of that name exists yet. Values that are already set are never
                // overwritten.
                if (o.Parent.CustomizedAttributes.Find(x => x.AttributeName == ra.AttributeName) == null)
                    o.Parent.CustomizedAttributes.Add(new CustomizedAttribute(ra.AttributeName, AttrValue));

                // Prevents the same name from being listed twice when the sub-template repeats it.
                if (!o.AttributeNames.Contains(ra.AttributeName))
                    o.AttributeNames.Add(ra.AttributeName);
            }
        }

        public static void PopulateCustomizedAttribute(BaseRadio o)
        {
            RadioNetwork rn = o.RadioNetwork;
            String AttrValue = "";

            // A radio with no network is left untouched, and its old attributes are not cleared.
            if (rn != null)
            {
                o.CustomizedAttribute.Clear();
                // Key names must be found before the loop, because the loop compares template
                // names with OperatingModeKey and DestinationAddressKey.
                GetVitalKeys(o);
                foreach (RadioAttribute ra in rn._RadioTemplate.RadioAttributes)
                {
                    // Network-level attributes belong on RadioNetwork.CustomizedAttribute (see the
                    // overload below). Attributes disabled for the radio's role are skipped as
                    // well.
                    if (ra.IsNetworkLevel)
                        continue;
                    if (o is MasterRadio && ra.MasterDisabled)
                        continue;
                    if (o is RepeaterRadio && ra.RepeaterDisabled)
                        continue;
                    if (o is RemoteRadio && ra.RemoteDisabled)
                        continue;
                    if (ra.AttributeType == RadioAttribute.AttributeTypeEnum.A_INT)
                        AttrValue = "0";
                    else AttrValue = String.Empty;

                    // Each value starts from the template default.
                    AttrValue = ra.DefaultValue;

                    // The operating mode attribute is set to "Master", "Repeater" or "Remote" to
                    // match the radio's class, whatever the template default is.
                    if (ra.AttributeName == o.OperatingModeKey)
                    {
                        if (o is MasterRadio)
                            AttrValue = "Master";
                        else if (o is RepeaterRadio)
                            AttrValue = "Repeater";
                        else if (o is RemoteRadio)
                            AttrValue = "Remote";

                    }
                    else if (ra.AttributeName == o.DestinationAddressKey)
                    {
                        // A master's destination is "2" in point-to-point networks and "65535"
                        // otherwise. Other roles keep the template default.
                        if (o.RadioNetwork.IsPoint2Point && o is MasterRadio)
                        {
                            AttrValue = "2";
                        }
                        if (!o.RadioNetwork.IsPoint2Point && o is MasterRadio)
                        {
                            AttrValue = "65535";
                        }
                    }
                    o.CustomizedAttribute.Add(ra.AttributeName, AttrValue);
                }
            }

        }

        public static void PopulateCustomizedAttribute(RadioNetwork rn)
        {
            if (rn != null)
            {
                // Clears first, so a null template leaves the network with no attributes. Only
                // network-level attributes are then added, with their template defaults.
                rn.CustomizedAttribute.Clear();
                if (null == rn._RadioTemplate)
                    return;
                foreach (RadioAttribute ra in rn._RadioTemplate.RadioAttributes)
                {
                    if (ra.IsNetworkLevel)
                    {
                        rn.CustomizedAttribute.Add(ra.AttributeName, ra.DefaultValue);
                    }
                }
            }
        }

        public static bool GetVitalKeys(BaseRadio o)
        {
            int count = 0;
            bool result = false;

            if (o.RadioNetwork != null)
            {
                foreach (RadioAttribute ra in o.RadioNetwork._RadioTemplate.RadioAttributes)
                {
                    // Matching is by substring, and a key found by no name keeps its earlier
                    // value. count adds one for every match, not for every distinct key, so true
                    // only means four matches in total.
                    if (ra.AttributeName.Contains("UnitAddress"))
                    {
                        o.UnitAddressKey = ra.AttributeName;
                        count++;
                    }

                    if (ra.AttributeName.Contains("RoamingAddress"))
                    {
                        o.RoamingAddressKey = ra.AttributeName;
                        count++;
                    }

                    if (ra.AttributeName.Contains("OperatingMode"))
                    {
                        o.OperatingModeKey = ra.AttributeName;
                        count++;
                    }

                    if (ra.AttributeName.Contains("DestAddress"))
                    {
                        o.DestinationAddressKey = ra.AttributeName;
                        count++;
                    }
                }
                if (count == 4)
                    result = true;
            }
            return result;
        }

        public static byte[] StringToByteArray(String hex)
        {
            // Turns each pair of hex digits into a byte, so "0A1B" gives {0x0A, 0x1B}. Either case
            // is accepted. An odd length makes the last Substring throw.
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }

        public static string DecodeStruct(string hexStructure, RadioAttribute ra)
        {
            string value = null;

            // Returns null when the string is empty or the field at ParameterOffset and
            // ParameterSize (counted in bytes, two hex characters each) would run past its end.
            if (0 == hexStructure.Length)
                return value;

            if ((ra.ParameterOffset * 2) > hexStructure.Length)
                return value;

            if (((ra.ParameterOffset * 2) + (ra.ParameterSize * 2)) > hexStructure.Length)
                return value;

            // For example, with "0A0B0C0D", offset 1 and size 2, the segment is "0B0C" and the
            // bytes are {0x0B, 0x0C}.
            string segment = hexStructure.Substring((ra.ParameterOffset * 2), (ra.ParameterSize * 2));

            Byte[] bytes = StringToByteArray(segment);

            // Sizes 1, 2 and 4 are decoded as unsigned numbers, and any other size gives null.
            // BitConverter follows machine byte order, so on little-endian hardware the example
            // gives 0x0C0B = 3083.
            switch (ra.ParameterSize)
            {
                case 1:
                    value = bytes[0].ToString();
                    break;

                case 2:
                    value = BitConverter.ToUInt16(bytes, 0).ToString();
                    break;

                case 4:
                    value = BitConverter.ToUInt32(bytes, 0).ToString();
                    break;
            }
            return value;
        }

        public static void PopulateCustomizedAttribute(BasePicoRadio o)
        {
            RadioNetwork rn = o.RadioNetwork;
            String AttrValue = "";

            if (rn != null)
            {
                // Same flow as the BaseRadio overload, except that no role filter is applied and
                // no values are overridden. Every non-network attribute gets its template default.
                o.CustomizedAttribute.Clear();
                GetPicoVitalKeys(o);
                foreach (RadioAttribute ra in rn._RadioTemplate.RadioAttributes)
                {
                    if (ra.IsNetworkLevel)
                        continue;
                    if (ra.AttributeType == RadioAttribute.AttributeTypeEnum.A_INT)
                        AttrValue = "0";
                    else AttrValue = String.Empty;

                    AttrValue = ra.DefaultValue;

                    o.CustomizedAttribute.Add(ra.AttributeName, AttrValue);
                }
            }

        }

        public static bool GetPicoVitalKeys(BasePicoRadio o)
        {
            int count = 0;
            bool result = false;

            if (o.RadioNetwork != null)
            {
                foreach (RadioAttribute ra in o.RadioNetwork._RadioTemplate.RadioAttributes)
                {
                    // A pico radio's unit address key is the attribute whose name contains
                    // "MacAddress". The result is true only when exactly two substring matches
                    // were counted.
                    if (ra.AttributeName.Contains("MacAddress"))
                    {
                        o.UnitAddressKey = ra.AttributeName;
                        count++;
                    }

                    if (ra.AttributeName.Contains("OperatingMode"))
                    {
                        o.OperatingModeKey = ra.AttributeName;
                        count++;
                    }

                }
                if (count == 2)
                    result = true;
            }
            return result;
        }

        public static void ChangeOperatingModeValue(BaseRadio toRadio, string operatingMode)
        {
            // Writes under whatever OperatingModeKey holds, so the key must be set first (see
            // GetVitalKeys).
            toRadio.CustomizedAttribute[toRadio.OperatingModeKey] = operatingMode;
        }

        public static void CopyRadioProperty(BaseRadio s, BaseRadio t)
        {
            // The network must be assigned first, because the loop below looks in the target
            // network's collection.
            t.RadioNetwork = s.RadioNetwork;
            t.UnitAddressKey = s.UnitAddressKey;
            t.RoamingAddressKey = s.RoamingAddressKey;
            t.OperatingModeKey = s.OperatingModeKey;
            t.DestinationAddressKey = s.DestinationAddressKey;
            t.CustomizedAttribute.Clear();
            // A key that already exists as a network-level attribute has its value written to the
            // shared network collection. Every other key is copied to the target radio, so the
            // target ends up with no network-level entries of its own.
            for (int i = 0; i < s.CustomizedAttribute.Count; i++)
            {
                if (t.RadioNetwork.CustomizedAttribute.ContainsKey(s.CustomizedAttribute.GetKey(i)))
                    t.RadioNetwork.CustomizedAttribute[s.CustomizedAttribute.GetKey(i)] = s.CustomizedAttribute.GetByIndex(i);
                else
                    t.CustomizedAttribute.Add(s.CustomizedAttribute.GetKey(i), s.CustomizedAttribute.GetByIndex(i));
            }
        }

        public static void CopyRadioPropertyByOperatingModeKey(BaseRadio s, BaseRadio t, string operatingModeKey)
        {
            // A null or empty key leaves the target completely unchanged. Otherwise this works
            // like CopyRadioProperty, but takes the operating mode key from the argument instead
            // of the source.
            if (!string.IsNullOrEmpty(operatingModeKey))
            {
                t.RadioNetwork = s.RadioNetwork;
                t.UnitAddressKey = s.UnitAddressKey;
                t.RoamingAddressKey = s.RoamingAddressKey;
                t.OperatingModeKey = operatingModeKey;
                t.DestinationAddressKey = s.DestinationAddressKey;
                t.CustomizedAttribute.Clear();
                for (int i = 0; i < s.CustomizedAttribute.Count; i++)
                {
                    if (t.RadioNetwork.CustomizedAttribute.ContainsKey(s.CustomizedAttribute.GetKey(i)))
                        t.RadioNetwork.CustomizedAttribute[s.CustomizedAttribute.GetKey(i)] = s.CustomizedAttribute.GetByIndex(i);
                    else
                        t.CustomizedAttribute.Add(s.CustomizedAttribute.GetKey(i), s.CustomizedAttribute.GetByIndex(i));
                }
            }
            else
                return;
        }

        public static void CopyRadioProperty(BaseIpRadio s, BaseIpRadio t)
        {
            t.RadioNetwork = s.RadioNetwork;

            t.CustomizedAttributes.Clear();
            // Follows the same routing as the other copy methods. Network-level names are written
            // to the network, and the rest are added to the target's list.
            foreach (CustomizedAttribute ca in s.CustomizedAttributes)
            {
                if (t.RadioNetwork.CustomizedAttribute.ContainsKey(ca.AttributeName))
                    t.RadioNetwork.CustomizedAttribute[ca.AttributeName] = ca.Value;
                else
                    t.CustomizedAttributes.Add(ca);
            }
        }

        public static void CopyRadioProperty(BaseRadio s, BasePicoRadio t)
        {
            // Only the network and attribute values are copied. The target's key properties are
            // left as they were.
            t.RadioNetwork = s.RadioNetwork;
            t.CustomizedAttribute.Clear();
            for (int i = 0; i < s.CustomizedAttribute.Count; i++)
            {
                if (t.RadioNetwork.CustomizedAttribute.ContainsKey(s.CustomizedAttribute.GetKey(i)))
                    t.RadioNetwork.CustomizedAttribute[s.CustomizedAttribute.GetKey(i)] = s.CustomizedAttribute.GetByIndex(i);
                else
                    t.CustomizedAttribute.Add(s.CustomizedAttribute.GetKey(i), s.CustomizedAttribute.GetByIndex(i));
            }
        }

        public static void CopyNetworkProperty(RadioNetwork s, RadioNetwork t)
        {
            // Replaces the target network's attributes with the source's entries, in the source's
            // order.
            t.CustomizedAttribute.Clear();
            for (int i = 0; i < s.CustomizedAttribute.Count; i++)
            {
                t.CustomizedAttribute.Add(s.CustomizedAttribute.GetKey(i), s.CustomizedAttribute.GetByIndex(i));
            }
        }

        public static void MergeProperty(BaseRadio t, BaseRadio sR, RadioNetwork sN)
        {
            t.RadioNetwork = sR.RadioNetwork;
            t.UnitAddressKey = sR.UnitAddressKey;
            t.RoamingAddressKey = sR.RoamingAddressKey;
            t.OperatingModeKey = sR.OperatingModeKey;
            t.DestinationAddressKey = sR.DestinationAddressKey;

            // The radio's own attributes go in first. Network attributes are then added only under
            // names the radio doesn't already have, so radio values win on a clash.
            t.CustomizedAttribute.Clear();
            int i = 0;
            for (; i < sR.CustomizedAttribute.Count; i++)
            {
                t.CustomizedAttribute.Add(sR.CustomizedAttribute.GetKey(i), sR.CustomizedAttribute.GetByIndex(i));
            }

            i = 0;
            for (; i < sN.CustomizedAttribute.Count; i++)
            {
                if (!t.CustomizedAttribute.Contains(sN.CustomizedAttribute.GetKey(i)))
                    t.CustomizedAttribute.Add(sN.CustomizedAttribute.GetKey(i), sN.CustomizedAttribute.GetByIndex(i));
            }
        }

        public static void MergeProperty(BaseRadio t, BasePicoRadio sR, RadioNetwork sN)
        {
            t.RadioNetwork = sR.RadioNetwork;
            // Only the unit address key is taken from the pico radio. The target's other keys keep
            // their current values.
            t.UnitAddressKey = sR.UnitAddressKey;

            t.CustomizedAttribute.Clear();
            int i = 0;
            for (; i < sR.CustomizedAttribute.Count; i++)
            {
                t.CustomizedAttribute.Add(sR.CustomizedAttribute.GetKey(i), sR.CustomizedAttribute.GetByIndex(i));
            }

            i = 0;
            for (; i < sN.CustomizedAttribute.Count; i++)
            {
                if (!t.CustomizedAttribute.Contains(sN.CustomizedAttribute.GetKey(i)))
                    t.CustomizedAttribute.Add(sN.CustomizedAttribute.GetKey(i), sN.CustomizedAttribute.GetByIndex(i));
            }
        }

        public static int GetRSSI(SortedList CustomizedAttribute)
        {
            int rssi = 0;

            // Takes the first key containing "_RSSI" in the list's key order and negates its
            // value, so "85" gives -85. The result is 0 if no key matches, and non-numeric text
            // throws.
            for (int i = 0; i < CustomizedAttribute.Count; i++)
            {
                if ((CustomizedAttribute.GetKey(i) as String).Contains("_RSSI"))
                {
                    rssi -= Convert.ToInt32((String)CustomizedAttribute.GetByIndex(i));
                    break;
                }
            }
            return rssi;
        }

        public static int GetTemperature(SortedList CustomizedAttribute)
        {
            int temp = 0;

            for (int i = 0; i < CustomizedAttribute.Count; i++)
            {
                // The first key containing "Temperature" has 55 subtracted from its value, so "80"
                // gives 25. The result is 0 when no key matches.
                if ((CustomizedAttribute.GetKey(i) as String).Contains("Temperature"))
                {
                    temp = Convert.ToInt32((String)CustomizedAttribute.GetByIndex(i));
                    temp -= 55;
                    break;
                }
            }
            return temp;
        }

        public static String GetVoltage(SortedList CustomizedAttribute)
        {
            float voltage = 0;

            for (int i = 0; i < CustomizedAttribute.Count; i++)
            {
                if ((CustomizedAttribute.GetKey(i) as String).Contains("Voltage"))
                {
                    // Convert.ToSingle uses the current culture. The value is scaled by a fixed
                    // factor and formatted to two decimals, so "100" gives "14.18", and "0.00" is
                    // returned when no key matches.
                    voltage = Convert.ToSingle((String)CustomizedAttribute.GetByIndex(i));
                    voltage *= 0.14179687f;
                    break;
                }
            }
            return voltage.ToString("0.00");
        }

        public static String GetVoltageNano(SortedList CustomizedAttribute)
        {
            float voltage = 0;

            for (int i = 0; i < CustomizedAttribute.Count; i++)
            {
                if ((CustomizedAttribute.GetKey(i) as String).Contains("Voltage"))
                {
                    // Same as GetVoltage but with a different factor, so "100" gives "11.79".
                    voltage = Convert.ToSingle((String)CustomizedAttribute.GetByIndex(i));
                    voltage *= 0.11788672f;
                    break;
                }
            }
            return voltage.ToString("0.00");
        }

        public static String GetVSWR(SortedList CustomizedAttribute)
        {
            float vswr = 0;

            for (int i = 0; i < CustomizedAttribute.Count; i++)
            {
                if ((CustomizedAttribute.GetKey(i) as String).Contains("VSWR"))
                {
                    // Divides by 1000, so "1500" gives "1.50".
                    vswr = Convert.ToSingle((String)CustomizedAttribute.GetByIndex(i));
                    vswr /= 1000;
                    break;
                }
            }
            return vswr.ToString("0.00");
        }

        public static int GetChildsRSSI(SortedList CustomizedAttribute)
        {
            int rssi = 0;

            for (int i = 0; i < CustomizedAttribute.Count; i++)
            {
                // Same as GetRSSI but looks for keys containing "ChildRSSI".
                if ((CustomizedAttribute.GetKey(i) as String).Contains("ChildRSSI"))
                {
                    rssi -= Convert.ToInt32((String)CustomizedAttribute.GetByIndex(i));
                    break;
                }
            }
            return rssi;
        }

        public static int GetRSSI(String radioValue)
        {
            int rssi = 0;
            // TryParse sets rssi to 0 when it fails, so unparsable text gives 0 and "85" gives
            // -85.
            if (int.TryParse(radioValue, out rssi))
                rssi = -rssi;
            return rssi;
        }

        public static int GetTemperature(String radioValue)
        {
            int temp = 0;

            // As in the SortedList overload, 55 is subtracted only after a successful parse, so
            // unparsable text gives 0, not -55.
            if (int.TryParse(radioValue, out temp))
                temp -= 55;

            return temp;
        }

        public static float GetVoltage(String radioValue)
        {
            float voltage = 0;

            // The scaled value is returned unformatted. Unparsable text gives 0.
            if (float.TryParse(radioValue, out voltage))
                voltage *= 0.14179687f;

            return voltage;
        }

        public static float GetVoltageNano(String radioValue)
        {
            float voltage = 0;

            // Same factor as the SortedList GetVoltageNano. Unparsable text gives 0.
            if (float.TryParse(radioValue, out voltage))
                voltage *= 0.11788672f;

            return voltage;
        }

        public static float GetVSWR(String radioValue)
        {
            float vswr = 0;

            // Unparsable text gives 0, and "1500" gives 1.5.
            if (float.TryParse(radioValue, out vswr))
                vswr /= 1000;

            return vswr;
        }

        public static int GetSignalStrengthPercetage(int rssi, string linkrate)
        {
            // high is the weakest RSSI (0%) and low is the strongest (100%). The link rate picks
            // high, and text matching none of the rates keeps the 19.2 values.
            int high = -116;
            int low = -70;
            int percentage = 0;

            // The checks go in order and use Contains, so the first rate found in the text
            // decides.
            if (linkrate.Contains("19.2"))
            {
                high = -116;
                low = -70;
            }
            else if (linkrate.Contains("115"))
            {
                high = -106;
                low = -70;
            }
            else if (linkrate.Contains("172"))
            {
                high = -104;
                low = -70;
            }
            else if (linkrate.Contains("230"))
            {
                high = -102;
                low = -70;
            }

            // Linear scale using integer division. For 19.2, rssi -93 gives (23*100)/46 = 50.
            // Values above low aren't capped: -60 gives 121.
            percentage = (rssi - high) * 100 / (low - high);

            // Signals weaker than high are clamped to 0. For 19.2, -117 gives -2 before the clamp.
            if (percentage < 0)
                percentage = 0;

            return percentage;
        }

        public static bool ByteArraysEqual(byte[] b1, byte[] b2)
        {
            //Check for null and equal object references --
            //if they are the same
            //then no need to check each byte
            if (b1 == b2) return true;

            //If one is null, but not both, 
            //return false.
            if (((b1 == null) || (b2 == null))) return false;

            //Now we know neither are null.
            //Next, compare lengths.
            //If lengths not equal, return false.
            if (b1.Length != b2.Length) return false;

            //Loop through each byte.
            //If any differ, return false
            for (int i = 0; i < b1.Length; i++)
            {
                if (b1[i] != b2[i]) return false;
            }

            //If we've gotten here
            //then the arrays must be equal.
            return true;
        }

        public static string ByteArrayToString(byte[] bytes)
        {
            string result = "";
            // Each byte becomes two upper-case hex digits, so {0x0A, 0xFF} gives "0AFF". This is
            // the inverse of StringToByteArray, and an empty array gives "".
            foreach (byte b in bytes)
                result += b.ToString("X2");

            return result;
        }

        public static long ByteArrayToLong(byte[] bytes)
        {
            long result = 0;

            // Reads the bytes as big-endian, so {0x01, 0x02} gives 258. With more than 8 bytes the
            // earliest ones are shifted out, and 8 bytes with the top bit set give a negative
            // number.
            foreach (byte b in bytes)
                result = (result << 8) + b;

            return result;
        }

        public static bool IsChildRecursively(BaseRadio sample, BaseRadio parent)
        {
            bool result = false;

            // Searches all descendants of parent depth-first and stops at the first match. parent
            // itself is never compared with sample.
            foreach (BaseRadio child in parent.Children)
            {

                if (child == sample)
                {
                    result = true;
                    break;
                }
                if (child.Children.Count > 0 && IsChildRecursively(sample, child))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        // remove radio and all decree radio within it, from network level
        public static void RemoveRadioRecursively(BaseRadio radio)
        {
            if (radio != null)
            {
                if (radio.Children.Count > 0)
                {
                    // Children are removed from the last index backwards, because each recursive
                    // call removes that child from this list, which shifts the later ones.
                    for (int i = radio.Children.Count - 1; i >= 0; i--)
                    {
                        // An exception while removing one child is swallowed, so the other
                        // children are still processed.
                        try
                        {
                            BaseRadio child = radio.Children[i] as BaseRadio;
                            RemoveRadioRecursively(child);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // The radio itself is removed only when its children list is empty, so a child
                // that fails to be removed keeps its ancestors in place.
                if (radio.Children.Count == 0)
                {
                    if (radio.Parent != null)
                    {
                        // Detaching from the parent is what lets the caller's backward loop see
                        // the child as gone.
                        radio.Parent.Children.Remove(radio);
                    }
                    ArrayList removeObjects = new ArrayList();
                    removeObjects.Clear();

                    // The radio and every link with either connector on it are first collected,
                    // and only then removed in a second loop, so the network collection isn't
                    // changed while it is being enumerated.
                    foreach (RadioNetworkObject i in radio.RadioNetwork.RadioNetworkObjects)
                    {
                        if (i is BaseRadio)
                        {
                            if (radio == (i as BaseRadio))
                            {
                                removeObjects.Add(i);
                            }
                        }
                        else if (i is RadioLink)
                        {
                            RadioLink rl = i as RadioLink;
                            if ((rl.Connector1.ParentObject as BaseRadio) == radio || (rl.Connector2.ParentObject as BaseRadio) == radio)
                            {
                                removeObjects.Add(i);
                            }
                        }
                    }

                    foreach (RadioNetworkObject o in removeObjects)
                    {
                        // Matching entries are also dropped from the selection, so nothing
                        // selected is left behind after removal.
                        if (radio.RadioNetwork.SelectedElements.Contains(o))
                            radio.RadioNetwork.SelectedElements.Remove(o);

                        if (radio.RadioNetwork.RadioNetworkObjects.Contains(o))
                            radio.RadioNetwork.RadioNetworkObjects.Remove(o);
                    }
                }
            }
        }

        public static void RssiToLinkDetails(int rssi, ref int green, ref int red, ref int width)
        {
            // RSSI of -140 or below is shown in red and anything stronger in green. Width is 2
            // either way.
            if (rssi <= -140)
            {
                red = 255;
                green = 0;
                width = 2;
            }
            else
            {
                red = 0;
                green = 255;
                width = 2;
            }
        }

        public static double ToRadian(double degree)
        {
            // Multiplies by π/180, so 180 gives π. ToDegree below is its inverse.
            return degree / 180 * Math.PI;
        }

        public static double ToDegree(double radian)
        {
            return radian / Math.PI * 180;
        }

        public static bool IsValidIP(string addr)
        {
            //Create our regular expression object with the pattern we want to match
            string pattern = @"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$";
            Regex RE = new Regex(pattern);

            bool result = false;

            //an empty string is not valid
            if (addr == "")
            {
                result = false;
            }
            else
            {
                //use the ismatch method from the Regex class to see if there are any matches to our definition                      
                result = RE.IsMatch(addr, 0);
            }
            return result;
        }

        public static bool IsNumeric(string s)
        {
            try
            {
                // int.Parse with the current culture accepts surrounding whitespace and a leading
                // sign. "-5" passes, while "1.5", overflowing values and null all end in the
                // catch.
                int temp = int.Parse(s);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static bool IsValidUnitAddress(String unitAddr)
        {
            bool result = false;

            //if the string is blank(invalid) then do not test it
            if (unitAddr.Length < 1)
            {
                result = false;
            }

            // if it is not a number
            else if (!IsNumeric(unitAddr))
            {
                result = false;
            }
            else if (Int32.Parse(unitAddr) < 2 || Int32.Parse(unitAddr) > 65534)
            {
                result = false;
            }
            else
            {
                result = true;
            }

            return result;
        }

        public static bool IsValidRoamingAddress(String roamingAddr)
        {
            bool result = false;

            //if the string is blank(invalid) then do not test it
            if (roamingAddr.Length < 1)
            {
                result = false;
            }

            //if it is not a number
            else if (!IsNumeric(roamingAddr))
            {
                result = false;
            }
            else if (Int32.Parse(roamingAddr) > 65534)
            {
                result = false;
            }
            else
            {
                result = true;
            }

            return result;
        }


        public static bool IsValidDestinationAddress(String destinationAddr)
        {
            bool result = false;

            if (destinationAddr.Length < 1)
            {
                result = false;
            }
            else if (!IsNumeric(destinationAddr))
            {
                result = false;
            }
            else if (Int32.Parse(destinationAddr) > 65534)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }

        public static bool IsValidMAC(string addr)
        {
            //Create our regular expression object with the pattern we want to match
            string p1 = @"([0-9a-fA-F][0-9a-fA-F]:){5}([0-9a-fA-F][0-9a-fA-F])";
            // p1 accepts colon-separated pairs, p2 dash-separated pairs, and p3 twelve hex digits
            // with no separator.
            string p2 = @"([0-9a-fA-F][0-9a-fA-F]-){5}([0-9a-fA-F][0-9a-fA-F])";
            string p3 = @"([0-9a-fA-F][0-9a-fA-F]){6}";

            Regex RE1 = new Regex(p1);
            Regex RE2 = new Regex(p2);
            Regex RE3 = new Regex(p3);

            bool result = false;

            //an empty string is not valid
            if (addr == "")
            {
                result = false;
            }
            else
            {
                //use the ismatch method from the Regex class to see if there are any matches to our definition
                result = RE1.IsMatch(addr, 0) || RE2.IsMatch(addr, 0) || RE3.IsMatch(addr, 0);
            }
            return result;
        }

        public static string FormatMac(string mac)
        {
            // A bare 12-character string is split into colon pairs, so "001122AABBCC" gives
            // "00:11:22:AA:BB:CC". Any other length comes back unchanged.
            if (mac.Length == 12)
                return string.Format("{0}:{1}:{2}:{3}:{4}:{5}",
                    mac.Substring(0, 2), mac.Substring(2, 2), mac.Substring(4, 2), mac.Substring(6, 2),
                    mac.Substring(8, 2), mac.Substring(10, 2));
            else
                return mac;
        }

        public static byte[] ParseMac(String mac)
        {
            // Strips colons and dashes, then reads hex pairs as StringToByteArray does, so any
            // format IsValidMAC accepts gives 6 bytes.
            mac = mac.Replace(":", "").Replace("-", "");
            return Enumerable.Range(0, mac.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(mac.Substring(x, 2), 16))
                             .ToArray();
        }

        public static string EncryptDecrypt(string textToEncrypt)
        {
            int key = 129;
            StringBuilder inSb = new StringBuilder(textToEncrypt);
            StringBuilder outSb = new StringBuilder(textToEncrypt.Length);
            char c;
            for (int i = 0; i < textToEncrypt.Length; i++)
            {
                c = inSb[i];
                // Each UTF-16 character is XORed with 129, so applying the method twice gives back
                // the original string. For example, 'A' (65) becomes 192 and returns to 65.
                c = (char)(c ^ key);
                outSb.Append(c);
            }
            return outSb.ToString();
        }
    }
}
