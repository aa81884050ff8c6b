/*
 * Carries a numeric message ID and its text as a plain settable pair.
 */
namespace BridaBex{
	public class SparkMessage{
		private int m_msgID;
		private string m_msgInfo;

		public SparkMessage()
		{
		}

		public int MsgID {
			get{ return m_msgID; }
			set{ m_msgID = value; }
		}

		public string MsgInfo {
			get{ return m_msgInfo; }
			set{ m_msgInfo = value; }
		}
	}
}
