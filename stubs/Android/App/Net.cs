// Stand-in for Android.Net (Mono.Android): Uri (parsed for real: scheme, authority, path, segments) and the
// ConnectivityManager, which reports this machine's network interfaces that are up (the loopback one included)
// as the device's networks.
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace Android.Net
{
    /// <summary>
    /// An immutable URI reference: "scheme://authority/path?query#fragment", or opaque ("package:name").
    /// </summary>
    public sealed class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        #region Fields
        private readonly string uriString;
        private readonly string scheme;
        private readonly string authority;
        private readonly string encodedPath;
        #endregion

        private Uri(string uriString)
        {
            this.uriString = uriString;

            string rest = uriString;
            int colon = rest.IndexOf(':');
            int firstDelimiter = rest.IndexOfAny(new[] { '/', '?', '#' });
            if (colon > 0 && (firstDelimiter == -1 || colon < firstDelimiter))
            {
                scheme = rest.Substring(0, colon);
                rest = rest.Substring(colon + 1);
            }

            int hash = rest.IndexOf('#');
            if (hash >= 0)
            {
                rest = rest.Substring(0, hash);
            }
            int question = rest.IndexOf('?');
            string beforeQuery = question >= 0 ? rest.Substring(0, question) : rest;

            if (beforeQuery.StartsWith("//"))
            {
                string afterSlashes = beforeQuery.Substring(2);
                int slash = afterSlashes.IndexOf('/');
                authority = slash >= 0 ? afterSlashes.Substring(0, slash) : afterSlashes;
                encodedPath = slash >= 0 ? afterSlashes.Substring(slash) : "";
            }
            else if (scheme == null || beforeQuery.StartsWith("/"))
            {
                encodedPath = beforeQuery;
            }
            // Otherwise the URI is opaque ("package:...", "mailto:..."): no authority and no path.
        }

        #region Factory
        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        /// <summary>
        /// A file:// URI for the file's absolute path.
        /// </summary>
        public static Uri FromFile(Java.IO.File file)
        {
            return new Uri("file://" + EncodePath(file.AbsolutePath));
        }

        /// <summary>
        /// Percent-encodes each segment of a path, keeping the slashes.
        /// </summary>
        internal static string EncodePath(string path)
        {
            return string.Join("/", path.Split('/').Select(System.Uri.EscapeDataString));
        }
        #endregion

        #region Parts
        public string Scheme
        {
            get { return scheme; }
        }

        public string Authority
        {
            get { return authority == null ? null : System.Uri.UnescapeDataString(authority); }
        }

        /// <summary>
        /// The decoded path; null for an opaque URI.
        /// </summary>
        public string Path
        {
            get { return encodedPath == null ? null : System.Uri.UnescapeDataString(encodedPath); }
        }

        /// <summary>
        /// The decoded path segments.
        /// </summary>
        public IList<string> PathSegments
        {
            get
            {
                if (encodedPath == null)
                {
                    return new List<string>();
                }
                return encodedPath.Split('/').Where(s => s.Length > 0).Select(System.Uri.UnescapeDataString).ToList();
            }
        }

        public string LastPathSegment
        {
            get { return PathSegments.LastOrDefault(); }
        }
        #endregion

        #region Object
        public override string ToString()
        {
            return uriString;
        }

        public override bool Equals(object obj)
        {
            Uri other = obj as Uri;
            return other != null && other.uriString == uriString;
        }

        public override int GetHashCode()
        {
            return uriString.GetHashCode();
        }
        #endregion
    }

    /// <summary>
    /// One network the device is connected to (here: one of the machine's interfaces that is up).
    /// </summary>
    public sealed class Network : Java.Lang.Object
    {
        internal Network(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The state of the active network (API level below 29).
    /// </summary>
    public sealed class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(bool isConnected)
        {
            IsConnected = isConnected;
        }

        public bool IsConnected { get; private set; }
    }

    /// <summary>
    /// Which networks a callback wants to hear about. The stand-in's requests ask for any network.
    /// </summary>
    public sealed class NetworkRequest : Java.Lang.Object
    {
        private NetworkRequest()
        {
        }

        public sealed class Builder : Java.Lang.Object
        {
            public NetworkRequest Build()
            {
                return new NetworkRequest();
            }
        }
    }

    /// <summary>
    /// The connectivity service. The device's networks are the machine's network interfaces that are up.
    /// </summary>
    public sealed class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>
        /// Hears when a network becomes available or is lost.
        /// </summary>
        public class NetworkCallback : Java.Lang.Object
        {
            public virtual void OnAvailable(Network network)
            {
            }

            public virtual void OnLost(Network network)
            {
            }
        }

        private static List<Network> UpNetworks()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                .Select(n => new Network(n.Name))
                .ToList();
        }

        /// <summary>
        /// The active network's state: connected when any interface is up.
        /// </summary>
        public NetworkInfo ActiveNetworkInfo
        {
            get
            {
                List<Network> networks = UpNetworks();
                return networks.Count > 0 ? new NetworkInfo(true) : null;
            }
        }

        /// <summary>
        /// Registers the callback and, as Android does, at once tells it each network that is available now.
        /// </summary>
        public void RegisterNetworkCallback(NetworkRequest request, NetworkCallback networkCallback)
        {
            foreach (Network network in UpNetworks())
            {
                networkCallback.OnAvailable(network);
            }
        }
    }
}
