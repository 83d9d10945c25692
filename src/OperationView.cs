/*
 * Fills one operation hint row, made of an input icon sprite, an optional key label and a
 * description, all chosen from an OperationIcon value. Awake reads a platform index from whichever
 * controller singleton exists. SetData uses that index to pick between two sprite names for icons
 * that depend on the platform. Sprites and texts come from TitleController when that singleton is
 * present and from AddMasterData otherwise. SetTextPosition shifts the description left when no
 * icon is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class OperationView : MonoBehaviour {

  private int platform;
  [SerializeField]
  private Image image;
  [SerializeField]
  private SwitchingText keyText;
  [SerializeField]
  private SwitchingText text;

  private void Awake() {
    // TestGameController is read only when TitleController is absent. The value is later used as
    // an index into two-element lists, so it has to be 0 or 1.
    platform = (int)(SingletonMonoBehaviour<TitleController>.Instance == null ? SingletonMonoBehaviour<TestGameController>.Instance.Platform : SingletonMonoBehaviour<TitleController>.Instance.Platform);
  }

  public void SetData(OperationIcon icon, string textKey) {
    // Every call starts from a reset row: the key label is cleared, the icon is shown and the
    // description sits at its right-hand position. This way, reusing the view for another icon
    // leaves nothing behind.
    keyText.text = string.Empty;
    string addText = string.Empty;
    string spriteName = string.Empty;
    string key = string.Empty;
    image.gameObject.SetActive(true);
    SetTextPosition(false);

    switch (icon) {
      case OperationIcon.DragDrop:
        // Drag and drop has no sprite, so the icon is hidden, the description moves left and its
        // text gets the DRAG_AND_DROP entry as a prefix.
        image.gameObject.SetActive(false);
        addText = "DRAG_AND_DROP";
        SetTextPosition(true);
        break;
      case OperationIcon.Dpad:
        // Index 0 picks the first name and 1 the second, so platform 1 gives dpad3.
        spriteName = new List<string> { "dpad1", "dpad3" }[platform];
        break;
      case OperationIcon.Dpad_Horizontal:
        spriteName = new List<string> { "dpad1_horizontal", "dpad3_horizontal" }[platform];
        break;
      case OperationIcon.Dpad_Vertical:
        spriteName = new List<string> { "dpad1_vertical", "dpad3_vertical" }[platform];
        break;
      case OperationIcon.Stick_L:
        spriteName = "joystick1_left";
        break;
      case OperationIcon.Stick_R:
        spriteName = "joystick1_right";
        break;
      case OperationIcon.Mouse_L:
        spriteName = "mouse_left";
        break;
      case OperationIcon.Mouse_R:
        spriteName = "mouse_right";
        break;
      case OperationIcon.KeyBord_A:
        // The keyboard icons share one key-cap sprite and put their letter into keyText through a
        // text key.
        spriteName = "keyboard_key";
        key = "KEY_A";
        break;
      case OperationIcon.KeyBord_B:
        spriteName = "keyboard_key";
        key = "KEY_B";
        break;
      case OperationIcon.KeyBord_Z:
        spriteName = "keyboard_key";
        key = "KEY_Z";
        break;
      case OperationIcon.KeyBord_X:
        spriteName = "keyboard_key";
        key = "KEY_X";
        break;
      case OperationIcon.KeyBord_C:
        spriteName = "keyboard_key";
        key = "KEY_C";
        break;
      case OperationIcon.KeyBord_V:
        spriteName = "keyboard_key";
        key = "KEY_V";
        break;
      case OperationIcon.KeyBord_H:
        spriteName = "keyboard_key";
        key = "KEY_H";
        break;
      case OperationIcon.Button_A:
        spriteName = "button_a";
        break;
      case OperationIcon.Button_B:
        spriteName = "button_b";
        break;
      case OperationIcon.Button_Y:
        spriteName = "button_y";
        break;
      case OperationIcon.Button_X:
        spriteName = "button_x";
        break;
      case OperationIcon.Button_L:
        spriteName = new List<string> { "lb", "bumper2_left" }[platform];
        break;
      case OperationIcon.Button_R:
        spriteName = new List<string> { "rb", "bumper2_right" }[platform];
        break;
      case OperationIcon.Button_Start:
        spriteName = new List<string> { "buttun_start", "button_plus" }[platform];
        break;
    }

    // An icon with no matching case leaves spriteName empty, so the image keeps whatever sprite it
    // showed before.
    if (spriteName != string.Empty) {
      image.sprite = SingletonMonoBehaviour<TitleController>.Instance != null ? SingletonMonoBehaviour<TitleController>.Instance.GetOperationSprite(spriteName) : AddMasterData.GetOperationSprite(spriteName);
    }
    if (key != string.Empty) {
      keyText.text = SingletonMonoBehaviour<TitleController>.Instance != null ? SingletonMonoBehaviour<TitleController>.Instance.GetText(key) : AddMasterData.GetText(key);
    }
    if (addText == string.Empty) {
      text.text = SingletonMonoBehaviour<TitleController>.Instance != null ? SingletonMonoBehaviour<TitleController>.Instance.GetText(textKey) : AddMasterData.GetText(textKey);
    } else {
      // The two looked-up strings are joined directly, prefix first, with nothing between them.
      text.text = SingletonMonoBehaviour<TitleController>.Instance != null ? SingletonMonoBehaviour<TitleController>.Instance.GetText(addText) + SingletonMonoBehaviour<TitleController>.Instance.GetText(textKey) : AddMasterData.GetText(addText) + AddMasterData.GetText(textKey);
    }
  }

  private void SetTextPosition(bool isLeft) {
    // The search includes inactive children. If the text has any child Image, its position is left
    // untouched.
    Image childImage = text.GetComponentInChildren<Image>(true);
    if (childImage != null) {
      return;
    }
    Vector3 position = text.transform.localPosition;
    // Local x becomes 45 on the left and 92 otherwise, and y and z are kept.
    position.x = isLeft ? 45 : 92;
    text.transform.localPosition = position;
  }
}
