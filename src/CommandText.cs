/*
 * Scene step that shows one line of dialogue through AdventureManager.SetText, which ends the step
 * through ended. The line carries a speaker, position, reaction and sound effect, text in the
 * current language, and either auto advance or voice settings.
 */
using System;
using UnityEngine;

public class CommandText : AdventureCommand
{
    public AdventurePosition Position;
    public AdventureCharacter Character;
    public CharacterReaction Reaction;
    public string SeFile;
    public bool IsThinking;
    public string Text;
    public bool IsAuto;
    public float AutoWaitSeconds;
    public bool NoReactionVoice;

    /// <summary>
    /// NoReactionVoice is not set here, so it stays false; the whole-number wait is widened to
    /// float.
    /// </summary>
    public CommandText(AdventurePosition position, AdventureCharacter character, CharacterReaction reaction, string seFile, bool isThinking, string text, bool isAuto, int autoWaitSeconds)
    {
        this.Position = position;
        this.Character = character;
        this.Reaction = reaction;
        this.SeFile = seFile;
        this.IsThinking = isThinking;
        this.Text = text;
        this.IsAuto = isAuto;
        this.AutoWaitSeconds = autoWaitSeconds;
    }

    public CommandText(AdventureMasterData.Param param)
    {
        // Column one is the character and two the position; empty cells give None and unknown
        // names throw.
        this.Character = param.parameter1 == string.Empty ?  AdventureCharacter.None : (AdventureCharacter)Enum.Parse(typeof(AdventureCharacter), param.parameter1, true);
        this.Position = param.parameter2 == string.Empty ?  AdventurePosition.None : (AdventurePosition)Enum.Parse(typeof(AdventurePosition), param.parameter2, true);
        this.Reaction = param.parameter3 == string.Empty ?  CharacterReaction.None : (CharacterReaction)Enum.Parse(typeof(CharacterReaction), param.parameter3, true);
        // The sound effect name is kept as written, empty included.
        this.SeFile = param.parameter4;
        
        // Only the TextThinking mode gives true; every other mode gives false.
        this.IsThinking = param.mode == AdventureMode.TextThinking;
        // The text column follows the language: talk1 for Japanese, talk2 for English, talk3 and
        // talk4 for the two Chinese types; any other language type leaves Text null.
        switch(LanguageInfo.Language.Type)
        {
            case LanguageType.Japanese:
                this.Text = param.talk1;
                break;
            case LanguageType.English:
                this.Text = param.talk2;
                break;
            case LanguageType.Chinese1:
                this.Text = param.talk3;
                break;
            case LanguageType.Chinese2:
                this.Text = param.talk4;
                break;
        }
        // Column five means different things by mode. In TextAutoSet it is the auto wait in
        // seconds, with blank or unreadable text giving 0, and NoReactionVoice stays false; in
        // other modes AutoWaitSeconds stays 0 and IsAuto stays false.
        if(param.mode == AdventureMode.TextAutoSet)
        {
            this.IsAuto = true;
            float.TryParse(param.parameter5, out this.AutoWaitSeconds);
        }
        else
        {
            // Only the exact text OFF sets NoReactionVoice true; ON, an empty or null cell,
            // lowercase off and anything else leave it false.
            switch(param.parameter5)
            {
                case("OFF"):
                    NoReactionVoice = true;
                    break;
                case ("ON"):
                default:
                    NoReactionVoice = false;
                    break;

            }
        }
    }

    public override void DoCommand(Action onEnded)
    {
        var task = new SingleTask();
        task.Add((ended) =>
        {
            SingletonMonoBehaviour<AdventureManager>.Instance.SetText(this, ended);
        });
        task.Play(
            () =>
            {
                onEnded.Invoke();
            });
    }
}
