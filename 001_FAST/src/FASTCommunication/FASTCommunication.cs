using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using FAST.FASTTelegram;

namespace FAST.FASTCommunication
{
    /// <summary>
    /// Placeholder messaging component: starting the server does nothing, and connect, disconnect
    /// and send always return true.
    /// </summary>
    public class FASTCommunication
    {
        private System.Net.Sockets.TcpClient _tcpClient;
        private System.Net.Sockets.NetworkStream _stream;
        private FASTTcpListener _tcpServer;
        public bool ClientConnected
        {
            get
            {
                // Both fields are never assigned in this class, so ClientConnected and ServerIsUp
                // stay false.
                return (_tcpClient != null && _tcpClient.Connected);
            }
        }

        public bool ServerIsUp
        {
            get
            {
                if (_tcpServer == null)
                {
                    return false;
                }
                return _tcpServer.IsBound;
            }
        }

        public string ErrorMessage;
        public bool ClientConnectionInitiated = false;

        public FASTCommunication()
        {
        }

        /// <summary>
        /// This async method has no await and completes immediately, so StartServer finishes at
        /// once without a listener.
        /// </summary>
        private async Task StartTcpServerAsync()
        {
        }

        public async Task StartServer()
        {
            await StartTcpServerAsync();
        }

        public bool ConnectToServer()
        {
            return true;
        }

        public bool DisconnectFromServer()
        {
            return true;
        }

        public bool SendMessage(string Message)
        {
            return true;
        }

        public bool SendImage(System.Drawing.Image CurrentImage)
        {
            return true;
        }
    }
}
