// Stand-in for the Windows Phone runtime's UDP send: the phone's Socket.SendToAsync takes a
// DnsEndPoint and a BufferList, which .NET refuses. This one resolves the host, sends the joined
// buffers with UdpClient with broadcast allowed (as the phone allows it), sets SocketError from the
// outcome and raises Completed. It shadows the framework's types in the app's classes only.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace System.Net.Sockets
{
    internal class SocketAsyncEventArgs : EventArgs
    {
        public EndPoint RemoteEndPoint { get; set; }
        public IList<ArraySegment<byte>> BufferList { get; set; }
        public SocketError SocketError { get; set; }
        public event EventHandler<SocketAsyncEventArgs> Completed;

        internal void OnCompleted(object sender)
        {
            EventHandler<SocketAsyncEventArgs> completed = Completed;
            if (completed != null) completed(sender, this);
        }
    }

    internal class Socket
    {
        private readonly AddressFamily addressFamily;

        public Socket(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType)
        {
            this.addressFamily = addressFamily;
        }

        /// <summary>Always completes later, through Completed; returns true as a pending send.</summary>
        public bool SendToAsync(SocketAsyncEventArgs e)
        {
            Task.Run(() =>
            {
                try
                {
                    DnsEndPoint remote = (DnsEndPoint)e.RemoteEndPoint;
                    IPAddress address = Dns.GetHostAddresses(remote.Host).FirstOrDefault(a => a.AddressFamily == addressFamily);
                    if (address == null)
                        throw new SocketException((int)SocketError.HostNotFound);
                    byte[] data = e.BufferList.SelectMany(b => b).ToArray();
                    using (UdpClient client = new UdpClient(addressFamily))
                    {
                        client.EnableBroadcast = true;
                        client.Send(data, data.Length, new IPEndPoint(address, remote.Port));
                    }
                    e.SocketError = SocketError.Success;
                }
                catch (SocketException ex)
                {
                    e.SocketError = ex.SocketErrorCode;
                }
                e.OnCompleted(this);
            });
            return true;
        }
    }
}
