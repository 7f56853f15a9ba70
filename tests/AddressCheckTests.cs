/*
 * Checks DataWOL.TEST against accepted and refused MAC, address, mask and port values, comparing
 * each refusal's message exactly. It then runs DoWork on a device with one refused address and one
 * unreachable address, and reads the status each one gets. DoWork finishes on other threads, so
 * the test waits through WakeTests.WaitForSends before reading any status.
 */
using System;
using Xunit;

namespace WOL.Tests
{
    /// <summary>The Address prompt's OK (DataWOL.TEST) and the checks that DoWork runs before it sends.</summary>
    public class AddressCheckTests
    {
        [Theory]
        [InlineData("0123456789AB", "127.0.0.1", "255.255.255.0")]
        [InlineData("01-23-45-67-89-AB", "127.0.0.1", "255.255.255.0")]
        [InlineData("01:23:45:67:89:ab", "127.0.0.1", "255.255.255.0")]
        [InlineData("01.23.45.67.89.AB", "127.0.0.1", "255.255.255.0")]
        [InlineData("01-23-45-67-89-AB", "127.0.0.1", null)]
        [InlineData("01-23-45-67-89-AB", "localhost.example", null)]
        public void TestAcceptsGoodAddresses(string mac, string address, string mask)
        {
            // Passes if TEST returns without throwing. The rows show that a MAC may be 12 bare hex
            // digits, or 17 characters with one separator ('-', ':' or '.') in either case, and
            // that a host name is accepted only when no mask is given.
            new DataWOL() { MAC = mac, Address = address, SubNetMask = mask, Port = "9" }.TEST();
        }

        [Theory]
        [InlineData("", "127.0.0.1", "255.0.0.0", "9", "MAC is incorrect")]
        [InlineData("01-23-45-67-89", "127.0.0.1", "255.0.0.0", "9", "12 or 17 haxa characters need")]
        [InlineData("01-23:45-67:89-AB", "127.0.0.1", "255.0.0.0", "9", "MAC is incorrect")]
        [InlineData("01-23-45-67-89-ZX", "127.0.0.1", "255.0.0.0", "9", "MAC is incorrect\nValue ZX")]
        [InlineData("01-23-45-67-89-AB", " ", "255.0.0.0", "9", "IP is incorrect")]
        [InlineData("01-23-45-67-89-AB", "localhost.example", "255.0.0.0", "9", "IP is incorrect")]
        [InlineData("01-23-45-67-89-AB", "127.0.0.1", "255.255.0.256", "9", "Subnet Mask is incorrect")]
        [InlineData("01-23-45-67-89-AB", "localhost", null, "9", "IP is incorrect")]
        [InlineData("01-23-45-67-89-AB", "127.0.0.1", null, "", "Port")]
        [InlineData("01-23-45-67-89-AB", "127.0.0.1", null, "0", "Port is incorrect\nrange: 1 - 65535")]
        [InlineData("01-23-45-67-89-AB", "127.0.0.1", null, "65536", "Port is incorrect\nrange: 1 - 65535")]
        [InlineData("01-23-45-67-89-AB", "127.0.0.1", null, "nine", "Port is incorrect\nrange: 1 - 65535")]
        public void TestRefusesBadAddresses(string mac, string address, string mask, string port, string message)
        {
            DataWOL d = new DataWOL() { MAC = mac, Address = address, SubNetMask = mask, Port = port };
            // ThrowsAny accepts any exception type, so only the message is held fixed, line breaks
            // included; for example, port "0" must give "Port is incorrect\nrange: 1 - 65535".
            Assert.Equal(message, Assert.ThrowsAny<Exception>(() => d.TEST()).Message);
        }

        [Fact]
        public void DoWorkReportsRefusalsAndFailedSends()
        {
            ItemViewModel device = new ItemViewModel();
            // The first pair, zz, is not hex, so TEST refuses this address before anything is
            // sent.
            DataWOL refused = new DataWOL() { MAC = "zz-23-45-67-89-AB", Address = "127.0.0.1", Port = "9" };
            DataWOL unknownHost = new DataWOL() { MAC = "01-23-45-67-89-AB", Address = "nohost.invalid", Port = "9" };
            device.Data.Add(refused);
            device.Data.Add(unknownHost);

            device.DoWork();
            WakeTests.WaitForSends(device);

            Assert.Equal("Fail", refused.StatusToString);
            // A refusal's status text is TEST's message after the "Click to retry\nDetails: "
            // prefix.
            Assert.Equal("Click to retry\nDetails: MAC is incorrect\nValue zz", refused.StatusToError);
            Assert.Equal("Fail", unknownHost.StatusToString);
            // The name does not resolve, so the send fails; only the SocketError name is checked,
            // not the full text.
            Assert.Contains("HostNotFound", unknownHost.StatusToError);

            device.ResetStatus();
            Assert.All(device.Data, d => Assert.Equal("", d.StatusToString));
        }
    }
}
