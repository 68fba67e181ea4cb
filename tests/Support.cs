// Test support: the one engine world all tests share, set up once – a temporary persistent folder,
// the backend stand-in on loopback, the start's scenes – and a record of what the engine prints.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using StandIn.Servers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Support {
	public static readonly List<string> Output = new List<string>();

	[ModuleInitializer]
	internal static void Init() {
		Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "standin-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("STANDIN_SERVER", new BackendServer().Start());
		Scenes.Register();
		Host.OnOutput = line => {
			lock (Output) Output.Add(line);
		};
	}

	// Loads a scene as the start does, from a fresh start of the app, and lets it run; the record
	// starts empty. An unknown name gives an empty scene for tests that build their own objects.
	// What the last test left pending (native callbacks, requests) arrives before the record starts.
	public static void Load(string scene, float seconds = 1) {
		Host.LoadScene("Empty");
		Host.Run(0.1f);
		UnitySecurity.isPurchased = false;
		SWMain.locked = false;
		FlipGameScene.menuState = MenuState.none;
		PayInfo.Info = null;
		AuthInfo.Info = null;
		AppPrefs.DeleteAll();
		Host.Online = true;
		Output.Clear();
		Host.LoadScene(scene);
		Host.Run(seconds);
	}

	public static void Do(params string[] commands) {
		foreach (string command in commands) Commands.Run(command);
	}

	public static bool Printed(string part) {
		lock (Output) return Output.Exists(line => line.Contains(part));
	}

	public static int Count(string part) {
		lock (Output) return Output.FindAll(line => line.Contains(part)).Count;
	}
}
