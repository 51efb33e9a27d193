// Stand-in for the HP-Socket C# wrapper, over System.Net.Sockets: result and error enums,
// the socket-option helper and the socket handle registry.
using System;
using System.Collections.Concurrent;
using System.Net.Sockets;

namespace HPSocketCS
{
    /// <summary>
    /// What an event handler returns. Error closes the connection the event belongs to.
    /// </summary>
    public enum HandleResult
    {
        Ok,
        Ignore,
        Error,
    }

    /// <summary>
    /// The operation during which a connection was closed.
    /// </summary>
    public enum SocketOperation
    {
        Unknown,
        Accept,
        Connect,
        Send,
        Receive,
        Close,
    }

    /// <summary>
    /// Error code of the last failed call (ErrorCode of TcpServer and TcpClient).
    /// </summary>
    public enum SocketError
    {
        Ok,
        IllegalState,
        InvalidParam,
        SocketBind,
        SocketListen,
        ConnectServer,
        DataSend,
    }

    public static class Sdk
    {
        // Handle -> socket, for the calls that take a raw socket handle.
        private static readonly ConcurrentDictionary<IntPtr, Socket> sockets = new ConcurrentDictionary<IntPtr, Socket>();

        internal static IntPtr Register(Socket socket)
        {
            IntPtr handle = socket.Handle;
            sockets[handle] = socket;
            return handle;
        }

        internal static void Unregister(IntPtr handle)
        {
            sockets.TryRemove(handle, out _);
        }

        /// <summary>
        /// Sets TCP_NODELAY on the socket whose handle is given.
        /// </summary>
        public static bool SYS_SSO_NoDelay(IntPtr sock, bool noDelay)
        {
            if (!sockets.TryGetValue(sock, out Socket socket))
                return false;
            try
            {
                socket.NoDelay = noDelay;
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
        }

        /// <summary>
        /// Turns on TCP keep-alive (time and interval in ms); a time of 0 leaves it off.
        /// </summary>
        internal static void SetKeepAlive(Socket socket, uint time, uint interval)
        {
            if (time == 0)
                return;
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
            // tcp_keepalive { onoff, keepalivetime, keepaliveinterval }; not every platform takes it.
            byte[] values = new byte[12];
            BitConverter.GetBytes(1u).CopyTo(values, 0);
            BitConverter.GetBytes(time).CopyTo(values, 4);
            BitConverter.GetBytes(interval).CopyTo(values, 8);
            try
            {
                socket.IOControl(IOControlCode.KeepAliveValues, values, null);
            }
            catch (Exception)
            {
                // Plain keep-alive with the system's timing stays on.
            }
        }

        /// <summary>
        /// Calls an event handler; a handler that throws counts as Error.
        /// </summary>
        internal static HandleResult Fire(Func<HandleResult?> handler)
        {
            try
            {
                return handler() ?? HandleResult.Ok;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("HPSocketCS handler error: " + ex);
                return HandleResult.Error;
            }
        }

        /// <summary>
        /// Sends every byte; the error text on failure (code: the socket error, 0 when the socket
        /// was already closed), else null.
        /// </summary>
        internal static string SendAll(Socket socket, object sendLock, byte[] bytes, int size, out int code)
        {
            code = 0;
            try
            {
                lock (sendLock)
                {
                    int sent = 0;
                    while (sent < size)
                        sent += socket.Send(bytes, sent, size - sent, SocketFlags.None);
                }
                return null;
            }
            catch (SocketException ex)
            {
                code = (int)ex.SocketErrorCode;
                return ex.Message;
            }
            catch (ObjectDisposedException ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Receives until the link ends, one handler call per chunk; a handler's Error closes it.
        /// </summary>
        internal static void ReceiveLoop(Socket socket, Func<byte[], HandleResult> onReceive, Action<SocketOperation, int> close)
        {
            byte[] buf = new byte[8192];
            while (true)
            {
                int n;
                try
                {
                    n = socket.Receive(buf);
                }
                catch (SocketException ex)
                {
                    close(SocketOperation.Receive, (int)ex.SocketErrorCode);
                    return;
                }
                catch (ObjectDisposedException)
                {
                    close(SocketOperation.Close, 0);
                    return;
                }
                if (n == 0)
                {
                    close(SocketOperation.Close, 0);
                    return;
                }
                byte[] data = new byte[n];
                Buffer.BlockCopy(buf, 0, data, 0, n);
                if (onReceive(data) == HandleResult.Error)
                {
                    close(SocketOperation.Receive, (int)System.Net.Sockets.SocketError.ConnectionAborted);
                    return;
                }
            }
        }
    }
}
