// The example host: does the engine's part of starting the game. It starts the game server
// stand-in on loopback, signs in, loads settings and tables, fetches the user, builds the lobby
// and the world map as their scenes would hold them, steps a few frames and prints the screen.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public static class Program
{
	static void Main()
	{
		// The server and sign-in come first, so the requests made by the later steps have a URL
		// and a session to use.
		GameServer server = StartServer(Path.Combine(AppContext.BaseDirectory, "server-data.json"));
		PlayerPrefsManager.GetPlayerPrefsData();
		Manager4Game manager = SA_Singleton<Manager4Game>.Instance;
		// The screens are built only after these tables load, since their lists read the tables'
		// static data; LobbyUIManager.Refresh reads ProductTable, for example.
		UnitTable.LoadTable();
		UnitGrowthTable.LoadTable();
		StageTable.LoadTable();
		ItemTable.LoadTable();
		ProductTable.LoadTable();

		BuildLobby();
		manager.RefreshWealth(string.Empty);

		WorldMapScript map = BuildWorldMap();
		// init runs as a coroutine and only advances as frames are stepped, so the 30 steps after
		// it let it run before the screen is printed.
		EngineLoop.Step(1);
		map.StartCoroutine(map.init());
		EngineLoop.Step(30);

		PrintScreen(map);
		server.Stop();
	}

	// The stand-in on a free loopback port, with Manager4Game signed in and pointed at it.
	public static GameServer StartServer(string dataFile)
	{
		// Binding port 0 lets the system pick a free loopback port. The probe is stopped straight
		// away so the server can take that port, and the prefix is the loopback address with that
		// port and a trailing slash.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string prefix = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)probe.LocalEndpoint).Port);
		probe.Stop();
		GameServer server = GameServer.Start(prefix, dataFile);
		SA_Singleton<Manager4Game>.Instance.DebugLogin();
		SA_Singleton<Manager4Game>.Instance.SetServerURL(prefix);
		return server;
	}

	static void AddRows<T>(Component grid, int count) where T : ListObjectBase, new()
	{
		for (int i = 0; i < count; i++)
		{
			// Each row is named after its type plus its index, e.g. the third mission row is
			// MissionObject2, and is parented under the grid's transform.
			GameObject row = new GameObject(typeof(T).Name + i);
			row.transform.parent = grid.transform;
			row.AddComponent<T>();
		}
	}

	public static LobbyUIManager BuildLobby()
	{
		new GameObject("SoundManager").AddComponent<SoundManager>();
		GameObject lobby = new GameObject("Lobby");
		// The lobby stays inactive while its rows are added, so the components' Awake, which
		// registers the UI listeners, runs at SetActive(true) with the whole tree in place.
		lobby.SetActive(false);
		LobbyUIManager ui = lobby.AddComponent<LobbyUIManager>();
		AddRows<MissionObject>(ui.missionGrid, 3);
		AddRows<ProductObject>(ui.productGrid, 4);
		AddRows<RankingObject>(ui.rankingGrid, 3);
		AddRows<MessageObject>(ui.messageGrid, 2);
		lobby.SetActive(true);
		return ui;
	}

	public static WorldMapScript BuildWorldMap()
	{
		GameObject root = new GameObject("WorldMap");
		root.SetActive(false);
		WorldMapScript map = root.AddComponent<WorldMapScript>();
		for (int id = 1; id <= 6; id++)
		{
			GameObject marker = new GameObject("Stage" + id);
			marker.transform.parent = map.stageObjectsParent;
			// Markers sit 4 apart in x and alternate in height: id 1 is at (4, 5), id 2 at (8, 2)
			// and id 6 at (24, 2).
			marker.transform.position = new Vector3(4f * id, 2f + (id % 2) * 3f, 0f);
			marker.layer = LayerMask.NameToLayer("WorldMap");
			marker.AddComponent<StageObject>().stageId = id;
			marker.AddComponent<Collider>();
		}
		GameObject cloud = new GameObject("Cloud4");
		cloud.transform.parent = map.stageCloudParent;
		// Only stage 4 gets a cloud.
		cloud.AddComponent<StageCloud>().stageId = 4;
		GameObject area = new GameObject("EventArea");
		area.transform.parent = root.transform;
		area.transform.position = new Vector3(30f, 15f, 0f);
		ExtraArea extraArea = area.AddComponent<ExtraArea>();
		extraArea.eventType = EventData.EventType.StageGroup;
		extraArea.stageGroupId = 1;
		GameObject eventStage = new GameObject("Stage101");
		eventStage.transform.parent = area.transform;
		// At local zero, the event stage takes its area's position, (30, 15, 0) in the world.
		eventStage.transform.localPosition = Vector3.zero;
		StageObject eventMarker = eventStage.AddComponent<StageObject>();
		eventMarker.stageId = 101;
		extraArea.stageObject = new StageObject[] { eventMarker };
		map.extraAreas = new ExtraArea[] { extraArea };
		GameObject sky = new GameObject("SkyCloud");
		sky.transform.parent = map.skyParent;
		sky.AddComponent<CloudObject>();
		// The map is activated last, as the lobby is, so any Awake on the new components runs once
		// the whole tree is built.
		root.SetActive(true);
		return map;
	}

	static string PathOf(Transform t)
	{
		// Recurses up to the root and joins names with slashes, e.g. a label named Title under
		// MissionObject0 in Lobby gives Lobby/MissionObject0/Title.
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	static void PrintScreen(WorldMapScript map)
	{
		Console.WriteLine("== Labels");
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
		{
			// Labels with empty text are left out.
			if (label.text.Length > 0)
				Console.WriteLine("{0}: {1}", PathOf(label.transform), label.text);
		}
		Console.WriteLine("== Popups");
		foreach (EarthKeeperPopupUI popup in UnityEngine.Object.FindObjectsOfType<EarthKeeperPopupUI>())
			Console.WriteLine("{0}: {1} / {2}", popup.name, popup.titleLabel.text, popup.descLabel.text);
		Console.WriteLine("== World map");
		foreach (StageObjectBase stage in map.stageObjects.Values)
		{
			StageObject marker = (StageObject)stage;
			// The lock is checked before the clear mark, so a marker showing both prints locked.
			// The cast needs every entry of stageObjects to be a StageObject.
			Console.WriteLine("{0} at {1}: {2}", marker.name, marker.transform.position, marker.lockObj.activeSelf ? "locked" : marker.clearObj.activeSelf ? "cleared" : "open");
		}
		Console.WriteLine("selection at {0}, current stage {1}", map.selectObj.position, User.myInfo.stage.currentStageId);
		Console.WriteLine("camera at {0}, {1} pixels per meter", map.cachedCameraTransform.position, map.ingameCamera.CameraSettings.orthographicPixelsPerMeter);
	}
}
