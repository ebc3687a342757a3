// Starts the site's stand-in: site.exe PORT PAGES_FOLDER
using System;

namespace site
{
	static class Program
	{
		static void Main(string[] args)
		{
			if (args.Length != 2) {
				Console.Error.WriteLine("usage: site.exe PORT PAGES_FOLDER");
				Environment.Exit(2);
			}
			SiteServer server = new SiteServer(int.Parse(args[0]), args[1]);
			server.Start();
			Console.WriteLine("serving " + args[1] + " on 127.0.0.1:" + server.Port);
			System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
		}
	}
}
