/*
 * Runs DoWork for two LAN addresses against two loopback listeners, then checks that each listener
 * gets the same magic packet and that each status ends as OK.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace WOL.Tests
{
    public class WakeTests
    {
        /// <summary>Waits, as the Send view does, until no address is sending.</summary>
        internal static void WaitForSends(ItemViewModel device)
        {
            // The 20-second limit keeps a stuck send from hanging the test; the caller then sees
            // whatever status is left.
            DateTime deadline = DateTime.Now.AddSeconds(20);
            while (device.Data.Any(d => d.StatusToIsIndet) && DateTime.Now < deadline)
                Thread.Sleep(20);
        }

        [Fact]
        public void DoWorkSendsTheMagicPacketToEveryLanAddress()
        {
            // Port 0 lets the system pick a free port, which is then read back and used as each
            // address's Port.
            using (UdpClient host = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.1"), 0)))
            using (UdpClient broadcast = new UdpClient(new IPEndPoint(IPAddress.Parse("127.255.255.255"), 0)))
            {
                ItemViewModel device = new ItemViewModel() { Name = "pc", ID = 1, Image = "/Img/img0.png" };
                device.Data.Add(new DataWOL() { MAC = "01-23-45-67-89-AB", Address = "127.0.0.1", SubNetMask = "255.255.255.255", Port = "" + ((IPEndPoint)host.Client.LocalEndPoint).Port });
                device.Data.Add(new DataWOL() { MAC = "01-23-45-67-89-AB", Address = "127.1.2.3", SubNetMask = "255.0.0.0", Port = "" + ((IPEndPoint)broadcast.Client.LocalEndPoint).Port });

                device.DoWork();
                WaitForSends(device);

                // Six 0xFF bytes and then the MAC sixteen times: 6 + 96 = 102 bytes.
                byte[] expected = Enumerable.Repeat((byte)0xFF, 6)
                    .Concat(Enumerable.Repeat(new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB }, 16).SelectMany(b => b)).ToArray();
                foreach (UdpClient listener in new[] { host, broadcast })
                {
                    listener.Client.ReceiveTimeout = 5000;
                    IPEndPoint from = null;
                    Assert.Equal(expected, listener.Receive(ref from));
                }
                Assert.All(device.Data, d => Assert.Equal("OK", d.StatusToString));
            }
        }
    }
}
