/*
 * Scene step that plays a reaction on a character or creature through
 * AdventureManager.SetCharacterReaction, with flags for waiting and for the voice.
 */
using System;

public class CommandReaction : AdventureCommand
{
    public AdventureCharacter Character;
    public CharacterReaction Reaction;
    public int CreatureId;
    public bool IsFinishWait;
    public bool NoVoice;

    /// <summary>
    /// Callers that omit isFinishWait leave IsFinishWait false.
    /// </summary>
    public CommandReaction(AdventureCharacter character, CharacterReaction reaction, int creatureId, bool noVoice, bool isFinishWait = false)
    {
        this.Character = character;
        this.Reaction = reaction;
        this.CreatureId = creatureId;
        this.IsFinishWait = isFinishWait;
        this.NoVoice = noVoice;
    }

    /// <summary>
    /// The sheet row has no voice column, so NoVoice stays false; column three holds the creature
    /// id and column four the wait flag.
    /// </summary>
    public CommandReaction(AdventureMasterData.Param param)
    {
        this.Character = param.parameter1 == string.Empty ? AdventureCharacter.None : (AdventureCharacter)Enum.Parse(typeof(AdventureCharacter), param.parameter1, true);
        this.Reaction = param.parameter2 == string.Empty ? CharacterReaction.None : (CharacterReaction)Enum.Parse(typeof(CharacterReaction), param.parameter2, true);
        int.TryParse(param.parameter3, out this.CreatureId);
        // An empty cell means false; text other than true or false throws.
        this.IsFinishWait = param.parameter4 == string.Empty ? false : bool.Parse(param.parameter4);
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            // The caller's onEnded goes straight to SetCharacterReaction, so the scene advances
            // when that call invokes it.
            SingletonMonoBehaviour<AdventureManager>.Instance.SetCharacterReaction(this, onEnded);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
