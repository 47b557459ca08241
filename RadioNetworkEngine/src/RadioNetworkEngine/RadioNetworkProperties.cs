/*
 * Declares attributes that mark network object properties for XML handling and tag reference
 * properties with a base type. RadioNetworkPropertyAttribute carries a converter type, a late
 * binding flag, a required flag and a serialization priority. The reference attributes only store
 * a Type and differ from one another by class name alone.
 */
using System;








using System.Drawing.Text;


using System.Drawing.Imaging;




namespace DalleTro.RadioNetworkEngine

{
public class RadioNetworkPropertyAttribute : Attribute
{

    private bool isRequired = false;

    private Type xmlConverterType = null;

    /// <summary>
    /// Set only through the constructors; the LateBinding property exposes it read-only.
    /// </summary>
    private bool lateBinding = false;



    /// <summary>
    /// Starts at 0 and changes only through the SerializationPriority setter.
    /// </summary>
    private int serializationPriority = 0;



    public RadioNetworkPropertyAttribute()
        : this(null, false)
    {

    }



    public RadioNetworkPropertyAttribute(Type xmlConverterType)
        : this(xmlConverterType, false)
    {

    }



    public RadioNetworkPropertyAttribute(bool lateBinding)
        : this(null, lateBinding)
    {

    }



    public RadioNetworkPropertyAttribute(Type xmlConverterType, bool lateBinding)
    {
        // Null means no converter type. IsSubclassOf is false for the abstract base itself, so
        // passing RadioNetworkObjectXmlConverter throws, as does any unrelated type.
        if (xmlConverterType != null && !xmlConverterType.IsSubclassOf(typeof(RadioNetworkObjectXmlConverter)))
            throw new InvalidCastException("Wrong XmlConverter type!");

        this.xmlConverterType = xmlConverterType;

        this.lateBinding = lateBinding;

    }



    public bool IsRequired
    {
        get
        {
            return isRequired;
        }
        set
        {
            isRequired = value;
        }
    }



    public Type XmlConverterType
    {
        get
        {
            return xmlConverterType;
        }
        set
        {
            xmlConverterType = value;
        }
    }



    public bool LateBinding
    {
        get
        {
            return lateBinding;
        }
    }



    public int SerializationPriority
    {
        get
        {
            return serializationPriority;
        }
        set
        {
            serializationPriority = value;
        }
    }
}



/// <summary>
/// Holds the base type for the reference attributes; the five subclasses below add nothing but
/// their class names.
/// </summary>
public class RadioNetworkReferenceBase : Attribute
{

    private Type baseType;



    public RadioNetworkReferenceBase(Type baseType)
    {
        this.baseType = baseType;

    }



    public Type BaseType
    {
        get
        {
            return baseType;
        }
    }
}



public class RadioNetworkReferenceColorDefinitionAttribute : RadioNetworkReferenceBase
{
    public RadioNetworkReferenceColorDefinitionAttribute(Type baseType)
        : base(baseType)
    {
    }
}



public class RadioNetworkReferenceFontDefinitionAttribute : RadioNetworkReferenceBase
{
    public RadioNetworkReferenceFontDefinitionAttribute(Type baseType)
        : base(baseType)
    {
    }
}



public class RadioNetworkReferenceImageDefinitionAttribute : RadioNetworkReferenceBase
{
    public RadioNetworkReferenceImageDefinitionAttribute(Type baseType)
        : base(baseType)
    {
    }
}



public class RadioNetworkReferenceTextDefinitionAttribute : RadioNetworkReferenceBase
{
    public RadioNetworkReferenceTextDefinitionAttribute(Type baseType)
        : base(baseType)
    {
    }
}



public class RadioNetworkReferenceObjectDefinitionAttribute : RadioNetworkReferenceBase
{
    public RadioNetworkReferenceObjectDefinitionAttribute(Type baseType)
        : base(baseType)
    {
    }
}
}
