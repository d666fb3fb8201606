/*
 * Carries newline-terminated UTF-8 text over a single TCP connection, either by accepting clients
 * as a server or by connecting out as a client. Both modes store the active socket and stream in
 * the same fields, so SendMessage writes to whichever connection was set last. Each connection
 * gets a background reader that passes every received line to the main form, and errors are stored
 * in ErrorMessage instead of being thrown.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using FAST.FASTTelegram;

namespace FAST.FASTCommunication
{
    /// <summary>
    /// One line per message over TCP: the server (StartServer) takes one client at a time, the client connects with
    /// ConnectToServer; the lines received go to FASTMain.ReceiveRemoteMessage.
    /// </summary>
    public class FASTCommunication
    {
        /// <summary>
        /// Shared by server and client mode; each new accept or connect overwrites it.
        /// </summary>
        private System.Net.Sockets.TcpClient _tcpClient;
        private System.Net.Sockets.NetworkStream _stream;
        private FASTTcpListener _tcpServer;
        public bool ClientConnected
        {
            get
            {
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

        /// <summary>
        /// Holds the message of the last caught exception and is never cleared here.
        /// </summary>
        public string ErrorMessage;
        public bool ClientConnectionInitiated = false;

        public FASTCommunication()
        {
        }

        /// <summary>
        /// A new client replaces the previous one; a fresh connection frees the slot of sendLogDataToClient.
        /// </summary>
        private async Task StartTcpServerAsync()
        {
            _tcpServer = new FASTTcpListener(IPAddress.Any, FASTGlobals.FASTCommunications.ListeningPort);
            _tcpServer.Start();
            // Never exits, so StartServer only completes if Start or an accept throws.
            while (true)
            {
                // The earlier client is not closed here, and its reader task keeps running.
                _tcpClient = await _tcpServer.AcceptTcpClientAsync();
                _stream = _tcpClient.GetStream();
                FASTGlobals.FASTCommunications.SlotIsAvailable = true;
                // Not awaited, so the accept loop continues while the reader runs on the thread
                // pool.
                receive(_tcpClient);
            }
        }

        private void receive(System.Net.Sockets.TcpClient Client) => Task.Run(() =>
        {
            try
            {
                StreamReader reader = new StreamReader(Client.GetStream());
                string line;
                while ((line = reader.ReadLine()) != null) FASTGlobals.MainFormCompact.ReceiveRemoteMessage(line);
            }
            catch (Exception ex) { ErrorMessage = ex.Message; }
        });

        public async Task StartServer()
        {
            await StartTcpServerAsync();
        }

        public bool ConnectToServer()
        {
            try
            {
                // Connects synchronously and throws on failure, which the catch turns into false.
                _tcpClient = new System.Net.Sockets.TcpClient(FASTGlobals.FASTCommunications.ServerAddress, FASTGlobals.FASTCommunications.ConnectingPort);
                _stream = _tcpClient.GetStream();
                ClientConnectionInitiated = true;
                receive(_tcpClient);
                return true;
            }
            catch (Exception ex) { ErrorMessage = ex.Message; return false; }
        }

        public bool DisconnectFromServer()
        {
            ClientConnectionInitiated = false;
            // Closing ends the reader loop through null or an exception; the method returns true
            // either way.
            _tcpClient?.Close();
            return true;
        }

        public bool SendMessage(string Message)
        {
            try
            {
                // A newline inside Message splits it at the receiver, so "A\nB" arrives as two
                // messages.
                byte[] bytes = Encoding.UTF8.GetBytes(Message + "\n");
                // The lock keeps concurrent sends from interleaving bytes; if nothing is
                // connected, _stream is null and the call returns false.
                lock (this) _stream.Write(bytes, 0, bytes.Length);
                return true;
            }
            catch (Exception ex) { ErrorMessage = ex.Message; return false; }
        }

        public bool SendImage(System.Drawing.Image CurrentImage)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                CurrentImage.Save(ms, ImageFormat.Png);
                // Base64 contains no newlines, so the image fits on one line, at about 4/3 of the
                // PNG size (3 bytes become 4 characters).
                return SendMessage("IMAGE " + Convert.ToBase64String(ms.ToArray()));
            }
        }
    }
}
