using Newtonsoft.Json;

namespace GARTEBEX.DataExchange.Models
{
    /// <summary>
    /// The Error information - this gets sent from TC
    /// </summary>
    public class ErrorInfo
    {
        /// <summary>
        /// Only errorid and message are mapped to the capitalised keys Errorid and Message.
        /// </summary>
        private string _errorid;
        private string _message;
        private string _tcErrorCode;

        /// <summary>
        /// Gets or sets the errorid.
        /// </summary>
        /// <value>The errorid.</value>
        [JsonProperty(PropertyName = "Errorid")]
        public string errorid
        {
            get
            {
                return _errorid;
            }
            set
            {
                _errorid = value;
            }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        [JsonProperty(PropertyName = "Message")]
        public string message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
            }
        }

        /// <summary>
        /// ErrorCode has no JsonProperty, so it maps by its own name and is stored in _tcErrorCode.
        /// </summary>
        public string ErrorCode
        {
            get
            {
                return _tcErrorCode;
            }
            set
            {
                _tcErrorCode = value;
            }
        }


    }
}
