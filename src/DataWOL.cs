/*
 * Holds one wake target's MAC, address, port and subnet mask as bindable properties, and sends a
 * Wake-on-LAN magic packet to it over UDP while reporting progress through status properties.
 * DoWork sets the status to sending and calls NewWakeUp. NewWakeUp checks every field, throws on
 * the first bad one, then builds the packet and starts an asynchronous send. DoWork turns a thrown
 * exception into FAIL, and the send's completion callback sets OK or FAIL on the UI dispatcher.
 * ChangeState sets status and error together, announces the four derived StatusTo… properties, and
 * starts a short timer that re-announces StatusToIsIndet. TEST reuses the same checks without
 * sending.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Net;
using System.Net.Sockets;
using System.Windows.Threading;

namespace WOL
{
    /// <summary>
    /// Informacje wewnętrzne
    /// </summary>
    public class DataWOL : ViewModel
    {
        /// <summary>
        /// Drives every StatusTo… property; none is the default value and also the value after
        /// ResetStatus.
        /// </summary>
        private enum Status
        {
            none,
            sending,
            OK,
            FAIL
        }

        private string _mac;
        private string _address;
        private string _port;
        private string _subnet;

        private Status _status; 
        /// <summary>
        /// Error text for the current status, or null when there is none; StatusToError appends it
        /// only for OK and FAIL.
        /// </summary>
        private string _error;

        /// <summary>
        /// MAC 
        /// </summary>
        public string MAC { get { return _mac; } set { if (value != _mac) { _mac = value; NotifyPropertyChanged("MAC"); } } }
        /// <summary>
        /// IP lub Adres Domenowy
        /// </summary>
        public string Address { get { return _address; } set { if (value != _address) { _address = value; NotifyPropertyChanged("Address"); } } }
        /// <summary>
        /// Port
        /// </summary>
        public string Port { get { return _port; } set { if (value != _port) { _port = value; NotifyPropertyChanged("Port"); } } }
        /// <summary>
        /// Maska
        /// </summary>
        public string SubNetMask { get { return _subnet; } set { if (value != _subnet) { _subnet = value; NotifyPropertyChanged("SubNetMask"); } } }

        /// <summary>
        /// Returns to none and clears the error without raising any property-change notification,
        /// unlike ChangeState.
        /// </summary>
        public void ResetStatus()
        { 
            _status = Status.none;
            _error = null;
        }

        /// <summary>
        /// True only while a send is in progress; it is re-announced on each timer tick.
        /// </summary>
        public bool StatusToIsIndet
        {
            get
            {
                if (_status == Status.sending)
                    return true;
                else
                    return false;
            }
        }

        public string StatusToString
        {
            get
            {
                switch (_status)
                {
                    case Status.none:
                        return "";
                    case Status.OK:
                        return "OK";
                    case Status.FAIL:
                        return Strings.Fail;
                    case Status.sending:
                        return Strings.Sending;
                    default:
                        throw new MyException("error X001");
                }
            }
        }

        public Brush StatusToBrush
        {
            get
            {
                // OK is green and FAIL is red; none and sending use the application's
                // PhoneForegroundBrush resource. A new brush is created on each get.
                if (_status == Status.OK)
                    return new SolidColorBrush(Colors.Green);
                else if (_status == Status.FAIL)
                    return new SolidColorBrush(Colors.Red);
                else
                    return (Brush)Application.Current.Resources["PhoneForegroundBrush"];
            }
        }

        public string StatusToError
        {
            get
            {
                // After ChangeState(Status.OK) the error is null, and concatenating null adds
                // nothing, so the result is the TapToR text followed by a newline and a space.
                if (_status == Status.OK)
                    return Strings.TapToR + "\n " + _error;
                else if (_status == Status.FAIL)
                {
                    // A FAIL that carries a socket error or an exception message adds a Details
                    // line; a FAIL with a null error keeps only the TapToR line.
                    if (_error != null)
                        return Strings.TapToR + "\n" + Strings.Details + " " + _error;
                    else
                        return Strings.TapToR + "\n ";
                }
                // Both none and sending give a blank two-line text.
                return " \n ";
            }
        }

        private void ChangeState(Status st, string err = null)
        {
            try
            {
                // Status and error are set before the notifications, so bound readers see the new
                // pair together.
                _status = st;
                _error = err;

                NotifyPropertyChanged("StatusToIsIndet");
                NotifyPropertyChanged("StatusToString");
                NotifyPropertyChanged("StatusToBrush");
                NotifyPropertyChanged("StatusToError");

                //start DispatcherTimer, dla StatusToIsIndet = true
                if (timer == null)
                {
                    // A timer starts on every state change when none is running. For OK or FAIL,
                    // its first tick 300 ms later finds the status is not sending and stops it.
                    timer = new DispatcherTimer();
                    timer.Interval = new TimeSpan(0, 0, 0, 0, 300);
                    timer.Tick += new EventHandler(t_Tick);
                    timer.Start();
                }
            }
            catch (Exception) { }
        }

        DispatcherTimer timer;
        void t_Tick(object sender, EventArgs e)
        {
            NotifyPropertyChanged("StatusToIsIndet");
            // Once the send is over, the timer stops; the next ChangeState starts a new one.
            if (!StatusToIsIndet)
            {
                timer.Stop();
                timer = null;
            }
        }

        /// <summary>
        /// Metoda pierwsza do głównej pracy
        /// </summary>
        public void DoWork()
        {
            try
            {
                // The " \n " error set here is not shown, because StatusToError returns its own
                // blank text while sending.
                ChangeState(Status.sending, " \n ");
                // NewWakeUp throws on any invalid field before a send starts, so validation errors
                // reach the catch below; socket errors arrive later through DoWork_Completed.
                NewWakeUp(MAC, Address, Port, SubNetMask);
            }
            catch (Exception ex1)
            {
                // An empty message is stored as null, so StatusToError leaves out the Details
                // line.
                if (!string.IsNullOrEmpty(ex1.Message))
                    ChangeState(Status.FAIL, ex1.Message);
                else
                    ChangeState(Status.FAIL, null);
            }
        }

        /// <summary>
        /// callback zakończenia wysyłania pakietu
        /// </summary>
        private void DoWork_Completed(object sender, SocketAsyncEventArgs e)
        {
            // Completed can be raised off the UI thread, so the state change is queued on the
            // dispatcher that owns the bound properties.
            Deployment.Current.Dispatcher.BeginInvoke(() => // invoke
            {
                if (e.SocketError == SocketError.Success)
                    ChangeState(Status.OK);
                else
                    ChangeState(Status.FAIL, e.SocketError.ToString());
            });
        }

        /// <summary>
        /// metoda do testowania MAC i ADDRESS
        /// </summary>
        public void TEST()
        {
            // Runs the full checks with isTEST true, so it returns before any packet is built.
            // Invalid data reaches the caller as an exception, not as a FAIL status.
            NewWakeUp(MAC, Address, Port, SubNetMask, true);
        }

        private IPAddress GetBroadcastAddress(IPAddress address, IPAddress subnetMask)
        {
            byte[] ipAdressBytes = address.GetAddressBytes();
            byte[] subnetMaskBytes = subnetMask.GetAddressBytes();

            // An IPv4 address with an IPv4 mask gives 4 bytes against 4; mixing IPv4 and IPv6
            // gives 4 against 16 and throws.
            if (ipAdressBytes.Length != subnetMaskBytes.Length)
                throw new ArgumentException(Strings.ErrorLeng);

            byte[] broadcastAddress = new byte[ipAdressBytes.Length];
            for (int i = 0; i < broadcastAddress.Length; i++)
            {
                broadcastAddress[i] = (byte)(ipAdressBytes[i] | (subnetMaskBytes[i] ^ 255));
            }
            return new IPAddress(broadcastAddress);
        }

        /// <summary>
        /// can throw exception
        /// if (isTEST == TRUE) just check a data
        /// </summary>
        private void NewWakeUp(string macAddress, string IpOrHost, string port, string subnetMask, bool isTEST = false)
        {
            if (string.IsNullOrWhiteSpace(macAddress))
                throw new Exception(Strings.ErrorMac);

            // Magic packet layout: 6 bytes of 0xFF followed by 16 copies of the 6-byte MAC, 17 * 6
            // = 102 bytes.
            byte[] packet = new byte[17 * 6];

            for (int i = 0; i <= 5; i++)                         //wypelnienie pakietu
                packet[i] = 0xff;

            string[] macBytes = null;

            macAddress = macAddress.Trim();

            // A 17-character MAC is six hex pairs with five separators. The first separator found
            // decides the split, so mixed separators give a part count other than 6 and fail the
            // check below.
            if (macAddress.Length == 17)                           //parsowanie MAC
            {
                if (macAddress.Contains("-"))
                    macBytes = macAddress.Split('-');
                else if (macAddress.Contains(":"))
                    macBytes = macAddress.Split(':');
                else if (macAddress.Contains("."))
                    macBytes = macAddress.Split('.');
                else
                    throw new Exception(Strings.ErrorMac + "\n\n" + Strings.ErrorMac2 + "\n01-23-45-AB-CD-EF\n01:23:45:AB:CD:EF\n01.23.45.AB.CD.EF\n012345ABCDEF");
            }
            else if (macAddress.Length == 12)
            {
                // A 12-character MAC is cut into six two-character pairs, so "012345ABCDEF" gives
                // 01, 23, 45, AB, CD and EF.
                macBytes = new string[6];
                for (int i = 0; i < 6; i++)
                    macBytes[i] = macAddress.Substring(i * 2, 2);                   //bez splitów 
            }
            else
                throw new Exception(Strings.ErrorMacLen);

            if (macBytes.Length != 6)
                throw new Exception(Strings.ErrorMac);

            byte[] macBytes2 = new byte[6];      //parsowanie czy MAC ma sens

            for (int i = 0; i < 6; i++)
            {
                try
                {
                    // Each pair is parsed as hexadecimal; a pair that is not hex is rethrown with
                    // the offending text appended.
                    macBytes2[i] = System.Convert.ToByte(macBytes[i], 16);
                }
                catch (Exception)
                {
                    throw new Exception(Strings.ErrorMac + "\n" + Strings.Value + " " + macBytes[i]);
                }
            }

            if (string.IsNullOrWhiteSpace(IpOrHost))
                throw new Exception(Strings.ErrorIp);

            // With a mask, the address must be a literal IP, and the packet goes to that subnet's
            // broadcast address; without a mask, a host name or an IP is allowed, with a dot in it.
            if (!string.IsNullOrWhiteSpace(subnetMask))
            {
                #region //OBLICZ BROADCAST
            IPAddress IpOrHostIP;
            IPAddress SubIP;
            try
            {
                //spróbuj uzyskać prawidłowy adres IP
                IpOrHostIP = IPAddress.Parse(IpOrHost);
            }
            catch
            {
                //jak dojdzie do tego to albo sama zmienna była pusta, albo jest w bledzie
                throw new MyException(Strings.ErrorIp);
            }
            try
            {
                //spróboj uzyskac prawidłową maskę igp
                SubIP = IPAddress.Parse(subnetMask);
            }
            catch
            {
                //jak dojdzie do tego to albo sama zmienna była pusta, albo jest w bledzie
                throw new MyException(Strings.ErrorSub);
            }
            // IpOrHost is replaced by the broadcast address, which becomes the send destination.
            IpOrHost = GetBroadcastAddress(IpOrHostIP,SubIP).ToString();
                //adres broadcast
                #endregion
            }
            else
            {
                #region //ZWYKŁY ADRES
            // A plain address must contain a dot, and Uri.CheckHostName must recognise it as a DNS
            // name or an IP, so a dotless name such as localhost is rejected.
            if (!IpOrHost.Contains(".") ||
                (Uri.CheckHostName(IpOrHost) == UriHostNameType.Unknown))
            {
                    throw new Exception(Strings.ErrorIp);
            }
                #endregion
            }

            if (string.IsNullOrWhiteSpace(port))
                throw new Exception(Strings.Port);

            int _port = 0;
            // A failed parse leaves _port at 0, so non-numeric text ends in the range error below.
            int.TryParse(port,out _port);

            if (_port < 1 || _port > 65535)
                throw new Exception(Strings.ErrorPort + "\nrange: 1 - 65535");

            // TEST returns here, after every check has passed.
            if (isTEST)
                return;

            // The MAC copies start after the six 0xFF bytes. Copy i fills bytes 6 + i * 6 through
            // 11 + i * 6, so the last copy ends at byte 101.
            int cursor = 6;

            for (int i = 0; i < 16; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    packet[cursor + i * 6 + j] = macBytes2[j];
                }
            }

                List<ArraySegment<byte>> buffers = new List<ArraySegment<byte>>();
                buffers.Add(new ArraySegment<byte>(packet));

                SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();
                // DnsEndPoint takes either the broadcast IP string or a host name as the
                // destination.
                socketEventArg.RemoteEndPoint = new DnsEndPoint(IpOrHost, _port);
                socketEventArg.BufferList = buffers;
                socketEventArg.Completed += new EventHandler<SocketAsyncEventArgs>(DoWork_Completed);

                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                socket.SendToAsync(socketEventArg);      //send to
        }
    }
}
