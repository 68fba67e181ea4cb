// The start: plays the engine's host. It starts the backend stand-in on a loopback port and points
// STANDIN_SERVER at it, loads the scene named on the command line, then reads commands from stdin,
// one a line (see Commands.cs and the README), stepping the frame clock between them.
using System;
using StandIn.Servers;
using UnityEngine;

static class Program {
	static int Main(string[] args) {
		string scene = args.Length > 0 ? args[0] : "FlipGameScene";
		Scenes.Register();
		if (Array.IndexOf(Scenes.Names, scene) < 0) {
			Console.WriteLine("unknown scene " + scene + "; scenes: " + string.Join(", ", Scenes.Names));
			return 1;
		}
		using (BackendServer server = new BackendServer()) {
			Environment.SetEnvironmentVariable("STANDIN_SERVER", server.Start());
			Host.LoadScene(scene);
			Host.Run(1);
			string line;
			while (!Host.QuitRequested && (line = Console.ReadLine()) != null) {
				Commands.Run(line);
			}
		}
		return 0;
	}
}
