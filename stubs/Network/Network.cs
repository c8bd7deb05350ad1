// Stand-in for the game server (Steam.Network): starting the servers listens on 127.0.0.1 on Port.
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace Steam
{
    public static class Network
    {
        // The port the game server listens on; tests pick their own.
        public static int Port = 26900;

        public static string Password;

        public static TcpListener Listener;

        public static NetworkConnectionError StartServers(string _password)
        {
            if (Listener != null)
            {
                Listener.Stop();
                Listener = null;
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, Port);
            try
            {
                listener.Start();
            }
            catch (SocketException)
            {
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            Console.WriteLine("[server] listens on 127.0.0.1:" + Port);
            Listener = listener;
            Password = _password;
            return NetworkConnectionError.NoError;
        }
    }
}
