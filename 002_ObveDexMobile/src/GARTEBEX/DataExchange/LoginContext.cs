using System;
using GARTEBEX.DataExchange.Models;
using GARTEBEX.DataExchange.Utilities;
using GARTEBEX.DataExchange.WebClient;

namespace GARTEBEX.DataExchange
{
    /// <summary>
    /// The signed-in session of the synchroniser (one per process). A session exists only after
    /// the server accepted a login and handed back a ticket; nothing here grants one by itself.
    /// </summary>
    public class LoginContext
    {
        /// <summary>
        /// Why the last login did not succeed.
        /// </summary>
        public enum ErrorCode
        {
            None,
            /// <summary>The server could not be reached, or no server address is set.</summary>
            Unavailable,
            /// <summary>The server answered and refused the login.</summary>
            LoginFaile
        }

        /// <summary>
        /// Common part of a session: which service and the address its requests go to.
        /// </summary>
        public abstract class BaseLoginContext
        {
            public abstract LoginContextType Type { get; }

            public string BaseUrl { get; set; }

            public string UserName { get; set; }
        }

        /// <summary>
        /// TCC session: the ticket the server issued and the file space chosen for sync.
        /// </summary>
        public class TCCLoginContext : BaseLoginContext
        {
            public override LoginContextType Type { get { return LoginContextType.TCC; } }

            public string Ticket { get; set; }

            public string Organization { get; set; }

            public string FileSpaceID { get; set; }
        }

        /// <summary>
        /// Connect session: the bearer token and the project files are synchronised with.
        /// </summary>
        public class ConnectLoginContext : BaseLoginContext
        {
            public override LoginContextType Type { get { return LoginContextType.TC; } }

            public string Token { get; set; }

            public Project CurrentProject { get; set; }
        }

        private static readonly LoginContext _instance = new LoginContext();

        private static readonly TimeSpan _loginTimeout = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan _connectivityTimeout = TimeSpan.FromSeconds(10);

        private LoginContext()
        {
            this.Error = ErrorCode.None;
        }

        public static LoginContext Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Address of the TCC service used when DoTCCLogin is given none; there is no built-in
        /// address, so it must be set before a TCC login can succeed.
        /// </summary>
        public string TCCServerUrl { get; set; }

        public BaseLoginContext CurrentLoginContext { get; private set; }

        public bool IsLoggedIn
        {
            get { return this.CurrentLoginContext != null; }
        }

        /// <summary>
        /// Address of the signed-in service, or the configured TCC address before a login.
        /// </summary>
        public string BaseUrl
        {
            get { return this.CurrentLoginContext != null ? this.CurrentLoginContext.BaseUrl : this.TCCServerUrl; }
        }

        public ErrorCode Error { get; private set; }

        /// <summary>
        /// True while signed in and the service answers at its address.
        /// </summary>
        public bool HasConnectivity
        {
            get
            {
                var context = this.CurrentLoginContext;
                if (context == null || string.IsNullOrEmpty(context.BaseUrl))
                    return false;

                return new WebServiceBase().CanOpen(context.BaseUrl, _connectivityTimeout);
            }
        }

        /// <summary>
        /// Signs in to the TCC service. The credentials are posted as JSON to "Login" under
        /// serverUrl (TCCServerUrl when null); the session starts only when the server answers
        /// success with a ticket. Any earlier session ends first, so a failed login leaves none.
        /// </summary>
        public bool DoTCCLogin(string userName, string password, string organization, string serverUrl)
        {
            this.CurrentLoginContext = null;

            var url = string.IsNullOrEmpty(serverUrl) ? this.TCCServerUrl : serverUrl;
            if (string.IsNullOrEmpty(url))
            {
                this.Error = ErrorCode.Unavailable;
                return false;
            }

            var request = new TCCLoginRequest() { username = userName, password = password, orgname = organization };
            WebClientResult<UploadJsonResult<Login>> result;
            try
            {
                result = new WebServiceBase().UploadJson<Login, TCCLoginRequest>(new QueryString(url, "Login").ToString(), request, _loginTimeout);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                this.Error = ErrorCode.Unavailable;
                return false;
            }

            if (!result.EndedInSuccess)
            {
                Log.Error(string.Format("TCC login failed: {0}", result.GetErrorMessage()));
                // An error body means the server answered and refused; anything else means it was
                // not reached.
                this.Error = result.WebError != null ? ErrorCode.LoginFaile : ErrorCode.Unavailable;
                return false;
            }

            var login = result.Result == null ? null : result.Result.Result;
            if (login == null || !login.success || string.IsNullOrEmpty(login.ticket))
            {
                Log.Error(string.Format("TCC login refused: {0}", login == null ? "no answer" : login.message ?? login.reason ?? login.errorid));
                this.Error = ErrorCode.LoginFaile;
                return false;
            }

            this.CurrentLoginContext = new TCCLoginContext()
            {
                BaseUrl = url,
                UserName = string.IsNullOrEmpty(login.username) ? userName : login.username,
                Organization = string.IsNullOrEmpty(login.orgname) ? organization : login.orgname,
                Ticket = login.ticket
            };
            this.Error = ErrorCode.None;
            return true;
        }

        /// <summary>
        /// Chooses the file space of the TCC session; ignored when no TCC session exists.
        /// </summary>
        public void SetTCCFileSpaceID(string fileSpaceID)
        {
            var context = this.CurrentLoginContext as TCCLoginContext;
            if (context != null)
                context.FileSpaceID = fileSpaceID;
        }

        /// <summary>
        /// Body of the TCC login request.
        /// </summary>
        private class TCCLoginRequest
        {
            public string username { get; set; }

            public string password { get; set; }

            public string orgname { get; set; }
        }
    }
}
