/*
 * Sets the main mission text and toggles the viewTop panel; Start polls IsMainMissionEnd every
 * frame and hides the panel once it is true, showing it again if it turns false.
 */
using UniRx;
using UnityEngine;

public class Wrap_MissionManager_Main : SingletonMonoBehaviour<Wrap_MissionManager_Main>
{
	[SerializeField]
	private MissionManager missionManager = null;
	[SerializeField]
	private UI_MainMissionNode mainMission = null;
	[SerializeField]
	private GameObject viewTop = null;
	public void SetMissionText( string text )
	{
		mainMission.SetText( text );
	}
	public void ShowHide( bool isShow )
	{
		viewTop.SetActive( isShow );
	}
	void Start()
	{
		this.gameObject.ObserveEveryValueChanged( _ => SingletonMonoBehaviour<TestGameController>.Instance.Data.IsMainMissionEnd )
		.Subscribe( x =>
		{
			ShowHide( !x );
		})
		.AddTo( this.gameObject );
	}
}
