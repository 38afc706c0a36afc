using UnityEngine;

public static partial class Scenes
{
	/// <summary>Where the dice and the scene's popup lie, under their own camera above the other interfaces.</summary>
	static readonly Vector3 popupPosition = new Vector3(0, 3000, 0);

	/// <summary>
	/// The link parts of GamePage: the link action controller beside the master layout, the dice thrower
	/// with a label per die, and the scene's one popup panel (text, input field, three buttons).
	/// </summary>
	static partial void addLinks(GameObject page)
	{
		GameObject.FindGameObjectWithTag("masterLayout").AddComponent<BBLinkActionController>();
		make("AnimationHelper", page).AddComponent<BBAnimationHelper>();
		make("ScreenShotController", page).AddComponent<BBScreenShotController>();

		GameObject ui = make("PopupUI", page);
		ui.transform.localPosition = popupPosition;
		camera("PopupCamera", ui, 5);

		GameObject dice = make("DiceThrower", ui);
		dice.transform.localPosition = new Vector3(0, 300, 0);
		BBDiceThrower thrower = dice.AddComponent<BBDiceThrower>();
		thrower.settleTime = 0.5f;
		thrower.diceLabels = new UILabel[6];
		for (int i = 0; i < thrower.diceLabels.Length; i++)
		{
			thrower.diceLabels[i] = label("Die", dice, "");
			thrower.diceLabels[i].transform.localPosition = new Vector3(-125 + 50 * i, 0, 0);
			thrower.diceLabels[i].gameObject.SetActive(false);
		}

		GameObject popup = make("PopupPanel", ui);
		GWPopupPanel panel = popup.AddComponent<GWPopupPanel>();
		GameObject frame = make("PopupFrame", popup);
		panel.panelToPop = frame.AddComponent<UIPanel>();
		UISprite background = make("PopupBackground", frame).AddComponent<UISprite>();
		background.spriteName = "popup";
		panel.widgetsToSize = new GameObject[] { background.gameObject };
		panel.contentsLabel = label("PopupText", frame, "");
		panel.contentsLabel.font = make("PopupFont", ui).AddComponent<UIFont>();
		panel.contentsLabel.transform.localScale = new Vector3(20, 20, 1);
		panel.inputField = make("PopupInput", frame).AddComponent<UIInput>();
		panel.inputField.gameObject.AddComponent<BoxCollider>();
		panel.inputField.label = label("PopupInputText", panel.inputField.gameObject, "");
		panel.buttons = new UIImageButton[3];
		for (int i = 0; i < panel.buttons.Length; i++)
		{
			GameObject b = button("PopupButton", frame, "", null, null);
			b.transform.Find("Label").name = "PopupButtonLabel";
			b.AddComponent<UIButtonMessage>();
			panel.buttons[i] = b.AddComponent<UIImageButton>();
			panel.buttons[i].target = make("PopupButtonBackground", b).AddComponent<UISprite>();
			panel.buttons[i].target.spriteName = "button";
			panel.buttons[i].target.transform.localScale = new Vector3(200, 40, 1);
		}
	}
}
