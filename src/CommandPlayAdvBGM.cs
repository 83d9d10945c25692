/*
 * Scene step that starts one fixed background track through AudioManager and ends at once, without
 * waiting for playback.
 */
using System;

public class CommandPlayAdvBGM : AdventureCommand
{
    public CommandPlayAdvBGM()
    {

    }

    public CommandPlayAdvBGM(AdventureMasterData.Param param)
    {

    }

    public override void DoCommand(Action onEnded)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("CGM3_Treehouse_AUTUMN_noMel_Loop", 0.5f);
        onEnded.Invoke();
    }
}
