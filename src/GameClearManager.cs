/*
 * Records whether the game-clear window has been shown: Show sets the flag, readable through
 * IsGameCrear, and then opens the window.
 */
using UnityEngine;

public class GameClearManager : SingletonMonoBehaviour<GameClearManager> {

    [SerializeField]
    GameClearWindow gameClearWindow = default;

    bool isGameCrear;

    public bool IsGameCrear {
        get {
            return isGameCrear;
        }
    }

    void Start() {
        isGameCrear = false;
    }

    public void Show() {
        isGameCrear = true;
        gameClearWindow.Show();
    }

}
