/*
 * Serializable record for one attribute category: a name, a display caption and a network-level
 * flag. These start as null, null and false, the empty constructor leaves them that way, and the
 * setters store values without checks.
 */
using System;

namespace DalleTro.RadioNetworkEngine
{
	[Serializable()]
	public class RadioAttributeCategory
	{
		private string m_CategoryName					= null;
		private string m_CategoryCaption				= null;
		private bool m_IsNetworkLevel					= false;

		public RadioAttributeCategory()
		{

		}

		public string CategoryName
		{
			get{ return m_CategoryName; }
			set{ m_CategoryName = value; }
		}

		public string CategoryCaption
		{
			get{ return m_CategoryCaption; }
			set{ m_CategoryCaption = value; }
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
	}
}
