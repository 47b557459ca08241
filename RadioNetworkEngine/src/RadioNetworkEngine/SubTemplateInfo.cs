/*
 * Immutable record of a template's name, file name, numeric ID and discovery port, each set once
 * in the constructor.
 */
namespace DalleTro.RadioNetworkEngine
{
public class SubTemplateInfo
{
    private string m_name;
    private string m_fileName;
    private uint m_id;
    /// <summary>
    /// An unsigned 16-bit value, which covers the full 0 to 65535 port range.
    /// </summary>
    private ushort m_discoveryPort;

    public SubTemplateInfo(string name, string fileName, uint id, ushort discoveryPort)
    {
        this.m_name = name;
        this.m_fileName = fileName;
        this.m_id = id;
        this.m_discoveryPort = discoveryPort;
    }

    public string Name
    {
        get
        {
            return m_name;
        }
    }

    public string FileName
    {
        get
        {
            return m_fileName;
        }
    }

    public uint Id
    {
        get
        {
            return m_id;
        }
    }

    public ushort DiscoveryPort
    {
        get
        {
            return m_discoveryPort;
        }
    }
}
}
