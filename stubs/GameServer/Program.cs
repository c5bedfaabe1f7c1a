// Stands in for the game's servers: starts the login, game and village server stand-in on 127.0.0.1 until Ctrl+C.
using System;
using System.IO;
using System.Threading;

namespace GameServerStandIn
{
	/// <summary>
	/// Usage: GameServer [loginPort]. Without a port it takes LoginServerPort from data/Config.dat
	/// (looked for from the working folder upwards), the file the client is pointed at; the game
	/// and village servers take the two ports after it.
	/// </summary>
	public static class Program
	{
		private const int DefaultLoginPort = 10000;

		public static int Main(string[] args)
		{
			int loginPort;
			if (args.Length > 0)
			{
				if (int.TryParse(args[0], out loginPort) == false || loginPort < 0 || loginPort > 65533)
				{
					Console.Error.WriteLine("usage: GameServer [loginPort]");
					return 2;
				}
			}
			else
			{
				loginPort = ReadConfigPort();
			}

			GameServer server = new GameServer(loginPort);
			server.Start();

			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				stop.Set();
			};
			stop.WaitOne();
			server.Stop();
			return 0;
		}

		private static int ReadConfigPort()
		{
			for (DirectoryInfo folder = new DirectoryInfo(Directory.GetCurrentDirectory()); folder != null; folder = folder.Parent)
			{
				string path = Path.Combine(folder.FullName, "data", "Config.dat");
				if (File.Exists(path) == false)
				{
					continue;
				}
				foreach (string line in File.ReadAllLines(path))
				{
					string[] pair = line.Split('=');
					int port;
					if (pair.Length == 2 && pair[0].Trim() == "LoginServerPort" && int.TryParse(pair[1].Trim(), out port))
					{
						return port;
					}
				}
				break;
			}
			return DefaultLoginPort;
		}
	}
}
