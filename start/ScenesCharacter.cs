/*
 * Builds the character side of the game page: the inventory screens, the place-bookmark and
 * go-back buttons, the settings panel with its bookmark list, a screen fader and two sound
 * sources. addCharacterScreens puts them under one camera at characterPosition. It has
 * inventoryScreen build a landscape and a portrait screen for a BBInventoryCreator, and it has
 * addSettings fill the settings panel. Those helpers use stat, category and setting for the
 * repeated label-plus-component pieces. ScenePanel carries the open and close wiring: the openers
 * name a notification, and the closers name their panel. The order matters: the creator prefab
 * needs both screens before it is instantiated, and the go-back wiring needs an object tagged
 * masterLayout to exist.
 */
using UnityEngine;

public static partial class Scenes
{
	/// <summary>Where the character's screens lie, under their own camera.</summary>
	static readonly Vector3 characterPosition = new Vector3(4000, 0, 0);

	/// <summary>
	/// The GamePage's character screens: the inventory (opened through BBInventoryCreator), placing a
	/// bookmark, and the settings screen with the bookmark list; the fader a bookmark fades with, and
	/// the sounds the sound setting reaches.
	/// </summary>
	static partial void addCharacterScreens(GameObject page)
	{
		GameObject screens = make("CharacterScreens", page);
		screens.transform.localPosition = characterPosition;
		camera("CharacterCamera", screens, 3);

		// Both inventory screens are made as children of this prefab before the copy is
		// instantiated below, so the copy carries them too.
		GameObject creatorPrefab = prefab("InventoryCreator");
		BBInventoryCreator creator = creatorPrefab.AddComponent<BBInventoryCreator>();
		creator.landscapePrefab = inventoryScreen("InventoryLandscape", creatorPrefab, true);
		creator.portraitPrefab = inventoryScreen("InventoryPortrait", creatorPrefab, false);
		// The instance returned here is not kept.
		Object.Instantiate(creatorPrefab);

		// This opener gets no panel, only the BBShowInventory notification.
		GameObject inventory = button("Inventory", screens, "Inventory", null, null);
		ScenePanel inventoryOpener = inventory.AddComponent<ScenePanel>();
		inventoryOpener.opens = true;
		inventoryOpener.notification = "BBShowInventory";
		inventory.transform.localPosition = new Vector3(-300, 360, 0);
		GameObject placeBookmark = button("PlaceBookmark", screens, "Place Bookmark", null, null);
		placeBookmark.AddComponent<SceneBookmark>();
		placeBookmark.transform.localPosition = new Vector3(0, 360, 0);
		// A click sends two messages: goBackOneStep to _SCENE_CONTROL through button, and
		// setSectionNeedsReflow to the master layout through the UIButtonMessage added next.
		GameObject goBack = button("GoBack", screens, "Go Back", GameObject.Find("_SCENE_CONTROL"), "goBackOneStep");
		UIButtonMessage reflow = goBack.AddComponent<UIButtonMessage>();
		// Unity returns null when no object carries the tag, and the lines below dereference it.
		reflow.target = GameObject.FindGameObjectWithTag("masterLayout");
		reflow.functionName = "setSectionNeedsReflow";
		// The same BBGoBackButton is handed to the master layout.
		reflow.target.GetComponent<BBMasterLayout>().goBackButton = goBack.AddComponent<BBGoBackButton>();
		goBack.transform.localPosition = new Vector3(0, 320, 0);

		GameObject settings = make("SettingsPanel", screens);
		settings.AddComponent<BBPanelSlider>();
		GameObject openSettings = button("Settings", screens, "Settings", null, null);
		ScenePanel opener = openSettings.AddComponent<ScenePanel>();
		opener.panel = settings;
		opener.opens = true;
		// Unlike the inventory opener, this one names its panel as well as the notification
		// BBUpdateBookmarks.
		opener.notification = "BBUpdateBookmarks";
		openSettings.transform.localPosition = new Vector3(300, 360, 0);
		addSettings(settings);

		// The fader hangs from the page, not from the character screens, at its own offset.
		GameObject fader = make("Fader", page);
		fader.transform.localPosition = new Vector3(-4000, -6000, 0);
		Camera faderCamera = camera("FaderCamera", fader, 10);
		// Its camera starts disabled, and the fader receives a reference to it.
		faderCamera.enabled = false;
		UISprite cover = make("SimpleFader", fader).AddComponent<UISprite>();
		cover.spriteName = "black";
		// The black cover starts fully transparent.
		cover.alpha = 0;
		cover.gameObject.AddComponent<BBSimpleFader>().fadeCamera = faderCamera;

		// Sounds the effects setting reaches: a button click and a looping standalone sound.
		GameObject click = make("ClickSound", screens);
		// The `as` cast leaves the clip null if the resource is missing or is not an AudioClip.
		click.AddComponent<AudioSource>().clip = Resources.Load("Media/soundFX/buttonClick") as AudioClip;
		click.AddComponent<BBSoundEffect>();
		GameObject ambience = make("Ambience", screens);
		AudioSource loop = ambience.AddComponent<AudioSource>();
		loop.clip = Resources.Load("Media/soundFX/fight16kMono") as AudioClip;
		loop.loop = true;
		ambience.AddComponent<BBStandaloneSound>();
	}

	/// <summary>The inventory screen: name, stats, weapon damage, the item lists and the usable items.</summary>
	static GameObject inventoryScreen(string name, GameObject creatorPrefab, bool landscape)
	{
		GameObject screen = prefab(name);
		// The left edge: the portrait screen is narrower.
		float left = landscape ? -400 : -360;
		// This sets the world position, not the local one, so the screen lines up with
		// characterPosition wherever its parent is.
		screen.transform.position = characterPosition;
		label("InventoryTitle", screen, "Inventory").transform.localPosition = new Vector3(left, 320, 0);
		GameObject close = button("CloseInventory", screen, "Close", null, null);
		ScenePanel closer = close.AddComponent<ScenePanel>();
		closer.panel = screen;
		closer.creatorPrefab = creatorPrefab;
		// The close button mirrors the title: it sits at x 400 in landscape and x 360 in portrait.
		close.transform.localPosition = new Vector3(-left, 320, 0);

		// Rows step down 30: the name is at 280, the nine stats run from 250 to 10, and the damage
		// row lands at -20.
		float y = 280;
		stat<BBInventoryName>("PlayerName", screen, null, left, y);
		string[] stats = { "weaponsskill", "strength", "toughness", "wounds", "actions", "Honour", "luck", "fitness", "bolterAmmo" };
		foreach (string id in stats)
		{
			y -= 30;
			stat<BBInventoryDisplayName>(id + "Name", screen, id, left, y);
			if (id == "wounds" || id == "luck")
			{
				// Wounds and luck pair with a maximum item: "wounds" reads "max_wounds".
				stat<BBInventoryStatWithMax>(id, screen, id, -200, y).maxGameID = "max_" + id;
			}
			else if (id == "bolterAmmo")
			{
				stat<BBInventoryStatWithSlots>(id, screen, id, -200, y);
			}
			else
			{
				stat<BBInventoryItemQuantity>(id, screen, id, -200, y);
			}
		}
		y -= 30;
		label("DamageName", screen, "Damage:").transform.localPosition = new Vector3(left, y, 0);
		stat<BBInventoryItemDamage>("Damage", screen, null, -200, y);
		stat<BBInventoryItemDamageDice>("DamageDice", screen, null, -50, y);

		// Landscape has the lists in a second column, portrait below the stats.
		Vector3 lists = landscape ? new Vector3(150, 280, 0) : new Vector3(left, y - 40, 0);
		category("Weapons", screen, lists, new string[] { "melee", "ranged" });
		category("Armour", screen, lists + new Vector3(0, -80, 0), new string[] { "armour" });
		category("Gear", screen, lists + new Vector3(0, -160, 0), new string[] { "misc", "ammo" });

		UILabel usableTitle = label("Usable", screen, "Use an item");
		usableTitle.transform.localPosition = lists + new Vector3(0, -280, 0);
		BBInventoryUsable usable = usableTitle.gameObject.AddComponent<BBInventoryUsable>();
		usable.categories = new string[] { "healing", "buff" };
		usable.showsWhenEmpty = true;
		usable.listLabel = label("UsableList", usable.gameObject, "");
		usable.listLabel.transform.localPosition = new Vector3(0, -30, 0);
		usable.startLocalPosition = new Vector3(0, -30, 0);
		usable.height = 30;
		// Each usable row is a prefab whose clickable child sends buttonDidPress to the row's
		// root.
		GameObject row = prefab("UsableItem");
		GameObject use = make("UseItem", row);
		use.AddComponent<BoxCollider>();
		UIButtonMessage message = use.AddComponent<UIButtonMessage>();
		message.target = row;
		message.functionName = "buttonDidPress";
		row.AddComponent<BBInventoryUsableButton>().label = use.AddComponent<UILabel>();
		usable.buttonPrefab = row;
		return screen;
	}

	/// <summary>
	/// Every T derives from BBInventoryItemQuantity, so itemID is set the same way for each. It is
	/// null for the name and damage labels.
	/// </summary>
	static T stat<T>(string name, GameObject parent, string itemID, float x, float y) where T : BBInventoryItemQuantity
	{
		UILabel value = label(name, parent, "");
		value.transform.localPosition = new Vector3(x, y, 0);
		T quantity = value.gameObject.AddComponent<T>();
		quantity.itemID = itemID;
		return quantity;
	}

	static void category(string name, GameObject parent, Vector3 position, string[] categories)
	{
		UILabel title = label(name, parent, name);
		title.transform.localPosition = position;
		BBInventoryCategory list = title.gameObject.AddComponent<BBInventoryCategory>();
		list.categories = categories;
		list.showsWhenEmpty = true;
		// The list label sits 30 below its title as the title's child.
		label(name + "List", title.gameObject, "").transform.localPosition = new Vector3(0, -30, 0);
	}

	/// <summary>The settings screen: font size and set, sound, music, back buttons, quick dice, free read, bookmarks.</summary>
	static void addSettings(GameObject settings)
	{
		label("SettingsTitle", settings, "Settings").transform.localPosition = new Vector3(-400, 320, 0);
		GameObject close = button("CloseSettings", settings, "Close", null, null);
		close.AddComponent<ScenePanel>().panel = settings;
		close.transform.localPosition = new Vector3(400, 320, 0);

		UILabel fontSize = label("FontSize", settings, "");
		fontSize.transform.localPosition = new Vector3(-400, 260, 0);
		// Both font buttons write their state to the shared FontSize label, and they differ only
		// in the step they take.
		setting("FontSmaller", settings, "-", fontSize, "Font size", null, "BBUpdateFont", -200, 260).fontStep = -1;
		setting("FontLarger", settings, "+", fontSize, "Font size", null, "BBUpdateFont", -150, 260).fontStep = 1;
		setting("FontSet", settings, "", null, "Font", null, "BBUpdateFont", -400, 220).fontSetStep = 1;
		// Toggles with a preference name the setting's key. Those with a notification also
		// announce a change.
		setting("SoundEffects", settings, "", null, "Sound effects", "BBSoundEffectsOn", "BBSoundSettingsChanged", -400, 180);
		setting("Music", settings, "", null, "Music", "BBMusicOn", "BBSoundSettingsChanged", -400, 140);
		// Back buttons show in sections laid out from then on; quick dice and free read are read at the next roll or layout.
		setting("BackButtons", settings, "", null, "Back buttons", "BBShowBackButtons", null, -400, 100);
		setting("QuickDice", settings, "", null, "Quick dice", "BBQuickdiceOn", null, -400, 60);
		setting("FreeRead", settings, "", null, "Free read", "BBFreeReadActive", null, -400, 20);

		label("BookmarksTitle", settings, "Bookmarks").transform.localPosition = new Vector3(150, 260, 0);
		GameObject list = make("BookmarkList", settings);
		list.transform.localPosition = new Vector3(150, 220, 0);
		BBBookmarkListDisplay bookmarks = list.AddComponent<BBBookmarkListDisplay>();
		bookmarks.spacing = 30;
		// The note label doubles as BBUILabelContent for the bookmark list.
		bookmarks.note = label("BookmarkNote", list, "").gameObject.AddComponent<BBUILabelContent>();
		// The row prefab mirrors the usable rows: its child sends buttonDidPress to the row, which
		// labels the bookmark.
		GameObject row = prefab("BookmarkRow");
		BBBookmarkItemDisplay item = row.AddComponent<BBBookmarkItemDisplay>();
		GameObject mark = make("Bookmark", row);
		mark.AddComponent<BoxCollider>();
		UIButtonMessage message = mark.AddComponent<UIButtonMessage>();
		message.target = row;
		message.functionName = "buttonDidPress";
		item.label = mark.AddComponent<UILabel>();
		bookmarks.bookmarkPrefab = row;
		GameObject last = button("LastBookmark", settings, "Last Bookmark", null, null);
		// Unlike the place-bookmark button, this one has loadsLast set.
		last.AddComponent<SceneBookmark>().loadsLast = true;
		last.transform.localPosition = new Vector3(150, -300, 0);
	}

	/// <summary>A settings control: a clickable label that shows its setting, or shows it in another label.</summary>
	static SceneSetting setting(string name, GameObject parent, string text, UILabel shown, string caption, string preference, string notification, float x, float y)
	{
		UILabel control = label(name, parent, text);
		control.transform.localPosition = new Vector3(x, y, 0);
		control.gameObject.AddComponent<BoxCollider>();
		SceneSetting setting = control.gameObject.AddComponent<SceneSetting>();
		// With no separate label given, the control shows its own state. The font buttons pass
		// fontSize so both report in one place.
		setting.stateLabel = shown == null ? control : shown;
		setting.caption = caption;
		setting.preference = preference;
		setting.notification = notification;
		return setting;
	}
}
