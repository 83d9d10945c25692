/*
 * Builds a large batch of UI Text objects and times how long it takes to toggle and rewrite all of
 * them. Best-fit sizing and geometry alignment come from the inspector flags. MakeButton_OnClick
 * fills the two parallel lists, and StartButton_OnClick measures Test over them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Diagnostics;

public class AlignTest : MonoBehaviour {

  [SerializeField]
  private Transform content;

  [SerializeField]
  private Text resultText;

  private List<RectTransform> testRectList = new List<RectTransform>();
  private List<Text> testTextList = new List<Text>();
  private bool xReverse;
  private bool yReverse;
  private Stopwatch sw = new Stopwatch();
  [SerializeField]
  private bool isBestFit;
  [SerializeField]
  private bool isAlign;
  private int count = 0;

  // Use this for initialization
  void Start() {
    foreach (var item in testTextList) {
      item.resizeTextForBestFit = isBestFit;
      item.alignByGeometry = isAlign;
    }
  }

  public void MakeButton_OnClick() {
    // Each click adds 1000 texts, and count keeps the numbering going across clicks, so a second
    // click names them Text1001 to Text2000.
    for (int n = 0; n < 1000; n++) {
      GameObject textObject = new GameObject("Text" + (count + 1));
      textObject.transform.parent = content;
      Text text = textObject.AddComponent<Text>();
      text.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
      text.text = "テスト" + (count + 1);
      text.resizeTextForBestFit = isBestFit;
      text.resizeTextMaxSize = 200;
      text.alignByGeometry = isAlign;
      count++;
      testTextList.Add(text);
      RectTransform rectTransform = text.GetComponent<RectTransform>();
      rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 800);
      // The integer Random.Range excludes its upper bound, so heights run from 0 to 499 and
      // best-fit sizing meets many different box heights.
      rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, UnityEngine.Random.Range(0, 500));
      testRectList.Add(rectTransform);
    }
}

  public void StartButton_OnClick() {
    resultText.text = "計測中";
    // Restart zeroes the stopwatch before starting it, so each run reports only its own time.
    sw.Restart();
    Test();
    sw.Stop();
    resultText.text = string.Empty + sw.Elapsed;
  }

  private void Test() {
    for (int n = 0; n < testRectList.Count; n++) {
      // Each text gets ten passes that alternate active and inactive, ending inactive at i = 9,
      // with new text assigned on every pass.
      for (int i = 0; i < 10; i++) {
        testTextList[n].gameObject.SetActive(i % 2 == 0);
        testTextList[n].text = string.Empty + UnityEngine.Random.Range(0, 1000);
      }
    }
  }

}
