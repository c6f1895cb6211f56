/*
 * Result contract exposing a status, used by the stats result interfaces.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
    }
}
