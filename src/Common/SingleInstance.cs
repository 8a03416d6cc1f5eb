using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Keeps the program to one running copy. The running copy holds a listening socket on the
    /// loopback address, at a port made from the instance name, because named mutexes do not reach
    /// across processes under Mono; a second copy connects to it to bring its window forward.
    /// </summary>
    public static class SingleInstance
    {
        private static TcpListener _listener = null;
        private static int _port = 0;

        /// <summary>
        /// Returns false when another copy already runs. An empty name stands for the program's
        /// assembly name; unless global, the name is kept to the current user.
        /// </summary>
        public static bool Start(bool global, string name)
        {
            if (string.IsNullOrEmpty(name))
                name = Assembly.GetExecutingAssembly().GetName().Name;
            if (!global)
                name += Environment.UserName;
            int hash = 17;
            foreach (char c in name)
                hash = (hash * 31 + c) % 15000;
            _port = 50000 + hash;
            try
            {
                _listener = new TcpListener(IPAddress.Loopback, _port);
                _listener.Start();
            }
            catch (SocketException)
            {
                _listener = null;
                return false;
            }
            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start(_listener);
            return true;
        }

        private static void Listen(object listener)
        {
            try
            {
                while (true)
                {
                    ((TcpListener)listener).AcceptTcpClient().Close();
                    Form main = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
                    if (main != null)
                        main.BeginInvoke(new MethodInvoker(() =>
                        {
                            if (main.WindowState == FormWindowState.Minimized)
                                main.WindowState = FormWindowState.Normal;
                            main.BringToFront();
                            main.Activate();
                        }));
                }
            }
            catch (SocketException)
            {
            }
        }

        public static void Stop()
        {
            if (_listener != null)
                _listener.Stop();
            _listener = null;
        }

        /// <summary>
        /// Asks the running copy to bring its window forward.
        /// </summary>
        public static void Show()
        {
            try
            {
                using (TcpClient client = new TcpClient())
                    client.Connect(IPAddress.Loopback, _port);
            }
            catch (SocketException)
            {
            }
        }
    }
}
