// Stand-in for the HP-Socket C# wrapper, over System.Net.Sockets: the TCP client.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace HPSocketCS
{
    public static class TcpClientEvent
    {
        public delegate HandleResult OnConnectEventHandler(TcpClient sender);
        public delegate HandleResult OnHandShakeEventHandler(TcpClient sender);
        public delegate HandleResult OnSendEventHandler(TcpClient sender, byte[] bytes);
        public delegate HandleResult OnReceiveEventHandler(TcpClient sender, byte[] bytes);
        public delegate HandleResult OnCloseEventHandler(TcpClient sender, SocketOperation enOperation, int errorCode);
    }

    /// <summary>
    /// One connection at a time. Events are raised outside any lock, and the client may be
    /// connected again from its own OnClose.
    /// </summary>
    public class TcpClient
    {
        private class Link
        {
            public Socket Socket;
            public volatile bool Connected;
            public int Closed;
            public readonly object SendLock = new object();
        }

        private readonly object sync = new object();
        private Link current;

        public event TcpClientEvent.OnConnectEventHandler OnConnect;
        public event TcpClientEvent.OnHandShakeEventHandler OnHandShake;
        public event TcpClientEvent.OnSendEventHandler OnSend;
        public event TcpClientEvent.OnReceiveEventHandler OnReceive;
        public event TcpClientEvent.OnCloseEventHandler OnClose;

        /// <summary>Keep-alive idle time in ms (0 = off).</summary>
        public uint KeepAliveTime { get; set; } = 60 * 1000;
        /// <summary>Keep-alive probe interval in ms.</summary>
        public uint KeepAliveInterval { get; set; } = 20 * 1000;
        public SocketError ErrorCode { get; private set; } = SocketError.Ok;
        public string ErrorMessage { get; private set; } = string.Empty;

        private void SetError(SocketError code, string message)
        {
            ErrorCode = code;
            ErrorMessage = message;
        }

        /// <summary>
        /// Connects to address:port. With async the connect runs on a background thread and
        /// this returns true at once; the outcome comes as OnConnect/OnHandShake or OnClose.
        /// </summary>
        public bool Connect(string address, ushort port, bool async = true)
        {
            if (!IPAddress.TryParse(address, out IPAddress ip))
            {
                SetError(SocketError.InvalidParam, "bad address: " + address);
                return false;
            }
            Link link;
            lock (sync)
            {
                if (current != null)
                {
                    SetError(SocketError.IllegalState, "client already started");
                    return false;
                }
                link = new Link { Socket = new Socket(ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp) };
                current = link;
            }
            IPEndPoint remote = new IPEndPoint(ip, port);
            if (async)
            {
                new Thread(() =>
                {
                    if (ConnectLink(link, remote))
                        ReceiveLoop(link);
                }) { IsBackground = true, Name = "TcpClient" }.Start();
                return true;
            }
            if (!ConnectLink(link, remote))
                return false;
            new Thread(() => ReceiveLoop(link)) { IsBackground = true, Name = "TcpClient receive" }.Start();
            return true;
        }

        /// <summary>
        /// Closes the connection (OnClose with SocketOperation.Close, 0).
        /// </summary>
        public bool Stop()
        {
            Link link;
            lock (sync)
                link = current;
            if (link == null)
            {
                SetError(SocketError.IllegalState, "client not started");
                return false;
            }
            CloseLink(link, SocketOperation.Close, 0);
            return true;
        }

        public bool Send(byte[] bytes, int size)
        {
            Link link;
            lock (sync)
                link = current;
            if (link == null || !link.Connected)
            {
                SetError(SocketError.IllegalState, "client not connected");
                return false;
            }
            string error = Sdk.SendAll(link.Socket, link.SendLock, bytes, size, out int code);
            if (error != null)
            {
                SetError(SocketError.DataSend, error);
                if (code != 0)
                    CloseLink(link, SocketOperation.Send, code);
                return false;
            }
            byte[] data = new byte[size];
            Buffer.BlockCopy(bytes, 0, data, 0, size);
            Sdk.Fire(() => OnSend?.Invoke(this, data));
            return true;
        }

        private bool ConnectLink(Link link, IPEndPoint remote)
        {
            try
            {
                link.Socket.Connect(remote);
                Sdk.SetKeepAlive(link.Socket, KeepAliveTime, KeepAliveInterval);
            }
            catch (SocketException ex)
            {
                SetError(SocketError.ConnectServer, ex.Message);
                CloseLink(link, SocketOperation.Connect, (int)ex.SocketErrorCode);
                return false;
            }
            catch (ObjectDisposedException)
            {
                // Stopped while connecting; Stop already raised OnClose.
                return false;
            }
            link.Connected = true;
            if (Sdk.Fire(() => OnConnect?.Invoke(this)) == HandleResult.Error
                || Sdk.Fire(() => OnHandShake?.Invoke(this)) == HandleResult.Error)
            {
                CloseLink(link, SocketOperation.Connect, (int)System.Net.Sockets.SocketError.ConnectionAborted);
                return false;
            }
            return true;
        }

        private void ReceiveLoop(Link link)
        {
            Sdk.ReceiveLoop(link.Socket, data => Sdk.Fire(() => OnReceive?.Invoke(this, data)), (op, code) => CloseLink(link, op, code));
        }

        // Closes the socket and raises OnClose, once per link. The client is free for a new
        // Connect before OnClose runs.
        private void CloseLink(Link link, SocketOperation op, int errorCode)
        {
            if (Interlocked.Exchange(ref link.Closed, 1) != 0)
                return;
            link.Connected = false;
            lock (sync)
            {
                if (current == link)
                    current = null;
            }
            try
            {
                link.Socket.Shutdown(SocketShutdown.Both);
            }
            catch (SocketException)
            {
            }
            link.Socket.Close();
            Sdk.Fire(() => OnClose?.Invoke(this, op, errorCode));
        }
    }
}
