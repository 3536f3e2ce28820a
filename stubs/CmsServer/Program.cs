// Stands in for the company's CMS, portal and licence servers: CmsServer <port> [dataDir] serves on 127.0.0.1 until stopped.
using (CmsServer.Server.Start(int.Parse(args[0]), args.Length > 1 ? args[1] : null))
{
    Console.WriteLine("CMS stand-in on http://127.0.0.1:" + args[0]);
    Thread.Sleep(Timeout.Infinite);
}
