/*
 * Same as the info popup: only the popup type is stored, and every text, icon and callback
 * argument is discarded.
 */
using System;
using UnityEngine;

public class EFCRewardPopup : EarthKeeperPopupUI
{
	public override void SetPopupInfo(EarthKeeperPopupUI.PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", Action okAction = null, Action cancelAction = null)
	{
		this.m_popupType = popupType;
	}
}
