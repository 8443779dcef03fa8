/*
 * Init writes the round label with the localized upper-case caption first. Every frame while the
 * player base camp is active, its activeTimer is passed to the timer display.
 */
using System;
using UnityEngine;

public class EFCTime : MonoBehaviour
{
	public UILabel roundLabel;

	public TimerUI timerUI;

	public void Init(int round)
	{
		this.roundLabel.text = string.Format("{1} : {0}", round, LangPack.Get("Player_ClearRound").ToUpper());
	}

	public void Update()
	{
		if (ObjectManager.Instance.playerBaseCamp != null && ObjectManager.Instance.playerBaseCamp.isActive)
		{
			this.timerUI.setTimerUI(ObjectManager.Instance.playerBaseCamp.activeTimer);
		}
	}
}
