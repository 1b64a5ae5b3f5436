/*
 * Plain mutable record of a numeric id and three strings.
 */
namespace BaseTypes
{
	public class AdditionLink
	{

		public ushort m_ID;
		public string m_Url;
		public string  m_FormatString;
		public string  m_Caption;
	}
}
