// Stand-in for the game's server: answers every POST with the user and other players from its
// data file and keeps no game rules, but for one: a product purchase whose transactionId is empty
// or null is refused as unpaid. Paths listed under "errors" answer that error (a list of
// messages answers a list).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer
{
	HttpListener m_listener = new HttpListener();
	JsonObject m_data;

	public string prefix { get; private set; }
	public List<string> requests = new List<string>();

	public static GameServer Start(string prefix, string dataFile)
	{
		GameServer server = new GameServer();
		server.prefix = prefix;
		server.m_data = JsonNode.Parse(File.ReadAllText(dataFile)).AsObject();
		server.m_listener.Prefixes.Add(prefix);
		server.m_listener.Start();
		new Thread(server._Serve) { IsBackground = true }.Start();
		return server;
	}

	public void Stop()
	{
		m_listener.Close();
	}

	void _Serve()
	{
		while (m_listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = m_listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			_Answer(context);
		}
	}

	void _Answer(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath;
		string body = new StreamReader(context.Request.InputStream).ReadToEnd();
		lock (requests)
			requests.Add(path + " " + body);

		JsonObject reply;
		JsonObject errors = m_data["errors"] as JsonObject;
		JsonObject request = body.Length > 0 ? JsonNode.Parse(body) as JsonObject : null;
		if (errors != null && errors.ContainsKey(path))
			reply = _Error(1, errors[path]);
		else if (path == "/product/buy" && request != null && request.ContainsKey("transactionId") && string.IsNullOrEmpty((string)request["transactionId"]))
			reply = _Error(2, JsonValue.Create("unpaid"));
		else
		{
			JsonObject user = m_data["user"].DeepClone().AsObject();
			user["class"] = "user";
			reply = new JsonObject { ["success"] = true, ["status"] = 0, ["entities"] = new JsonArray(user), ["users"] = m_data["users"] == null ? new JsonArray() : m_data["users"].DeepClone() };
			if (context.Request.Cookies["session"] == null)
				context.Response.AppendHeader("Set-Cookie", "session=" + Guid.NewGuid().ToString("N") + "; Path=/");
		}
		byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString());
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	// A list of messages in the data file answers a list of errors.
	static JsonObject _Error(int status, JsonNode message)
	{
		JsonNode error = new JsonObject { ["message"] = message.DeepClone() };
		if (message is JsonArray)
		{
			error = new JsonArray();
			foreach (JsonNode item in (JsonArray)message)
				((JsonArray)error).Add(new JsonObject { ["message"] = item.DeepClone() });
		}
		return new JsonObject { ["success"] = false, ["status"] = status, ["error"] = error };
	}

	// GameServer <prefix> <data file>: serves until stopped.
	static void Main(string[] args)
	{
		string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8600/";
		string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "server-data.json");
		Start(prefix, dataFile);
		Console.WriteLine("Game server stand-in on " + prefix);
		Thread.Sleep(Timeout.Infinite);
	}
}
