/*
 * Loads and saves a workspace file that lists radio networks as XML, each entry holding a
 * network's location relative to the workspace directory. FromXml builds a pack from a full path
 * and reads it, creating each listed network through AddRadioNetwork. Save writes the in-memory
 * collection back and keeps the previous file as a ".OLD" backup, which is restored if writing
 * fails. Every disk access combines BaseUri with the stored file name, so after Rename, later Save
 * and IsContainNetwork calls use the new file.
 */
namespace DalleTro.RadioNetworkEngine
{
  using System;
  using System.IO;
  using System.Xml;
  using System.Text;

	public class RadioNetworkPack
	{
    public const string DEFAULT_FILE_NAME = "Worksapce";
    public const string DEFAULT_EXTENSION = ".otp";
    
    private const string TAG_RADIONETWORK_PACK		= "RadioNetworkPack";
    private const string TAG_RADIONETWORK			= "RadioNetwork";

    private const string ATTR_RADIONETWORK_NAME		= "RadioNetworkName";
    private const string ATTR_RADIONETWORK_REL_URI	= "RelUri";

    private string baseuri;
    private string filename = DEFAULT_FILE_NAME + DEFAULT_EXTENSION;
    
    private RadioNetworkCollection radionetworks = new RadioNetworkCollection();

    /// <summary>
    /// Splits the path into directory and file name, which replaces the default file name set on
    /// the field.
    /// </summary>
    public RadioNetworkPack(string fullpathfilename)
    {
      this.baseuri	 = Path.GetDirectoryName(fullpathfilename);
      this.filename	 = Path.GetFileName(fullpathfilename);
    }

    public string BaseUri
    {
      get { return baseuri; }
    }

    public string RadioNetworkPackFileName
    {
      get { return filename; }
      set { filename = value; }
    }

    /// <summary>
    /// Writes one RadioNetwork element per network, carrying only the RelUri attribute.
    /// </summary>
    private void ToXml(XmlDocument doc)
    {
      XmlElement root = doc.CreateElement(TAG_RADIONETWORK_PACK);
      doc.AppendChild(root);

      foreach(RadioNetwork rd in this.RadioNetworks)
      {
        XmlElement net = doc.CreateElement(TAG_RADIONETWORK);
        root.AppendChild(net);

        XmlAttribute relUri = doc.CreateAttribute(ATTR_RADIONETWORK_REL_URI);
        // The location is stored relative to BaseUri, and AddRadioNetwork combines it with BaseUri
        // again on load.
        relUri.Value = Utils.GetRelativeDirectory(rd.Url, this.BaseUri);
        net.Attributes.Append(relUri);
      }
    }
    
    /// <summary>
    /// A missing file leaves the pack empty and raises no error.
    /// </summary>
    private void Load(System.IO.ErrorEventHandler onError)
    {
      string fileName = Path.Combine(this.BaseUri, this.RadioNetworkPackFileName);

      XmlDocument doc = new XmlDocument();
      // With no resolver, loading does not fetch external entities or DTDs.
      doc.XmlResolver = null;
      if(File.Exists(fileName))
      {
        doc.Load(fileName);

        XmlElement root = doc[TAG_RADIONETWORK_PACK];
        XmlNodeList nets = root.GetElementsByTagName(TAG_RADIONETWORK);
        foreach(XmlElement netelement in nets)
        {
          string attrValue  = netelement.GetAttribute(ATTR_RADIONETWORK_REL_URI);
          // With a handler, a network that fails to load is reported and the remaining entries
          // still load. Without one, the first failure stops loading and is rethrown.
          try
          {
            this.AddRadioNetwork(attrValue);
          }
          catch(Exception ex)
          {
            if (onError != null)
            {
              onError(this, new System.IO.ErrorEventArgs(ex));
            }
            else throw ex;
          }
        }
      }
    }

    /// <summary>
    /// Reads the file on disk rather than the in-memory collection, so networks added but not yet
    /// saved are not found. Only the file-name part of rn_url is compared, and it must equal the
    /// stored RelUri text exactly.
    /// </summary>
    public bool IsContainNetwork(string rn_url)
    {
      bool bIsContain = false;

      string fileName = Path.Combine(this.BaseUri, this.RadioNetworkPackFileName);

      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      if(File.Exists(fileName))
      {
        doc.Load(fileName);
        XmlElement root = doc[TAG_RADIONETWORK_PACK];
        XmlNodeList nets = root.GetElementsByTagName(TAG_RADIONETWORK);
        foreach(XmlElement netelement in nets)
        {
          string attrValue  = netelement.GetAttribute(ATTR_RADIONETWORK_REL_URI);
          if(attrValue == Path.GetFileName(rn_url))
          {
            bIsContain = true;
            break;
          }
        }
      }

      return bIsContain;
    }

    public static RadioNetworkPack FromXml (string fileName, System.IO.ErrorEventHandler onError)
    {
      RadioNetworkPack pack = new RadioNetworkPack(fileName);
      pack.Load(onError);

      return pack;
    }

    public void Save(System.IO.ErrorEventHandler onError)
    {
      string fileName = Path.Combine(this.BaseUri, this.RadioNetworkPackFileName);

      XmlDocument doc = new XmlDocument();
      
      this.ToXml(doc);
      
      // The current file is moved aside before writing, so a failed write can put it back.
      string oldFileName = fileName + ".OLD";

      if(File.Exists(fileName))
      {
        if(File.Exists(oldFileName))
          File.Delete(oldFileName);

        File.Move(fileName, oldFileName);
      }

      XmlTextWriter writer = null;
      try
      {
        writer = new XmlTextWriter(fileName, Encoding.UTF8);
        writer.Formatting = Formatting.Indented;
        writer.WriteStartDocument();
        doc.WriteTo(writer);
        writer.WriteEndDocument();
        writer.Close();
      }
      catch(Exception)
      {
        // On any failure the partial output is closed and deleted, the backup is moved back into
        // place, and the original exception is rethrown.
        if (writer != null)
        {
          try { writer.Close(); }
          catch(Exception) { }
        }
        if (File.Exists(oldFileName))
        {
          if (File.Exists(fileName))
            File.Delete(fileName);
          File.Move(oldFileName, fileName);
        }
        throw;
      }
    }

    /// <summary>
    /// A file already at the new name is first moved to the same name with ".bak". Errors from
    /// moving the current file are ignored, and the pack records the new name either way.
    /// </summary>
    public void Rename (string newFileNameWithoutExt)
    {
      string oldFileName = Path.Combine(this.BaseUri, this.RadioNetworkPackFileName);
      string newFileName = Path.Combine(this.BaseUri, newFileNameWithoutExt + RadioNetworkPack.DEFAULT_EXTENSION);
      if (File.Exists(newFileName))
      {
        File.Move(newFileName, Path.Combine(this.BaseUri, newFileNameWithoutExt + ".bak"));
      }
      try
      {
        File.Move(oldFileName, newFileName);
      }
      catch(Exception)
      {
      }

      this.RadioNetworkPackFileName = newFileNameWithoutExt + RadioNetworkPack.DEFAULT_EXTENSION;
    }


    /// <summary>
    /// aUri is resolved against BaseUri. A null result from LoadRadioNetwork becomes an exception,
    /// which Load passes to its error handler.
    /// </summary>
    public void AddRadioNetwork(string aUri)
    {
        RadioNetwork rd = RadioNetwork.LoadRadioNetwork(Path.Combine(this.BaseUri, aUri));
        if (rd == null)
        {
            throw new Exception(String.Format("{0} failed to load", aUri));
        }

        radionetworks.Add(rd);
    }


    /// <summary>
    /// Adds the network without loading it or checking for duplicates.
    /// </summary>
    public void AddRadioNetwork(RadioNetwork t)
    {
      radionetworks.Add(t);
    }

    public int Count
    {
      get { return radionetworks.Count; }
    }

    public override string ToString()
    {
      return String.Format("{0}", Path.GetFileNameWithoutExtension(filename));
    }

    public RadioNetworkCollection RadioNetworks
    {
      get { return radionetworks; }
    }
	}
}
