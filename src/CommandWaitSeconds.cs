/*
 * Adventure command that passes itself to AdventureManager.SetWaitSeconds inside a one-step
 * SingleTask and calls onEnded once that step ends.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
public class CommandWaitSeconds : AdventureCommand {
	//============================================================
	//コンストラクタ
	//============================================================
	public CommandWaitSeconds(int waitSeconds){
		this.WaitSeconds = waitSeconds;
	}
	
	public CommandWaitSeconds(AdventureMasterData.Param param){
		// TryParse uses the current culture and leaves 0 on failure, so "1.5" waits 1.5 seconds
		// while an empty or invalid parameter waits none.
		float.TryParse(param.parameter1, out this.WaitSeconds);
	}
	
	//============================================================
	//コマンド実行
	//============================================================
	public override void DoCommand(Action onEnded) {
		SingleTask start = new SingleTask();
		{
			//秒数を指定して待機する
			Action<Action> runner = (ended) => {
				AdventureManager.Instance.SetWaitSeconds(this, ended);
			};
			start.Add(runner);
		}
		start.Play(() => {
			onEnded();
		});
	}
	//============================================================
	public float WaitSeconds;
}
