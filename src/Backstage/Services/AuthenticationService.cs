/*
 * Signs a user in by exchanging an authorization code for an access and refresh token pair, then
 * fetching the user and handing user and session to the data store. Logout clears the user, the
 * client session and the stored token, while IsAuthenticated checks only the data store's session.
 * Every service is resolved from the ServiceLocator on each access.
 */
using System;
using System.Net;
using Box.GlobalLibrary;
using Box.FileSharing;
using Box.FileSharing.Providers.V2;

namespace Box.Backstage.Services
{
    class AuthenticationService : IAuthenticationService
    {
        public BoxUser AuthenticatedUser { get; set; }

        // Get the access token with an auth-code and load the Box user information
        public void Authenticate(string authorizationCode)
        {
            Logging.LogDebug("Authenticate Enter");
            var session = Client.AuthorizeClient(authorizationCode);
            // Both tokens must be non-empty; otherwise the method throws an Unauthorized
            // BoxException instead of returning.
            if (session.StatusCode == HttpStatusCode.OK && !string.IsNullOrEmpty(session.ResponseObject.AccessToken) &&
                !string.IsNullOrEmpty(session.ResponseObject.RefreshToken))
            {
                Logging.LogInfo("Authenticate got access token");
                try
                {
                    IBoxResponse<BoxUser> user = Client.GetUser();
                    // The user is set before LoadDataForUser, so it stays set if loading throws.
                    AuthenticatedUser = user.ResponseObject;
                    DataStoreService.LoadDataForUser(user.ResponseObject, session.ResponseObject);
                }
                catch (BoxException exception)
                {
                    // Both handlers log and rethrow with throw, keeping the original stack.
                    Logging.LogException(exception, Logging.GetModuleAndMethodName(1));
                    throw;
                }
                catch (Exception exception)
                {
                    Logging.LogException(exception, Logging.GetModuleAndMethodName(1));
                    throw;
                }
            }
            else
            {
                Logging.LogError("Authenticate Could not exchange auth code for token pair.");
                throw new BoxException {StatusCode = HttpStatusCode.Unauthorized};
            }
            Logging.LogDebug("Authenticate Exit");
        }

        public void Logout()
        {
            // Cleared first, so AuthenticatedUser is null even if a later step throws.
            AuthenticatedUser = null;

            ClientService.Logout();

            DataStoreService.UnloadDataAndRemoveToken();
        }

        public bool IsAuthenticated()
        {
            return (DataStoreService.AuthSession != null);
        }

        static BoxClientService ClientService
        {
            get
            {
                return ServiceLocator.Instance.GetService<BoxClientService>();
            }
        }

        static BoxV2 Client
        {
            get
            {
                // The cast throws InvalidCastException when the registered provider is not a
                // BoxV2.
                return (BoxV2)ServiceLocator.Instance.GetService<IFileSharingProvider>();
            }
        }

        static IDataStoreService DataStoreService
        {
            get
            {
                return ServiceLocator.Instance.GetService<IDataStoreService>();
            }
        }
    }
}
