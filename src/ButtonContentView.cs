/*
 * Shows a localized label and a controller button sprite on a button. Start deletes children of
 * the text mesh and, unless a TitleController instance exists, applies the first font from
 * LanguageInfo once language data is ready, then sets text by key and the sprite by button name.
 * Alpha is watched every frame but applied only during a tutorial or help screen; otherwise the
 * button stays opaque.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class ButtonContentView : MonoBehaviour {
    [SerializeField] GameObject viewTop;
	[SerializeField] TextMesh textMesh;
	[SerializeField] MeshRenderer meshRenderer;
	[SerializeField] OutlineText outline;
	public float Alpha;
	[SerializeField] string key;
	
    [SerializeField] ButtonName buttonName;

	// Use this for initialization
	void Start()
	{
		//textMesh.font 内のオブジェクトなど０にする。
		foreach (Transform o in textMesh.transform)
		{
			Destroy(o.gameObject);
		}

		//初期化
		if(SingletonMonoBehaviour<TitleController>.Instance == null)
		{
			if(!LanguageInfo.Language.IsInit)
			{
				// Polls each frame, runs Initialize on the first frame IsInit is true, then
				// unsubscribes.
				this.UpdateAsObservable()
								.Where(_=>LanguageInfo.Language.IsInit) 
								.Take(1)
								.Subscribe(_ => {
									Initialize();
								})
								.AddTo(gameObject);
			}
			else
			{
				Initialize();
			}
		}
		
		viewTop.SetActive(false);

		SpriteRenderer buttonSprite = GetComponentInChildren<SpriteRenderer>(true);
		this.gameObject
			.ObserveEveryValueChanged(_ => Alpha)
			.Subscribe(x => {
				if((SingletonMonoBehaviour<AdventureManager>.Instance != null && SingletonMonoBehaviour<AdventureManager>.Instance.IsTutorial) 
						|| (SingletonMonoBehaviour<HelpManager>.Instance != null && SingletonMonoBehaviour<HelpManager>.Instance.IsHelp))
				{
					buttonSprite.color = new Color(1f, 1f, 1f, x);
					meshRenderer.material.color = new Color(1f, 1f, 1f, x);
				}
				else
				{
					buttonSprite.color = new Color(1f, 1f, 1f, 1f);
					meshRenderer.material.color = new Color(1f, 1f, 1f, 1f);
				}
			})
			.AddTo(gameObject);
	}

	void Initialize()
	{
		textMesh.font = LanguageInfo.Language.FontList[0];
		meshRenderer.material = LanguageInfo.Language.FontList[0].material;
		
		SetText();
		SetSprite();
		//フォント変更後にONに。変更前にするとなんか文字化けする。
		outline.enabled = true;
	}
	//キーで文言を変更
   private void SetText()
   {
       textMesh.text = AddMasterData.GetText(key);
   }
   /// <summary>
   /// Uses the argument without storing it, so a deferred Initialize that runs afterwards replaces
   /// this text with the serialized key.
   /// </summary>
   public void SetText(string key) {
       textMesh.text = AddMasterData.GetText(key);
   }
   //ボタンに対応するスプライトを変更
   private void SetSprite()
   {
       SpriteRenderer buttonSprite = GetComponentInChildren<SpriteRenderer> (true);
       buttonSprite.sprite = GetSprite (buttonName);
   }

	public void ShowHide(bool isShow) {
		Operation operation = SingletonMonoBehaviour<OperationManager>.Instance.Operation;
		// Outside Controller operation the hint stays hidden even when isShow is true.
		viewTop.SetActive(isShow&&operation==Operation.Controller);
	}
	
	//指定ボタンに対応するスプライトを返す
	private Sprite GetSprite(ButtonName buttonName)
	{
		// A ButtonName without a case below leaves the name empty before the sprite lookup.
		string name = string.Empty;

		switch (buttonName)
		{
			case ButtonName.Top:
				name = "button_xbox_top";
				break;
			case ButtonName.Bottom:
				name = "button_xbox_bottom";
				break;
			case ButtonName.Left:
				name = "button_xbox_left";
				break;
			case ButtonName.Right:
				name = "button_xbox_right";
				break;
			case ButtonName.Action1:
				name = "button_xbox_X";
				break;
			case ButtonName.Action2:
				name = "button_xbox_Y";
				break;
			case ButtonName.Ok:
				name = "button_xbox_A";
				break;
			case ButtonName.Cancel:
				name = "button_xbox_B";
				break;
		}
		
		return AddMasterData.GetControllerSprite(name);
	}

}
