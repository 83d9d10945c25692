/*
 * Adventure command that hands its ended callback to AdventureManager.SetWaitClick and calls
 * onEnded once the one-step task finishes; onEnded must not be null.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
public class CommandWaitClick : AdventureCommand {

	public CommandWaitClick(){}

	//======================================================
	//クリックを待つ
	//======================================================
	public override void DoCommand(Action onEnded) {
		SingleTask start = new SingleTask();
		{
			Action<Action> task = (ended) => {
				AdventureManager.Instance.SetWaitClick(this, ended);
			};
			start.Add(task);
		}
		start.Play(() => {
			onEnded();
		});
	}
}
