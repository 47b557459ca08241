using System;

using System.Collections.Generic;


using System.IO;

using System.Net.NetworkInformation;





namespace DalleTro.RadioNetworkEngine

{
/// <summary>



/// Singleton mode is applied so that sharing the same table for decoding MAC address.



/// </summary>



public sealed class MacVendorDecoder
{
    /// <summary>
    /// Built on first use. If the file cannot be opened, the type fails to initialize and every use
    /// of Instance throws.
    /// </summary>
    private static readonly MacVendorDecoder instance = new MacVendorDecoder();

    private MacVendorDecoder()
    {

        // Relative path, resolved against the current working directory.
        StreamReader reader = new StreamReader("oui_mh.txt");

        String line = String.Empty;

        while ((line = reader.ReadLine()) != null)
        {

            try
            {

                // Each line holds 6 OUI characters, one separator, then the vendor name. Shorter
                // lines throw in Substring and are skipped, and for a duplicate OUI the first line
                // wins.
                table.Add(line.Substring(0, 6), line.Substring(7, line.Length - 7));

            }

            catch {/*ignore duplicated OUI*/}
        }

        reader.Close();

    }



    public static MacVendorDecoder Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Instance field initializers run before the constructor body, so the table exists before
    /// loading starts.
    /// </summary>
    private SortedList<string, String> table = new SortedList<string, string>();



    /// <summary>



    /// Decode OUI of a MAC address string, return "Unknown" if 



    /// no matching result. 



    /// </summary>



    /// <param name="macPrefix">OUI prefix of a MAC address, six hex digits</param>

    /// <returns></returns>

    public string Decode(String macPrefix)
    {
        // The prefix is upper-cased, so only upper-case keys in the file can match. A null prefix
        // throws.
        if (table.ContainsKey(macPrefix.ToUpper()))

            return table[macPrefix.ToUpper()];

        else

            return "Unknown";

    }
}
}
