/*
 * Each frame decides whether the player is using the mouse or a controller. Switch forces
 * Controller, a mouse button or a lowercase letter key switches to Mouse, and any controller
 * button or axis switches to Controller; with no input, the mode is kept.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;

/// <summary>
/// マウスとコントローラーの入力の混在防止
/// </summary>
public class OperationManager : SingletonMonoBehaviour<OperationManager> {

    public Operation Operation;

    private void Update() {
        CheckOperationMode();
    }

    void CheckOperationMode() {
        if(SingletonMonoBehaviour<TestGameController>.Instance != null && SingletonMonoBehaviour<TestGameController>.Instance.Platform == Platform.Switch) {
            Operation = Operation.Controller;
            return;
        }
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || IsAnyKeyBordKeyDown()) {
            Operation = Operation.Mouse;
        }
        else if (InputManager.AnyButton() || InputManager.AnyAxis()) {
            Operation = Operation.Controller;
        }
    }

    bool IsAnyKeyBordKeyDown() {
        string s = Input.inputString;
        if (s.Length > 0) {
            char c = Input.inputString[0];
            // Only the first typed character counts, and only the letters a to z, so digits,
            // capitals and other keys leave the mode unchanged.
            return 'a' <= c && c <= 'z';
        }
        return false;
    }

}
