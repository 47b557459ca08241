using System;






namespace DalleTro.RadioNetworkEngine

{
/// <summary>

/// This class is used to store the customized attributes.

/// </summary>
[Serializable]

public class CustomizedAttribute
{
    /// <summary>
    /// A name/value pair of strings, stored as given with no checks, so either may be null or
    /// empty.
    /// </summary>
    private string m_attributeName;

    private string m_value;



    /// <summary>

    /// The base implement for customized attribute.

    /// </summary>

    /// <param name="attributeName">the attribute name</param>

    /// <param name="value">the attribute value</param>

    public CustomizedAttribute(string attributeName, string value)
    {
        this.m_attributeName = attributeName;

        this.m_value = value;

    }



    /// <summary>

    /// Get or set the attribute name.

    /// </summary>

    public string AttributeName
    {
        get
        {
            return this.m_attributeName;
        }

        set
        {
            this.m_attributeName = value;
        }
    }



    /// <summary>

    /// Get or set the attribute value.

    /// </summary>

    public string Value
    {
        get
        {
            return this.m_value;
        }

        set
        {
            this.m_value = value;
        }
    }
}
}
