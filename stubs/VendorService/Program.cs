// A stand-in for the vendor's web service: serves ApiClient's requests on 127.0.0.1 at the port given on the command line.
using System;
using System.Threading;

namespace VendorService
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: mono VendorService.exe PORT");
                return 2;
            }
            using (var server = new VendorServer(port))
            {
                server.Start();
                Console.WriteLine("Vendor service stand-in at " + server.Address + " (Ctrl+C stops it)");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
