/*
 * Sends game requests over HTTP and folds the user data they return into the client. JSON.post
 * serialises the body and posts it through HttpManager to BASE_URL plus a path. It then parses the
 * reply and, before calling back, creates or updates User.myInfo from each entity whose class is
 * user. HttpManager holds one shared client with its own cookie handling, reading the session
 * cookie from PlayerPrefsManager and writing it back there.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using UnityEngine;

public static class Config
{
	public static string BASE_URL = "https://api.game.example";

	public const string URL_ENTITY = "/entity";
	public const string URL_MISSION_ACCEPT = "/mission/accept";
	public const string URL_MESSAGE_ACCEPT = "/message/accept";
	public const string URL_PRODUCT_BUY = "/product/buy";
	public const string URL_PRODUCT_COUPON = "/product/coupon";
	public const string URL_FRIEND_SUGGEST = "/friend/suggest";
	public const string URL_FRIEND_SOCIAL = "/friend/social";
	public const string URL_FRIEND_FIND = "/friend/find";
}

public class Aes
{
	// Bodies go as plain JSON.
	public enum Type
	{
		Default
	}
}

/// <summary>
/// Posts to the game server with the stored session cookie and keeps the one it sets.
/// </summary>
public static class HttpManager
{
	public enum HttpStatus
	{
		Ok,
		Error
	}

	/// <summary>
	/// The handler's cookie store is off, so cookies are handled by hand. A request waits at most
	/// 10 seconds.
	/// </summary>
	static HttpClient s_client = new HttpClient(new HttpClientHandler() { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(10) };

	public static HttpStatus Post(string path, string body, out string reply)
	{
		reply = null;
		try
		{
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, Config.BASE_URL.TrimEnd('/') + path);
			request.Content = new StringContent(body, Encoding.UTF8, "application/json");
			if (PlayerPrefsManager.isValidCookieInfo())
				request.Headers.Add("Cookie", PlayerPrefsManager.GetCookieInfo());
			HttpResponseMessage response = s_client.Send(request);
			IEnumerable<string> cookies;
			if (response.Headers.TryGetValues("Set-Cookie", out cookies))
			{
				foreach (string cookie in cookies)
					PlayerPrefsManager.SetCookieInfo(cookie.Split(';')[0]);
			}
			// A non-success status returns Error and leaves reply null.
			if (!response.IsSuccessStatusCode)
				return HttpStatus.Error;
			reply = response.Content.ReadAsStringAsync().Result;
			return HttpStatus.Ok;
		}
		catch (Exception e)
		{
			// Any thrown error, timeout included, is logged with the path and reported as Error.
			Debug.LogWarning(path + " : " + e.Message);
			return HttpStatus.Error;
		}
	}
}

public static class JSON
{
	public delegate void CallbackJSON(HttpManager.HttpStatus status, JSONObject data);

	/// <summary>
	/// Sends the body and hands the reply on; the user entities it carries land in User.myInfo
	/// first. A failed request calls back with Error and an empty object.
	/// </summary>
	public static void post(string url, Dictionary<string, object> body, CallbackJSON callBack, Aes.Type type = Aes.Type.Default, bool b = false)
	{
		string reply;
		HttpManager.HttpStatus status = HttpManager.Post(url, JsonSerializer.Serialize(body), out reply);
		// Starts as an empty object, so a failed request still gives callers a non-null object
		// whose getters return defaults.
		JSONObject data = new JSONObject("{}");
		if (status == HttpManager.HttpStatus.Ok)
		{
			try
			{
				data = new JSONObject(reply);
			}
			catch (Exception)
			{
				// A reply that is not a JSON object fails to parse, which turns the status to
				// Error and leaves data empty.
				status = HttpManager.HttpStatus.Error;
			}
		}
		List<JSONObject> entities = data.GetJSONList("entities");
		if (entities != null)
		{
			foreach (JSONObject entity in entities)
			{
				if (entity.GetString("class") != "user")
					continue;
				// The first user entity creates User.myInfo and later ones update it, so the
				// callback already sees the new state.
				if (User.myInfo == null)
					User.myInfo = new User(entity);
				else
					User.myInfo.Update(entity);
			}
		}
		if (callBack != null)
			callBack(status, data);
	}
}
