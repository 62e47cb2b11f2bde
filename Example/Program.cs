// The engine host's part: registers every scene the game loads, starts the first one and runs the typed commands.
using System;
using UnityEngine;

namespace Example
{
	static class Program
	{
		static int Main(string[] args)
		{
			Scenes.Register();
			// The game's servers' stand-in, unless GAME_SERVER_URL names a server already.
			using var servers = string.IsNullOrEmpty(Environment.GetEnvironmentVariable(Servers.LocalServer.UrlSetting)) ? Servers.LocalServer.Start() : null;
			Engine.Start(args.Length > 0 ? args[0] : Scenes.First);
			Host.Run(Console.In);
			Engine.Quit();
			return 0;
		}
	}
}
