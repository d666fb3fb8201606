/*
 * Subclasses TcpListener to expose whether its listening socket is bound.
 */
using System.Net.Sockets;
using System.Net;

namespace FAST
{

    // Classe TcpListener diversa, contenente più informazioni
    public class FASTTcpListener : TcpListener
    {
        public FASTTcpListener(IPEndPoint localEP)
            : base(localEP)
        {
        }

        public FASTTcpListener(IPAddress localaddr, int port)
            : base(localaddr, port)
        {
        }

        public bool IsBound
        {
            // Reads the protected Server socket, so callers can check binding without reaching
            // into the listener's socket.
            get { return base.Server.IsBound; }
        }
    }

}
