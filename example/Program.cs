using System;
using System.Linq;
using System.Threading;

namespace WOL.Example
{
    /// <summary>
    /// Does the phone's part of the wake job on this machine: each argument is one address of one
    /// device, MAC,address,port[,mask] (a mask makes it a LAN address), sent as SEND PACKET! does.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: MAC,address,port[,mask] ...");
                return 2;
            }
            ItemViewModel device = new ItemViewModel() { Name = "device", ID = DateTime.Now.Ticks, Image = "/Img/img0.png" };
            foreach (string arg in args)
            {
                string[] parts = arg.Split(',');
                device.Data.Add(new DataWOL()
                {
                    MAC = parts[0],
                    Address = parts.Length > 1 ? parts[1] : null,
                    Port = parts.Length > 2 ? parts[2] : null,
                    SubNetMask = parts.Length > 3 ? parts[3] : null
                });
            }

            device.DoWork();
            while (device.Data.Any(d => d.StatusToIsIndet))
                Thread.Sleep(50);

            foreach (DataWOL d in device.Data)
                Console.WriteLine(d.Address + ": " + d.StatusToString + "\n" + d.StatusToError + "\n");
            return device.Data.All(d => d.StatusToString == "OK") ? 0 : 1;
        }
    }
}
