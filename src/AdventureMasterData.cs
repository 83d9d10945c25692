/*
 * Holds adventure and tutorial scripts as sheets of rows, and turns each row into an
 * AdventureCommand subclass chosen by its mode. GetParam and GetTutorialParam both check the
 * shared Dictionary cache first. On a miss, either method converts every sheet, using a key parsed
 * from the sheet's name after stripping its own prefix. It then looks the id up again and returns
 * null if it is still absent. Because the cache is shared, the first method to build an entry
 * decides what that key holds for both methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マスターデータ  
/// </summary>
public class AdventureMasterData : ScriptableObject {

    /// <summary>
    /// One named script; the part of the name after the prefix becomes the cache key, e.g. "adv_12"
    /// gives 12 and "Tutorial3" gives 3.
    /// </summary>
    [Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    /// <summary>
    /// One script row: mode picks the command class in MakeAdventureCommand, and the whole row is
    /// handed to that class's constructor, which reads the parameter and talk fields.
    /// </summary>
    [Serializable]
    public class Param
    {
        public AdventureMode mode;
        public string parameter1;
        public string parameter2;
        public string parameter3;
        public string parameter4;
        public string parameter5;

        public string talk1;
        public string talk2;
        public string talk3;
        public string talk4;
    }

    public List<Sheet> sheets = new List<Sheet>();
    /// <summary>
    /// Sheet number to built commands; Unity does not serialize Dictionary fields, so this is
    /// filled at run time by GetParam and GetTutorialParam, which share it.
    /// </summary>
    public Dictionary<int, List<AdventureCommand>> Dictionary = new Dictionary<int, List<AdventureCommand>>();

    // パラメータ取得
    public List<AdventureCommand> GetParam(int id)
    {
        if (Dictionary.ContainsKey(id))
        {
            return Dictionary[id];
        }
        else
        {
            // A miss rebuilds the commands of every sheet, not only the requested one, so a
            // repeated miss on an id with no sheet repeats that work each call.
            foreach (AdventureMasterData.Sheet sheet in this.sheets)
            {
                List<AdventureCommand> CommandList = new List<AdventureCommand>();
                foreach (Param param in sheet.list)
                {
                    CommandList.Add(this.MakeAdventureCommand(param));
                }
                int num;
                // If the stripped name doesn't parse, TryParse leaves num at 0, so such sheets map
                // to key 0; e.g. "Tutorial3" read here gives key 0.
                int.TryParse(sheet.name.Replace("adv_",string.Empty),out num);
                // The first sheet for a key wins; a key that is already cached keeps its old list
                // and the new one is dropped.
                if (!Dictionary.ContainsKey(num))
                {
                    Dictionary.Add(num,CommandList);
                }
            }            
        }
        // Still absent after the rebuild means no sheet name parsed to id, so the caller gets
        // null.
        if (Dictionary.ContainsKey(id))
        {
            return Dictionary[id];
        }
        return null;
    }

    // パラメータ取得
    public List<AdventureCommand> GetTutorialParam(int id)
    {
        if (Dictionary.ContainsKey(id))
        {
            return Dictionary[id];
        }
        else
        {
            foreach (AdventureMasterData.Sheet sheet in this.sheets)
            {
                List<AdventureCommand> CommandList = new List<AdventureCommand>();
                foreach (Param param in sheet.list)
                {
                    CommandList.Add(this.MakeAdventureCommand(param));
                }
                int num;
                // Trace: if GetParam ran first, "Tutorial3" was stored under 0;
                // GetTutorialParam(3) then misses, rebuilds with this stripping and adds key 3.
                int.TryParse(sheet.name.Replace("Tutorial", string.Empty), out num);
                if (!Dictionary.ContainsKey(num))
                {
                    Dictionary.Add(num, CommandList);
                }
            }
        }
        if (Dictionary.ContainsKey(id))
        {
            return Dictionary[id];
        }
        return null;
    }


    /// <summary>
    /// Maps a row's mode to a command object; several modes share a class, and a mode with no case
    /// leaves null, which the callers add to the list as is.
    /// </summary>
    private AdventureCommand MakeAdventureCommand(AdventureMasterData.Param param)
    {
        AdventureCommand command = null;
        switch (param.mode)
        {
            // Both fade modes build the same class, which receives the whole row including its
            // mode.
            case AdventureMode.FadeIn:
            case AdventureMode.FadeOut:
                command = new CommandFade(param);
                break;
            case AdventureMode.CameraSet:
                command = new CommandCamera(param);
                break;
            case AdventureMode.CharacterSet:
                command = new CommandCharacter(param);
                break;
            case AdventureMode.CharacterReturn:
                command = new CommandCharacterReturn(param);
                break;
            // All three text modes share CommandText.
            case AdventureMode.TextSet:
            case AdventureMode.TextAutoSet:
            case AdventureMode.TextThinking:
                command = new CommandText(param);
                break;
            case AdventureMode.SoundSet:
                command = new CommandSound(param);
                break;
            case AdventureMode.RequestSet:
                command = new CommandRequest(param);
                break;
            case AdventureMode.Rotation:
                command = new CommandRotation(param);
                break;
            case AdventureMode.GetItem:
                command = new CommandGetItem(param);
                break;
            case AdventureMode.CharacterReaction:
                command = new CommandReaction(param);
                break;
            case AdventureMode.MakePanel:
                command = new CommandMakePanel(param);
                break;
            // Commands built without the row take nothing from its parameter or talk fields.
            case AdventureMode.EndTutorial:
                command = new CommandEndTutorial();
                break;
            case AdventureMode.GoalSet:
                command = new CommandGoal(param);
                break;
            case AdventureMode.ShowCreature:
                command = new CommandShowCreature(param);
                break;
            case AdventureMode.HideCreature:
                command = new CommandHideCreature(param);
                break;
            case AdventureMode.WaitClick:
                command = new CommandWaitClick();
                break;
            case AdventureMode.WaitSeconds:
                command = new CommandWaitSeconds(param);
                break;
            case AdventureMode.StopBGM:
                command = new CommandStopBGM();
                break;
            case AdventureMode.StopSE:
                command = new CommandStopSE();
                break;
            case AdventureMode.SetImage:
                command = new CommandSetImage(param);
                break;
            case AdventureMode.EnterRoom:
                command = new CommandEnterRoom(param);
                break;
            case AdventureMode.OutRoom:
                command = new CommandOutRoom(param);
                break;
            case AdventureMode.NextTutorial:
                command = new CommandNextTutorial();
                break;
            case AdventureMode.PlayAdvBGM:
                command = new CommandPlayAdvBGM();
                break;
            case AdventureMode.EndAdv:
                command = new CommandEndAdv();
                break;
            case AdventureMode.CommenOut:
                command = new CommandCommentOut();
                break;
            case AdventureMode.OpenDoor:
                command = new CommandOpenDoor();
                break;
            case AdventureMode.FurnitureHighlight:
                command = new CommandFurnitureHighlight(param);
                break;
            case AdventureMode.FurnitureAnimation:
                command = new CommandFurnitureAnimation(param);
                break;
            case AdventureMode.MaskColor:
                command = new CommandMaskColor(param);
                break;
            case AdventureMode.ChangeWindow:
                command = new CommandChangeWindow(param);
                break;
            case AdventureMode.GameClear:
                command = new CommandGameClear();
                break;
            case AdventureMode.ChangeUI:
                command = new CommandChangeUI();
                break;
            case AdventureMode.SetArchivement:
                command = new CommandSetArchivement(param);
                break;
            case AdventureMode.CheckEarlyFinish:
                command = new CommandCheckEarlyFinish();
                break;
            case AdventureMode.DeleteAllCreature:
                command = new CommandDeleteAllCreature();
                break;
        }
        return command;
    }

}
