/*
 * Scene step that does nothing: it ignores its row and ends at once.
 */
using System;

public class CommandCommentOut : AdventureCommand
{
    public CommandCommentOut()
    {

    }

    public CommandCommentOut(AdventureMasterData.Param param)
    {

    }

    public override void DoCommand(Action onEnded)
    {
        onEnded.Invoke();
    }
}
