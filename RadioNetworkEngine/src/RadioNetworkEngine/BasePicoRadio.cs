/*
 * Represents a radio node whose addresses and operating mode are read from a sorted list of
 * attribute strings keyed by name. The key properties choose which entry to read, and the unit
 * address key depends on the network type. The address properties turn the stored strings into
 * byte arrays through Utils.ParseMac. Position, ID and IP address pass straight through to the
 * base node and are hidden from the property grid.
 */
using System;

using System.Collections.Generic;



using System.Collections;





namespace DalleTro.RadioNetworkEngine

{
[Serializable]

public class BasePicoRadio : NodeElement
{
    /// <summary> The key of unit address attribute</summary>

    protected string unit_address_key = null;

    /// <summary> The key of mac address attribute </summary>

    protected string mac_address_key = null;

    /// <summary> The key of operating mode attribute </summary>

    protected string operating_mode_key = null;

    /// <summary> The key-value pairs of attributes read from firmware </summary>

    SortedList customized_attribute = new SortedList();



    /// <summary>
    /// Starts true and is only read and written through Accessible; nothing else in this class uses
    /// it.
    /// </summary>
    protected bool accessible = true;



    public BasePicoRadio()
        : base()
    {



    }



    public byte[] MacAddress
    {
        get
        {
            // A missing entry comes back from the SortedList as null and becomes an empty string
            // through Convert.ToString.
            return Utils.ParseMac(Convert.ToString(customized_attribute[MacAddressKey]));
        }
    }



    public byte[] UnitAddress
    {
        get
        {
            string str_ua = Convert.ToString(customized_attribute[UnitAddressKey]);

            // A value that is not 12 characters long is read as a decimal integer and rewritten in
            // hex, e.g. "255" becomes "ff" and then "0000000000ff" after padding. An empty or
            // non-numeric value makes Int32.Parse throw.
            if (str_ua.Length != 12)
                str_ua = Convert.ToString(Int32.Parse(str_ua), 16);

            return Utils.ParseMac(str_ua.PadLeft(12, '0'));

        }
    }



    /// <summary>

    /// Get unit address name/key based on the network type.

    /// </summary>

    public string UnitAddressKey
    {
        get
        {
            // On a "Mesh" network the MAC address entry doubles as the unit address; otherwise the
            // dedicated unit address entry is used. Each read stores the chosen key, so a value
            // assigned through the setter is replaced on the next read.
            string type = this.RadioNetwork.NetworkType;

            if (type == "Mesh")
            {

                unit_address_key = this.MacAddressKey;

            }

            else
            {

                unit_address_key = ActualUnitAddressKey;

            }



            return unit_address_key;

        }

        set
        {
            unit_address_key = value;
        }
    }



    public string ActualUnitAddressKey
    {
        get
        {
            return "A02_UnitAddress";
        }
    }



    public string MacAddressKey
    {
        get
        {
            return "A01_MacAddress";
        }
    }



    public string OperatingMode
    {
        get
        {
            // OperatingModeKey starts null and SortedList rejects a null key, so the key must be
            // set before this is read; a key with no entry returns null.
            return (string)customized_attribute[OperatingModeKey];
        }
    }



    /// <summary>

    /// Get or set the OperatingModeKey.

    /// </summary>

    public string OperatingModeKey
    {
        get
        {
            return operating_mode_key;
        }

        set
        {
            this.operating_mode_key = value;
        }
    }



    public SortedList CustomizedAttribute
    {
        get
        {
            // Returns the live list, so entries that callers add are what the address and mode
            // properties read.
            return customized_attribute;
        }
    }



    public bool Accessible
    {
        get
        {
            return accessible;
        }

        set
        {
            accessible = value;
        }
    }



    #region Overridables



    /// <summary>
    /// These overrides only add attributes; each getter and setter defers to the base
    /// implementation.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public override String ID
    {
        get
        {
            return base.ID;
        }

        set
        {
            base.ID = value;
        }
    }



    [RadioNetworkProperty]
    [System.ComponentModel.Browsable(false)]
    public override double Latitude
    {
        get
        {
            return base.Latitude;
        }

        set
        {
            base.Latitude = value;
        }
    }



    [System.ComponentModel.Browsable(false)]
    [RadioNetworkProperty]
    public override double Longitude
    {
        get
        {
            return base.Longitude;
        }

        set
        {
            base.Longitude = value;
        }
    }



    [System.ComponentModel.Browsable(false)]
    [RadioNetworkProperty]
    public override string IpAddress
    {
        get
        {
            return base.IpAddress;
        }

        set
        {
            base.IpAddress = value;
        }
    }

    #endregion
}
}
