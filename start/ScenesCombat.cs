using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>Where the combat interface lies, under its own camera below the popup's.</summary>
	static readonly Vector3 combatPosition = new Vector3(0, 6000, 0);
	/// <summary>Where the 3D model stages (combat, xenos archive) lie; the combat keeps its grid at x 0.</summary>
	static readonly Vector3 modelStagePosition = new Vector3(0, -10000, 0);

	// The effects the combat plays by name, and the sample book's weapons (each gets its own effect).
	static readonly string[] combatEffectIDs = { "Miss", "Glance", "Hit", "Crit", "HonourHit", "HonourPeak", "AttackedRanged", "AttackedClose" };
	static readonly string[] combatWeaponIDs = { "chainsword", "combatKnife", "powerSword", "bolter", "autogun", "StormBolter", "Chainsword", "CombatKnife" };

	/// <summary>
	/// The GW combat panel of GamePage: the model stage with display points and the model camera, the
	/// enemy prefabs named as the book's enemy records' prefab, the player's combatant and stats, the
	/// enemy info, the weapon, the action and target buttons, the honour meter and the effects. The
	/// combat popup is the scene's popup panel.
	/// </summary>
	static partial void addCombat(GameObject page)
	{
		GameObject stage = make("CombatStage", page);
		stage.transform.position = modelStagePosition;
		GameObject panel = make("CombatPanel", page);
		panel.transform.position = combatPosition;
		Camera uiCamera = camera("CombatCamera", page, 4);
		uiCamera.transform.position = combatPosition + new Vector3(0, 0, -10);

		GWCombatController combat = panel.AddComponent<GWCombatController>();
		panel.AddComponent<BBUIPanelCrusher>();
		combat.combatPopup = Object.FindObjectOfType(typeof(GWPopupPanel)) as GWPopupPanel;

		combat.modelStage = stage;
		combat.modelGrid = make("ModelGrid", stage);
		combat.modelCamera = modelCamera(stage);
		combat.displayPointList = displayPoints(stage);
		combat.enemyPrefabs = new List<GameObject> { enemyPrefab("Cultist", "Cultist"), enemyPrefab("Servitor", "Servitor") };
		combat.particleList = new List<GWCombatParticle>();
		foreach (string id in combatEffectIDs)
			combat.particleList.Add(combatParticle(id, stage, id));
		combat.particleList.Add(combatParticle("WeaponEffect", stage, combatWeaponIDs));
		combat.honourParticles = make("HonourParticles", stage);
		combat.honourParticles.AddComponent<ParticleSystem>();

		GWCombatant player = make("PlayerCombatant", panel).AddComponent<GWCombatant>();
		combat.playerCombatant = player.gameObject;

		combat.clickScreen = make("ClickScreen", panel);
		combat.clickScreen.AddComponent<BoxCollider>();
		combat.clickScreen.SetActive(false);
		combat.swipeSelect = make("SwipeSelect", panel);
		combat.swipeSelect.AddComponent<BoxCollider>();

		// The selected enemy: title, info pages (the button turns them) and a dot per page.
		GameObject enemyInfo = make("EnemyInfo", panel);
		enemyInfo.transform.localPosition = new Vector3(0, 320, 0);
		GWEnemyDot enemyDot = enemyInfo.AddComponent<GWEnemyDot>();
		enemyDot.thePlayer = player;
		enemyDot.enemyTitle = place(label("EnemyTitle", enemyInfo, ""), 0, 30);
		enemyDot.enemyInfo = place(label("EnemyInfoText", enemyInfo, ""), 0, -10);
		enemyDot.enemyAction = place(label("EnemyAction", enemyInfo, ""), 0, -50);
		enemyDot.spriteList = dots("EnemyDot", enemyInfo, 5, -80);
		button("EnemyInfoButton", enemyInfo, "INFO", panel, "ShowEnemyInfo").transform.localPosition = new Vector3(300, 0, 0);
		combat.enemyActionInfo = place(label("EnemyActionInfo", panel, ""), 0, 180);
		combat.enemyTuteBox = place(make("EnemyTuteBox", enemyInfo).AddComponent<UISprite>(), 0, 0);
		combat.enemyTuteBox.spriteName = "tuteBox";
		combat.enemyTuteBox.gameObject.SetActive(false);

		GameObject selectLeft = button("SelectLeft", panel, "<", panel, "SelectLeft");
		selectLeft.transform.localPosition = new Vector3(-450, 100, 0);
		combat.selectLeft = selectLeft.AddComponent<UIButton>();
		GameObject selectRight = button("SelectRight", panel, ">", panel, "SelectRight");
		selectRight.transform.localPosition = new Vector3(450, 100, 0);
		combat.selectRight = selectRight.AddComponent<UIButton>();
		combat.currWeaponChance = place(label("WeaponChance", panel, ""), 0, 100);
		combat.effectLabel = place(label("EffectLabel", panel, ""), 0, 60);

		// The player: avatar by wounds and five stat rows (wounds and actions, weapon skill, strength,
		// toughness, armour); a hit shows the damage in their place for a moment.
		GameObject playerInfo = make("PlayerInfo", panel);
		playerInfo.transform.localPosition = new Vector3(-380, -120, 0);
		GWPlayerInfoToggle info = playerInfo.AddComponent<GWPlayerInfoToggle>();
		info.avatar = place(make("PlayerAvatar", playerInfo).AddComponent<UISprite>(), 0, 60);
		info.avatar.spriteName = "avatarFine";
		GWPlayerDamageAvatar damageAvatar = info.avatar.gameObject.AddComponent<GWPlayerDamageAvatar>();
		damageAvatar.thePlayer = player;
		damageAvatar.theAvatar = info.avatar;
		damageAvatar.stateList = new List<GWDamageState> { damageState(0.66f, "avatarFine"), damageState(0.33f, "avatarHurt"), damageState(-1f, "avatarCritical") };
		GameObject stats = make("PlayerStats", playerInfo);
		info.infoList = new List<GameObject> { stats };
		info.titlesList = new List<UILabel>();
		info.statsList = new List<UILabel>();
		info.ratingsList = new List<UILabel>();
		string[] titles = { "", "WEAPON SKILL", "STRENGTH", "TOUGHNESS", "ARMOUR" };
		for (int i = 0; i < titles.Length; i++)
		{
			info.titlesList.Add(place(label("StatTitle", stats, titles[i]), -60, -40 * i));
			info.statsList.Add(place(label("StatValue", stats, ""), 40, -40 * i));
			info.ratingsList.Add(place(label("StatRating", stats, ""), 110, -40 * i));
		}
		GameObject damage = make("PlayerDamage", playerInfo);
		info.damageLabel = label("DamageLabel", damage, "");
		damage.SetActive(false);
		combat.playerInfo = info;

		// The current weapon, its ammo and a dot per weapon; the arrows switch weapons.
		GameObject weapon = make("WeaponPanel", panel);
		weapon.transform.localPosition = new Vector3(0, -200, 0);
		combat.weaponLabel = label("WeaponLabel", weapon, "");
		combat.weaponRangedSprite = place(make("WeaponRangedSprite", weapon).AddComponent<UISprite>(), 0, -40);
		combat.weaponMeleeSprite = place(make("WeaponMeleeSprite", weapon).AddComponent<UISprite>(), 0, -40);
		combat.ammoLabel = place(label("AmmoLabel", weapon, ""), 120, -40);
		combat.reloadLabel = place(label("ReloadLabel", weapon, ""), 0, -80);
		combat.reloadLabel.alpha = 0;
		GWWeaponDot weaponDot = weapon.AddComponent<GWWeaponDot>();
		weaponDot.thePlayer = player;
		weaponDot.spriteList = dots("WeaponDot", weapon, 4, -120);
		button("WeaponLeft", weapon, "<", panel, "SelectWeaponLeft").transform.localPosition = new Vector3(-150, 0, 0);
		button("WeaponRight", weapon, ">", panel, "SelectWeaponRight").transform.localPosition = new Vector3(150, 0, 0);

		combat.attackButton = combatButton("Attack", panel, "ATTACK!", "UseAttack", -120);
		combat.attackLabel = combat.attackButton.transform.Find("Label").GetComponent<UILabel>();
		combat.advanceButton = combatButton("Advance", panel, "ADVANCE", "UseAdvance", -170);
		combat.withdrawButton = combatButton("Withdraw", panel, "WITHDRAW", "UseWithdraw", -220);
		combat.focusButton = combatButton("Focus", panel, "FOCUS", "UseFocus", -270);

		combat.honourMeter = place(make("HonourMeter", panel).AddComponent<UIFilledSprite>(), 380, 330);
		combat.honourMeter.spriteName = "honourMeter";
		place(label("HonourTitle", panel, "HONOUR"), 380, 360);

		// The weapons carried, one slot per weapon type, filled when a combat or roll begins.
		GameObject slots = make("WeaponSlots", panel);
		slots.transform.localPosition = new Vector3(0, -320, 0);
		GWCombatant slotCombatant = make("SlotCombatant", slots).AddComponent<GWCombatant>();
		inventoryWeapon("MeleeSlot", slots, GWWeaponType.MELEE, slotCombatant, -200);
		inventoryWeapon("RangedSlot", slots, GWWeaponType.RANGED, slotCombatant, 100);
	}

	/// <summary>
	/// The main menu's GW parts: the combat tutorial button (GWShowCombatTute answers the click's
	/// doTouchUp) and the xenos archive screen with its own model stage, brief, detail and info pages.
	/// </summary>
	static partial void addMenuCombatParts(GameObject menu)
	{
		GameObject tutorial = button("CombatTutorial", menu, "Combat Training", null, null);
		tutorial.transform.localPosition = new Vector3(0, -100, 0);
		tutorial.AddComponent<GWShowCombatTute>();

		GameObject screen = menuScreen("XenosArchive", menu, "XenosArchiveButton", "Xenos Archive", -150, 11000);
		GameObject stage = make("ArchiveStage", screen);
		stage.transform.localPosition = new Vector3(0, -3000, 0);

		// The info pages observe what the archive posts from its Start, so they are made first.
		GameObject infoPages = make("XenosInfo", screen);
		infoPages.transform.localPosition = new Vector3(0, 250, 0);
		GWXenosDot xenosDot = infoPages.AddComponent<GWXenosDot>();
		xenosDot.enemyTitle = label("XenosTitle", infoPages, "");
		xenosDot.enemyInfo = place(label("XenosInfoText", infoPages, ""), 0, -40);
		xenosDot.enemyAction = place(label("XenosUnknown", infoPages, ""), 0, -80);
		xenosDot.spriteList = dots("XenosDot", infoPages, 4, -120);
		button("XenosInfoNext", infoPages, "NEXT", infoPages, "GWEnemyToggle").transform.localPosition = new Vector3(250, -120, 0);

		GameObject archiveObject = make("Archive", screen);
		GWXenosArchive archive = archiveObject.AddComponent<GWXenosArchive>();
		archive.modelStage = stage;
		archive.modelGrid = make("ArchiveGrid", stage);
		archive.modelCamera = modelCamera(stage);
		archive.modelCamera.gameObject.SetActive(true);
		archive.displayPointList = displayPoints(stage);
		archive.enemyPrefabs = new List<GameObject> { enemyPrefab("Cultist", "Cultist"), enemyPrefab("Servitor", "Servitor") };
		archive.blankEnemy = enemyPrefab("BlankXenos", "???");
		GameObject brief = button("XenosBrief", screen, "", archiveObject, "ShowEnemyInfo");
		brief.transform.localPosition = new Vector3(0, -250, 0);
		archive.currEnemyBrief = brief.transform.Find("Label").GetComponent<UILabel>();
		GameObject detail = make("XenosDetail", screen);
		archive.currEnemyDetail = place(label("XenosDetailText", detail, ""), 0, -300);
		button("XenosDetailClose", detail, "Close", archiveObject, "HideEnemyInfo").transform.localPosition = new Vector3(300, -300, 0);
		detail.SetActive(false);
		button("XenosLeft", screen, "<", archiveObject, "SelectLeft").transform.localPosition = new Vector3(-450, 0, 0);
		button("XenosRight", screen, ">", archiveObject, "SelectRight").transform.localPosition = new Vector3(450, 0, 0);
		button("XenosZoom", screen, "Zoom", archiveObject, "ToggleZoom").transform.localPosition = new Vector3(300, -250, 0);
	}

	static T place<T>(T widget, float x, float y) where T : Component
	{
		widget.transform.localPosition = new Vector3(x, y, 0);
		return widget;
	}

	/// <summary>A camera over a model stage, a few units wide, that the combat moves and shakes.</summary>
	static Camera modelCamera(GameObject stage)
	{
		Camera cam = camera("ModelCamera", stage, 3);
		cam.orthographicSize = 2f;
		cam.gameObject.AddComponent<BBOrientationMover>();
		cam.gameObject.AddComponent<GWObjectShake>();
		cam.gameObject.SetActive(false);
		return cam;
	}

	/// <summary>Five display points 0.6 apart in a row, each with a point per proximity step, further back and up.</summary>
	static List<Transform> displayPoints(GameObject stage)
	{
		List<Transform> points = new List<Transform>();
		for (int i = 0; i < 5; i++)
		{
			GameObject point = make("DisplayPoint", stage);
			point.transform.localPosition = new Vector3((i - 2) * 0.6f, -1f, 0);
			GWDisplayPoint display = point.AddComponent<GWDisplayPoint>();
			display.proximityPointList = new List<Transform>();
			for (int p = 0; p < 6; p++)
				display.proximityPointList.Add(place(make("ProximityPoint", point).transform, 0, 0.4f * p));
			points.Add(point.transform);
		}
		return points;
	}

	/// <summary>An enemy model prefab: combatant and shake on the root, a model child (its head as child 0) showing a text.</summary>
	static GameObject enemyPrefab(string name, string shown)
	{
		GameObject enemy = prefab(name);
		GWCombatant combatant = enemy.AddComponent<GWCombatant>();
		combatant.meleeWeapList = new List<GWWeapon>();
		combatant.rangeWeapList = new List<GWWeapon>();
		enemy.AddComponent<GWObjectShake>();
		GameObject model = make(name + "Model", enemy);
		model.AddComponent<MeshRenderer>();
		model.AddComponent<TextMesh>().text = shown;
		make("Head", model).transform.localPosition = new Vector3(0, 0.5f, 0);
		return enemy;
	}

	static GWCombatParticle combatParticle(string name, GameObject stage, params string[] ids)
	{
		GWCombatParticle particle = make(name, stage).AddComponent<GWCombatParticle>();
		particle.gameObject.AddComponent<ParticleSystem>();
		particle.weaponIDList = new List<string>(ids);
		return particle;
	}

	static GWDamageState damageState(float minPercent, string sprite)
	{
		GWDamageState state = new GWDamageState();
		state.healthMinPercent = minPercent;
		state.avatarSprite = sprite;
		return state;
	}

	static List<UISprite> dots(string name, GameObject parent, int count, float y)
	{
		List<UISprite> list = new List<UISprite>();
		for (int i = 0; i < count; i++)
		{
			UISprite dot = place(make(name, parent).AddComponent<UISprite>(), (i - (count - 1) / 2f) * 30, y);
			dot.spriteName = "opendot";
			list.Add(dot);
		}
		return list;
	}

	static UIButton combatButton(string name, GameObject panel, string text, string function, float y)
	{
		GameObject b = button(name, panel, text, panel, function);
		b.transform.localPosition = new Vector3(380, y, 0);
		return b.AddComponent<UIButton>();
	}

	static void inventoryWeapon(string name, GameObject parent, GWWeaponType type, GWCombatant combatant, float x)
	{
		GameObject slot = make(name, parent);
		slot.transform.localPosition = new Vector3(x, 0, 0);
		GWInventoryWeapon weapon = slot.AddComponent<GWInventoryWeapon>();
		weapon.weaponType = type;
		weapon.playerCombatant = combatant;
		weapon.weaponName = label("SlotWeaponName", slot, "EMPTY");
		weapon.weaponSprite = place(make("SlotWeaponSprite", slot).AddComponent<UISprite>(), 0, -30);
		weapon.damageAmount = place(label("SlotWeaponDetails", slot, ""), 150, 0);
	}
}
