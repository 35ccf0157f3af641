using System;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// BaseException.
    /// </summary>
    public class BaseException : Exception
	{
		/// <summary>
		/// Stays 0 when the message-only constructor is used.
		/// </summary>
		protected int	m_ID;


        /// <summary>
        /// ID.
        /// </summary>
        /// <value>The I.</value>
		public int ID
		{
			get { return m_ID; }		
			set { m_ID = value; }
		}


        /// <summary>
        /// Message.
        /// </summary>
        /// <value>The message.</value>
		public string Message
		{
			// This property hides Exception.Message. The constructors do not pass the message to
			// the base class, so code that reads it through Exception sees the default text.
			get { return m_Message; }
			set { m_Message = value; }
		}

        protected string				m_Message = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObveDex.Mobile.Common.BaseException"/> class.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public BaseException(int id)
		{
			m_ID = id;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ObveDex.Mobile.Common.BaseException"/> class.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="message">Message.</param>
        public BaseException(int id, string message)
		{
			m_ID = id;
			m_Message = message;
		}

        /// <param name="message"></param>
		public BaseException( string message)
		{
			m_Message = message;
		}
	}
}
