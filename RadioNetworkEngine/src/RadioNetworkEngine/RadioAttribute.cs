/*
 * Serializable description of one configurable attribute: its name, value type, caption, help
 * text, per-role disable flags, numeric limits, default value, get/set command strings for AT,
 * DIAG and SNMP, and lists for options, vector entries and child attributes. Every property reads
 * or writes its field directly and no setter validates, so limits, types and links between
 * attributes are only as consistent as the caller makes them.
 */
using System;
using System.Collections;

namespace DalleTro.RadioNetworkEngine
{
	[Serializable()]
	public class RadioAttribute
	{
		/// <summary>
		/// Members have explicit values 0 to 5, so their underlying numbers stay the same if the
		/// list is reordered; A_INT is 0, which is also default(AttributeTypeEnum).
		/// </summary>
		public enum AttributeTypeEnum
		{
			A_INT = 0,
			A_STRING = 1,
			A_COMBO = 2,
			A_IMAGE = 3,
			A_HEX = 4,
            A_STRUCT = 5,
		}

		private string m_AttributeName					= null;
		private AttributeTypeEnum m_AttributeType		= AttributeTypeEnum.A_INT;
		private string m_DisplayCaption					= null;
		private bool m_IsNetworkLevel					= false;
		private string m_HelpText						= null;
		private bool m_MasterDisabled					= false;
		private bool m_RepeaterDisabled					= false;
		private bool m_RemoteDisabled					= false;
		private bool m_ReadOnly							= false;
		/// <summary>
		/// visible is the only flag that starts true; every other bool field starts false.
		/// </summary>
		private bool m_visible							= true;
		private long m_MinValue							= 0;
		/// <summary>
		/// 0xFFFFFFFF is 4294967295, the largest unsigned 32-bit value, which is above
		/// int.MaxValue, so it needs a long. The 0..4294967295 range is only a default; nothing
		/// checks that MinValue is at most MaxValue.
		/// </summary>
		private long m_MaxValue							= 0xFFFFFFFF;
		/// <summary>
		/// No initializer, so DefaultValue starts null, and it stays a string whatever
		/// AttributeType is.
		/// </summary>
		private string m_DefaultValue;
        
        // AT ops
		private string m_getAT							= null;
		private string m_setAT							= null;

        // DIAG ops
        private string m_getDIAG                        = null;
        private string m_setDIAG                        = null;

        // SNMP ops
        private string m_getSNMP                        = null;
        private string m_setSNMP                        = null;

		/// <summary>
		/// Each instance gets its own three untyped ArrayLists, so elements of any type can be
		/// added. Their properties have no setters, so callers can change the contents but cannot
		/// replace the lists.
		/// </summary>
		private ArrayList m_OptionList					= new ArrayList();
		private ArrayList m_VectorList					= new ArrayList();
		private ArrayList m_SubAttributes				= new ArrayList();

		/// <summary>
		/// Both hold names as strings, not object references; nothing here checks that
		/// ParentAttribute names an attribute that lists this one in SubAttributes, or that
		/// Category names an existing category.
		/// </summary>
		private string m_ParentAttribute				= null;
		private string m_Category						= null;
		
		/// <summary>
		/// Bytes, so ID, size and offset each range from 0 to 255; a larger value needs a cast, and
		/// in an unchecked context (byte)300 stores 44.
		/// </summary>
		private byte m_ParameterID						= 0;	
		private byte m_ParameterSize					= 0;	
		private byte m_ParameterOffset					= 0;	

		/// <summary>
		/// Shown is an int starting at 0, not a bool, and no code here limits its range.
		/// </summary>
		private int m_Shown								= 0;

		/// <summary>
		/// On return all three lists are empty, so a new attribute starts with no options, vector
		/// entries or sub-attributes.
		/// </summary>
		public RadioAttribute()
		{
			m_OptionList.Clear();
			m_VectorList.Clear();
			m_SubAttributes.Clear();
		}




		public string AttributeName
		{
			get{ return m_AttributeName; }
			set{ m_AttributeName = value; }
		}

		public AttributeTypeEnum AttributeType
		{
			get{ return m_AttributeType; }
			set{ m_AttributeType = value; }
		}

		public string DisplayCaption
		{
			get{ return m_DisplayCaption; }
			set{ m_DisplayCaption = value; }
		}

		public bool IsNetworkLevel
		{
			get
			{
				return m_IsNetworkLevel;
			}
			set
			{
				m_IsNetworkLevel = value;
			}
		}

		public string HelpText
		{
			get
			{
				return m_HelpText;
			}
			set
			{
				m_HelpText = value;
			}
		}

		public bool MasterDisabled
		{
			get
			{
				return m_MasterDisabled;
			}
			set
			{
				m_MasterDisabled = value;
			}
		}

		public bool RepeaterDisabled
		{
			get
			{
				return m_RepeaterDisabled;
			}
			set
			{
				m_RepeaterDisabled = value;
			}
		}

		public bool RemoteDisabled
		{
			get
			{
				return m_RemoteDisabled;
			}
			set
			{
				m_RemoteDisabled = value;
			}
		}

		public bool ReadOnly
		{
			get
			{
				return m_ReadOnly;
			}
			set
			{
				m_ReadOnly = value;
			}
		}

		public bool visible
		{
			get
			{
				return m_visible;
			}
			set
			{
				m_visible = value;
			}
		}

		public long MinValue
		{
			get
			{
				return m_MinValue;
			}
			set
			{
				m_MinValue = value;
			}
		}


		public long MaxValue
		{
			get
			{
				return m_MaxValue;
			}
			set
			{
				m_MaxValue = value;
			}
		}

		public string DefaultValue
		{
			get{ return m_DefaultValue; }
			set{ m_DefaultValue = value; }
		}



		/// <summary>
		/// The six command strings from getAT to setSNMP start null and are stored as given; this
		/// class never formats or sends them.
		/// </summary>
		public string getAT
		{
			get
			{
				return m_getAT;
			}
			set
			{
				m_getAT = value;
			}
		}

		public string setAT
		{
			get
			{
				return m_setAT;
			}
			set
			{
				m_setAT = value;
			}
		}

        public string getDIAG
        {
            get
            {
                return m_getDIAG;
            }
            set
            {
                m_getDIAG = value;
            }
        }

        public string setDIAG
        {
            get
            {
                return m_setDIAG;
            }
            set
            {
                m_setDIAG = value;
            }
        }

        public string getSNMP
        {
            get
            {
                return m_getSNMP;
            }
            set
            {
                m_getSNMP = value;
            }
        }

        public string setSNMP
        {
            get
            {
                return m_setSNMP;
            }
            set
            {
                m_setSNMP = value;
            }
        }

		public string Category
		{
			get
			{
				return m_Category;
			}
			set
			{
				m_Category = value;
			}
		}

		public ArrayList OptionList
		{
			get{ return m_OptionList; }
		}

		public ArrayList VectorList
		{
			get{ return m_VectorList; }
		}

		public ArrayList SubAttributes
		{
			get{ return m_SubAttributes; }
		}

		public string ParentAttribute
		{
			get
			{
				return m_ParentAttribute;
			}
			set
			{
				m_ParentAttribute = value;
			}
		}

		public byte ParameterID
		{
			get
			{
				return m_ParameterID;
			}
			set
			{
				m_ParameterID = value;
			}
		}

		public byte ParameterSize
		{
			get
			{
				return m_ParameterSize;
			}
			set
			{
				m_ParameterSize = value;
			}
		}

		public byte ParameterOffset
		{
			get
			{
				return m_ParameterOffset;
			}
			set
			{
				m_ParameterOffset = value;
			}
		}

		public int Shown
		{
			get
			{
				return m_Shown;
			}
			set
			{
				m_Shown = value;
			}
		}
	}
}
