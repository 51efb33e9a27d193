// Stand-in for the HP-Socket C# wrapper, over System.Net.Sockets: the TCP server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace HPSocketCS
{
    public static class TcpServerEvent
    {
        public delegate HandleResult OnPrepareListenEventHandler(IntPtr soListen);
        public delegate HandleResult OnAcceptEventHandler(IntPtr connId, IntPtr pClient);
        public delegate HandleResult OnSendEventHandler(IntPtr connId, byte[] bytes);
        public delegate HandleResult OnReceiveEventHandler(IntPtr connId, byte[] bytes);
        public delegate HandleResult OnCloseEventHandler(IntPtr connId, SocketOperation enOperation, int errorCode);
        public delegate HandleResult OnShutdownEventHandler();
    }

    /// <summary>
    /// Listens on IpAddress:Port; one receive thread per accepted connection.
    /// </summary>
    public class TcpServer
    {
        private class Conn
        {
            public IntPtr Id;
            public Socket Socket;
            public IntPtr Handle;
            public IPEndPoint Remote;
            public int Closed;
            public readonly object SendLock = new object();
        }

        private readonly object sync = new object();
        private readonly Dictionary<IntPtr, Conn> conns = new Dictionary<IntPtr, Conn>();
        private Socket listener;
        private IntPtr listenerHandle;
        private long lastConnId;

        public event TcpServerEvent.OnPrepareListenEventHandler OnPrepareListen;
        public event TcpServerEvent.OnAcceptEventHandler OnAccept;
        public event TcpServerEvent.OnSendEventHandler OnSend;
        public event TcpServerEvent.OnReceiveEventHandler OnReceive;
        public event TcpServerEvent.OnCloseEventHandler OnClose;
        public event TcpServerEvent.OnShutdownEventHandler OnShutdown;

        public string IpAddress { get; set; } = "0.0.0.0";
        public ushort Port { get; set; }
        /// <summary>Keep-alive idle time in ms (0 = off), applied to accepted sockets.</summary>
        public uint KeepAliveTime { get; set; } = 60 * 1000;
        /// <summary>Keep-alive probe interval in ms.</summary>
        public uint KeepAliveInterval { get; set; } = 20 * 1000;
        public SocketError ErrorCode { get; private set; } = SocketError.Ok;
        public string ErrorMessage { get; private set; } = string.Empty;

        public string Version
        {
            get { return typeof(TcpServer).Assembly.GetName().Version.ToString(); }
        }

        private void SetError(SocketError code, string message)
        {
            ErrorCode = code;
            ErrorMessage = message;
        }

        /// <summary>
        /// Binds and listens; false (with ErrorCode/ErrorMessage) when that fails.
        /// </summary>
        public bool Start()
        {
            lock (sync)
            {
                if (listener != null)
                {
                    SetError(SocketError.IllegalState, "server already started");
                    return false;
                }
            }
            if (!IPAddress.TryParse(IpAddress, out IPAddress address))
            {
                SetError(SocketError.InvalidParam, "bad address: " + IpAddress);
                return false;
            }
            Socket ls = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            IntPtr handle = Sdk.Register(ls);
            try
            {
                ls.Bind(new IPEndPoint(address, Port));
            }
            catch (SocketException ex)
            {
                Sdk.Unregister(handle);
                ls.Close();
                SetError(SocketError.SocketBind, ex.Message);
                return false;
            }
            if (Sdk.Fire(() => OnPrepareListen?.Invoke(handle)) == HandleResult.Error)
            {
                Sdk.Unregister(handle);
                ls.Close();
                SetError(SocketError.SocketListen, "refused by OnPrepareListen");
                return false;
            }
            try
            {
                ls.Listen(100);
            }
            catch (SocketException ex)
            {
                Sdk.Unregister(handle);
                ls.Close();
                SetError(SocketError.SocketListen, ex.Message);
                return false;
            }
            lock (sync)
            {
                listener = ls;
                listenerHandle = handle;
            }
            SetError(SocketError.Ok, string.Empty);
            new Thread(() => AcceptLoop(ls)) { IsBackground = true, Name = "TcpServer accept" }.Start();
            return true;
        }

        /// <summary>
        /// Closes the listener and every connection (OnClose for each), then raises OnShutdown.
        /// </summary>
        public bool Stop()
        {
            Socket ls;
            List<Conn> list;
            lock (sync)
            {
                ls = listener;
                if (ls == null)
                {
                    SetError(SocketError.IllegalState, "server not started");
                    return false;
                }
                Sdk.Unregister(listenerHandle);
                listener = null;
                list = conns.Values.ToList();
            }
            ls.Close();
            foreach (Conn c in list)
                CloseConn(c, SocketOperation.Close, 0);
            Sdk.Fire(() => OnShutdown?.Invoke());
            return true;
        }

        public bool Send(IntPtr connId, byte[] bytes, int size)
        {
            Conn c;
            lock (sync)
                conns.TryGetValue(connId, out c);
            if (c == null)
            {
                SetError(SocketError.InvalidParam, "no connection " + connId);
                return false;
            }
            string error = Sdk.SendAll(c.Socket, c.SendLock, bytes, size, out int code);
            if (error != null)
            {
                SetError(SocketError.DataSend, error);
                if (code != 0)
                    CloseConn(c, SocketOperation.Send, code);
                return false;
            }
            byte[] data = new byte[size];
            Buffer.BlockCopy(bytes, 0, data, 0, size);
            Sdk.Fire(() => OnSend?.Invoke(connId, data));
            return true;
        }

        public bool GetRemoteAddress(IntPtr connId, ref string ip, ref ushort port)
        {
            Conn c;
            lock (sync)
                conns.TryGetValue(connId, out c);
            if (c == null)
                return false;
            ip = c.Remote.Address.ToString();
            port = (ushort)c.Remote.Port;
            return true;
        }

        private void AcceptLoop(Socket ls)
        {
            while (true)
            {
                Socket s;
                try
                {
                    s = ls.Accept();
                }
                catch (SocketException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                IPEndPoint remote;
                try
                {
                    remote = (IPEndPoint)s.RemoteEndPoint;
                    Sdk.SetKeepAlive(s, KeepAliveTime, KeepAliveInterval);
                }
                catch (SocketException)
                {
                    // The peer is already gone.
                    s.Close();
                    continue;
                }
                Conn c = new Conn
                {
                    Id = new IntPtr(Interlocked.Increment(ref lastConnId)),
                    Socket = s,
                    Remote = remote,
                };
                lock (sync)
                {
                    if (listener != ls)
                    {
                        s.Close();
                        break;
                    }
                    c.Handle = Sdk.Register(s);
                    conns[c.Id] = c;
                }
                if (Sdk.Fire(() => OnAccept?.Invoke(c.Id, c.Handle)) == HandleResult.Error)
                {
                    CloseConn(c, SocketOperation.Accept, 0);
                    continue;
                }
                // Each accepted connection gets its own receive thread in this stub, so the thread
                // count grows with the number of open connections, whereas HP-Socket serves all
                // connections of a server from a fixed pool of native worker threads.
                new Thread(() => ReceiveLoop(c)) { IsBackground = true, Name = "TcpServer receive " + c.Id }.Start();
            }
        }

        private void ReceiveLoop(Conn c)
        {
            Sdk.ReceiveLoop(c.Socket, data => Sdk.Fire(() => OnReceive?.Invoke(c.Id, data)), (op, code) => CloseConn(c, op, code));
        }

        // Closes the socket and raises OnClose, once per connection. The connection stays
        // known (GetRemoteAddress works) until OnClose returns.
        private void CloseConn(Conn c, SocketOperation op, int errorCode)
        {
            if (Interlocked.Exchange(ref c.Closed, 1) != 0)
                return;
            try
            {
                c.Socket.Shutdown(SocketShutdown.Both);
            }
            catch (SocketException)
            {
            }
            Sdk.Unregister(c.Handle);
            c.Socket.Close();
            Sdk.Fire(() => OnClose?.Invoke(c.Id, op, errorCode));
            lock (sync)
                conns.Remove(c.Id);
        }
    }
}
