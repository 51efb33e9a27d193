/*
 * Tracks per-connection client details for an HP-Socket server and reports each stored or removed
 * client through EventInfoChange. ClientInfo maps a numeric station ID to a type name.
 */
using HPSocketCS;

namespace PG_SERVER2.PGHOST
{
    public class ClientInfo
    {
        public static string[] stationType = { "EQ", "Align", "Gamma", "AOI", "Mura", "MANUAL", "TP" };

        public nint ConnId { get; set; }

        public string IpAddress { get; set; }

        public ushort Port { get; set; }

        private int m_StationID;
        public int StationID
        {
            get => m_StationID;
            set
            {
                m_StationID = value;
                // Indexes stationType, so 2 gives "Gamma"; any value outside 0 to 6 throws
                // IndexOutOfRangeException after m_StationID has already changed.
                ClientType = stationType[m_StationID];
            }
        }

        public string ClientType { get; private set; }

        public string Stage_ID { get; set; }
    }

    public class PGServerExtra : Extra<ClientInfo>
    {
        public delegate void ClientInfoChange(nint key, ClientInfo Value, bool bAdd);

        public ConnectManager mgr { get; set; }

        public event ClientInfoChange EventInfoChange;

        public PGServerExtra(ConnectManager owner) => mgr = owner;

        public new ClientInfo Get(nint key)
        {
            return base.Get(key);
        }

        public new bool Remove(nint key)
        {
            // Handlers get a fresh object filled only by GetRemoteAddress, not the stored
            // ClientInfo, and are notified even when the key is absent.
            ClientInfo info = new ClientInfo();
            mgr.GetRemoteAddress(key, ref info);
            EventInfoChange?.Invoke(key, info, false);
            return base.Remove(key);
        }

        /// <summary>
        /// Like Get and Remove, this hides the base method with new, so calls made through the base
        /// type skip the event.
        /// </summary>
        public new bool Set(nint key, ClientInfo newValue)
        {
            bool ret = base.Set(key, newValue);
            if (ret) EventInfoChange?.Invoke(key, newValue, true);
            return ret;
        }
    }
}
