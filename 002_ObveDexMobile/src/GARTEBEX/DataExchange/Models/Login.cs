/*
 * Holds the result of a login call: the ticket, the user and organization, and the fields that
 * describe a failure. The success flag starts true and is cleared whenever an errorid is assigned,
 * so a response that carries an error id reads as a failure. The remaining properties are plain
 * strings copied from the response.
 */
namespace GARTEBEX.DataExchange.Models
{
    public class Login
    {
        /// <summary>
        /// Defaults to true, so a login object in which neither success nor errorid is set reads as
        /// successful.
        /// </summary>
        private bool _success = true;
        private string _ticket;
        private string _errorid;
        private string _orgname;
        private string _reason;
        private string _message;
        private string _username;
                            
        public bool success
        {
            get
            {
                return _success;
            }
            set
            {
                _success = value;
            }
        }

        public string ticket
        {
            get
            {
                return _ticket;
            }
            set
            {
                _ticket = value;
            }
        }

        public string errorid
        {
            get
            {
                return _errorid;
            }
            // Any assignment, even null or empty, forces success to false; if success is assigned
            // after this, the later value wins.
            set
            {
                _errorid = value;
                _success = false;
            }
        }

        public string orgname
        {
            get
            {
                return _orgname;
            }
            set
            {
                _orgname = value;
            }
        }

        public string reason
        {
            get
            {
                return _reason;
            }
            set
            {
                _reason = value;
            }
        }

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

        public string username
        {
            get
            {
                return _username;
            }
            set
            {
                _username = value;
            }
        }

        /// <summary>
        /// Auto-properties with no side effects; changepasswordonnextlogin and lastLoginTime stay
        /// strings and are never parsed here.
        /// </summary>
        public string creatorIpAddress { get; set; }

        public string protocol { get; set; }

        public string changepasswordonnextlogin { get; set; }

        public string lastLoginTime { get; set; }
                                                
        public string accountid { get; set; }

        public string homeSite { get; set; }

    }
}
