using Android.Net;

namespace FaceArt.Shared
{
    /// <summary>
    /// Keeps track of whether a network is available, as the connectivity service reports it (API 29 and up).
    /// </summary>
    public class AppNetworkCallback : ConnectivityManager.NetworkCallback
    {
        public static bool IsNetworkAvailable = false;

        public override void OnAvailable(Network network)
        {
            base.OnAvailable(network);
            IsNetworkAvailable = true;
        }

        public override void OnLost(Network network)
        {
            base.OnLost(network);
            IsNetworkAvailable = false;
        }
    }
}
