/*
 * Contract for a signed-in user, exposing its tokens, token age in milliseconds and details looked
 * up by key.
 */
namespace Brimeto.Licensing.V2
{
    public interface IBrimetoUser
    {
        string AccessToken { get; }

        string RefreshToken { get; }

        string TID { get; }

        string Name { get; }

        long TokenAgeMillisec();

        string GetDetail(string key);
    }
}
