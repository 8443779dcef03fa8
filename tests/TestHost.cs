using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene, default settings and no user; a server, when asked for,
/// serves the given data.
/// </summary>
public abstract class TestHost : IDisposable
{
	protected GameServer server;

	protected TestHost()
	{
		EngineLoop.Clear();
		PlayerPrefsManager.RemovePlayerPrefs();
		Application.platform = RuntimePlatform.WindowsEditor;
		User.myInfo = null;
		AN_4Game.calls.Clear();
		UnitTable.LoadTable();
		UnitGrowthTable.LoadTable();
		StageTable.LoadTable();
		ItemTable.LoadTable();
		ProductTable.LoadTable();
	}

	protected void Serve(string data)
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file, data.Replace('\'', '"'));
		server = Program.StartServer(file);
	}

	// Points the game at a port nothing listens on.
	protected static void Unreachable()
	{
		SA_Singleton<Manager4Game>.Instance.SetServerURL("http://127.0.0.1:9/");
	}

	protected static T[] Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectsOfType<T>();
	}

	public void Dispose()
	{
		if (server != null)
			server.Stop();
	}
}
