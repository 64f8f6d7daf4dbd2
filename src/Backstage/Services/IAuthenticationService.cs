using Box.FileSharing;

namespace Box.Backstage.Services
{
    /// <summary>
    /// Signs the user in with an authorization code, signs out, and tells whether a session is held.
    /// </summary>
    public interface IAuthenticationService
    {
        BoxUser AuthenticatedUser { get; set; }

        void Authenticate(string authorizationCode);

        void Logout();

        bool IsAuthenticated();
    }
}
