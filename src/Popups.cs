/*
 * Builds popups as new game objects carrying a popup component and fills them through
 * SetPopupInfo. Each static Show method opens the popup type it needs and passes title and text
 * from LangPack, plus optional actions for the buttons. Clicking a button destroys the popup's
 * object and then runs that button's action. Loading is a separate set of holder keys: the overlay
 * counts as shown while any key is registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A popup with a title, a description, an icon and up to two buttons; each button runs its
/// action and closes the popup.
/// </summary>
public class EarthKeeperPopupUI : MonoBehaviour
{
	public enum PopupType
	{
		Ok,
		OkCancel,
		Retry,
		Price,
		Effect
	}

	public UILabel titleLabel;
	public UILabel descLabel;
	public UISprite iconSprite;
	public UILabel iconLabel;

	protected PopupType m_popupType;
	public PopupType popupType { get { return m_popupType; } }

	Action m_okAction;
	Action m_cancelAction;

	public virtual void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", Action okAction = null, Action cancelAction = null)
	{
		m_popupType = popupType;
		titleLabel.text = titleText;
		descLabel.text = descText;
		iconSprite.spriteName = iconSpriteName;
		iconLabel.text = IconText;
		m_okAction = okAction;
		m_cancelAction = cancelAction;
	}

	public void OnClickOk()
	{
		DestroyObject(gameObject);
		// A null action only closes the popup.
		if (m_okAction != null) m_okAction();
	}

	public void OnClickCancel()
	{
		DestroyObject(gameObject);
		if (m_cancelAction != null) m_cancelAction();
	}

	protected static T Open<T>(Transform parent = null) where T : EarthKeeperPopupUI, new()
	{
		GameObject popup = new GameObject(typeof(T).Name);
		// With no parent, the popup sits at the scene root.
		popup.transform.parent = parent;
		return popup.AddComponent<T>();
	}

	public static void ShowPricePopup(string desc, Wealth.WealthType priceType, float price, Action okAction, Action cancelAction, Transform parent)
	{
		// The icon sprite is icon_ plus the price type's enum name. The price shows as its float
		// text, e.g. 300.
		Open<EarthKeeperPopupUI>(parent).SetPopupInfo(PopupType.Price, LangPack.Get("PopupTitle_Buy"), desc, string.Format("icon_{0}", priceType), price.ToString(), okAction, cancelAction);
	}
}

public class InfoPopup : EarthKeeperPopupUI
{
	/// <summary>
	/// closeOthers first closes the popups already open.
	/// </summary>
	public static void ShowMessagePopup(string title, string desc, bool withCancel = false, bool closeOthers = false)
	{
		if (closeOthers)
		{
			// Every open popup, of any subclass, is destroyed before the new one is made.
			foreach (EarthKeeperPopupUI popup in FindObjectsOfType<EarthKeeperPopupUI>())
				DestroyObject(popup.gameObject);
		}
		// withCancel picks OkCancel over Ok. No actions are set, so either button only closes the
		// popup.
		Open<InfoPopup>().SetPopupInfo(withCancel ? PopupType.OkCancel : PopupType.Ok, title, desc);
	}

	public static void ShowWarningPopup(string desc, bool closeOthers = false)
	{
		ShowMessagePopup(LangPack.Get("PopupTitle_Warning"), desc, false, closeOthers);
	}
}

public class ConnectErrorPopup : EarthKeeperPopupUI
{
	public static void Show()
	{
		Open<ConnectErrorPopup>().SetPopupInfo(PopupType.Ok, LangPack.Get("PopupTitle_ConnectError"), LangPack.Get("PopupDesc_ConnectError"));
	}

	// Ok retries, cancel confirms.
	public static void ShowRetryPopup(Action retryAction, Action okAction)
	{
		// The retry action is the ok action, and okAction runs on cancel.
		Open<ConnectErrorPopup>().SetPopupInfo(PopupType.Retry, LangPack.Get("PopupTitle_ConnectError"), LangPack.Get("PopupDesc_ConnectRetry"), "", "", retryAction, okAction);
	}
}

public class EffectPopup : EarthKeeperPopupUI
{
	public static void ShowPopup(string effectName, string text)
	{
		// The effect name is passed as the icon sprite name.
		Open<EffectPopup>().SetPopupInfo(PopupType.Effect, "", text, effectName);
	}
}

/// <summary>
/// The loading overlay, shown while any key holds it.
/// </summary>
public static class Loading
{
	static HashSet<string> s_keys = new HashSet<string>();

	public static bool isShow { get { return s_keys.Count > 0; } }

	/// <summary>
	/// Keys form a set: enabling the same key twice still needs only one Disable, and disabling an
	/// unknown key does nothing.
	/// </summary>
	public static void Enable(string key) { s_keys.Add(key); }
	public static void Disable(string key) { s_keys.Remove(key); }
}
