/*
 * Switches between lock and normal icons depending on whether the user's clear stage has reached
 * 25. When a refresh sees the stage cross that threshold since the last check, it shows a one-time
 * "opened" popup. ShowUI and RefreshUI have identical bodies.
 */
using UnityEngine;

public class EFCButton : MonoBehaviour
{
	public GameObject lockIcon;

	public GameObject nomalIcon;

	/// <summary>
	/// Starts at 25, so the first check after launch never shows the popup. The popup needs a
	/// previous value below 25 and a current value of 25 or more.
	/// </summary>
	public static int userClearStage = 25;

	public void ShowUI()
	{
		if (User.myInfo != null && User.myInfo.stage.clearStageId >= 25)
		{
			this.lockIcon.SetActive(false);
			this.nomalIcon.SetActive(true);
			if (EFCButton.userClearStage < 25)
			{
				InfoPopup.ShowMessagePopup(LangPack.Get("EFC_OPEN_TITLE"), LangPack.Get("EFC_OPEN"), false, true);
			}
		}
		else
		{
			this.lockIcon.SetActive(true);
			this.nomalIcon.SetActive(false);
		}
		// The stored value is updated after the comparison above. Doing it first would stop the
		// popup from ever showing.
		if (User.myInfo != null)
		{
			EFCButton.userClearStage = User.myInfo.stage.clearStageId;
		}
	}

	public void RefreshUI()
	{
		if (User.myInfo != null && User.myInfo.stage.clearStageId >= 25)
		{
			this.lockIcon.SetActive(false);
			this.nomalIcon.SetActive(true);
			if (EFCButton.userClearStage < 25)
			{
				InfoPopup.ShowMessagePopup(LangPack.Get("EFC_OPEN_TITLE"), LangPack.Get("EFC_OPEN"), false, true);
			}
		}
		else
		{
			this.lockIcon.SetActive(true);
			this.nomalIcon.SetActive(false);
		}
		if (User.myInfo != null)
		{
			EFCButton.userClearStage = User.myInfo.stage.clearStageId;
		}
	}

	public void OnClickBtn()
	{
		if (User.myInfo != null && User.myInfo.stage.clearStageId >= 25)
		{
			UIMessageManager.SendUIMessage(UIMessageID.StartEFC, new object[0]);
		}
		else
		{
			// A locked click plays a button sound and shows an explanation instead of sending
			// StartEFC.
			SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
			InfoPopup.ShowMessagePopup(LangPack.Get("EFC_LOCK_TITLE"), LangPack.Get("EFC_LOCK"), false, true);
		}
	}
}
