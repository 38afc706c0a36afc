using UnityEngine;

public static partial class Scenes
{
	/// <summary>Where the full-screen image opens, seen by its own camera away from the pages and the interface.</summary>
	public static readonly Vector3 zoomPosition = new Vector3(0, 9000, 0);

	/// <summary>The cross-promo web config; served from Resources/Media/crossPromo by a server on this machine.</summary>
	public static string crossPromoConfigURL = "http://127.0.0.1:8000/webConfig.json";

	static readonly string[] soundNames = { "Honour_Fire_02", "Honour_PowerUp", "fight16kMono", "Bolter", "Chainsword" };

	/// <summary>
	/// The media parts of GamePage: the full-screen image that zoomable inline images open (with its camera
	/// first in the touch controller's list) and the page shimmer.
	/// </summary>
	static partial void addMedia(GameObject page)
	{
		GameObject zoomArea = make("ZoomArea", page);
		zoomArea.transform.localPosition = zoomPosition;
		Camera zoomCamera = camera("ZoomCamera", zoomArea, 10);
		zoomCamera.gameObject.tag = "MainCamera";

		// The root stays at the origin: BBZoomToucher moves the zoomer's local position to world points.
		GameObject fullScreen = prefab("FullScreenImage");
		fullScreen.tag = "touchable";
		BoxCollider tapArea = fullScreen.AddComponent<BoxCollider>();
		tapArea.size = new Vector3(Screen.width, Screen.height, 1);
		tapArea.center = zoomPosition + new Vector3(0, 0, -2);
		fullScreen.AddComponent<BBTouchableButton>();
		BBFullScreenImage fullScreenImage = fullScreen.AddComponent<BBFullScreenImage>();
		fullScreenImage.popupCamera = zoomCamera;
		GameObject backdrop = make("Backdrop", fullScreen);
		backdrop.transform.localPosition = zoomPosition;
		backdrop.transform.localScale = new Vector3(Screen.width, Screen.height, 1);
		UISprite black = backdrop.AddComponent<UISprite>();
		black.spriteName = "black";
		black.alpha = 0;
		fullScreenImage.blackBackdrop = backdrop.AddComponent<BBFader>();
		GameObject zoomer = make("Zoomer", fullScreen);
		zoomer.transform.localPosition = zoomPosition;
		zoomer.transform.localScale = new Vector3(2, 2, 1);
		zoomer.AddComponent<BoxCollider>();
		fullScreenImage.image = zoomer.AddComponent<BBInlineImage>();
		GameObject picture = make("BigImage", zoomer);
		fullScreenImage.image.imageRenderer = picture.AddComponent<MeshRenderer>();
		fullScreenImage.imageFader = picture.AddComponent<BBFader>();
		zoomer.AddComponent<BBZoomSimple>().zoomTiles = new GameObject[] { picture };
		BBZoomToucher zoomToucher = zoomer.AddComponent<BBZoomToucher>();
		zoomToucher.minScale = 2;
		zoomToucher.minViewScale = 2;
		zoomToucher.maxScale = 8;

		BBLayoutImageManager imageManager = Object.FindObjectOfType(typeof(BBLayoutImageManager)) as BBLayoutImageManager;
		foreach (GameObject inlineImage in new GameObject[] { imageManager.maskedImagePrefab, imageManager.nonMaskedImagePrefab })
		{
			if (inlineImage.GetComponent<BBZoomableImage>() != null) continue;
			inlineImage.AddComponent<BBZoomableImage>().fullScreenImagePrefab = fullScreen;
			inlineImage.AddComponent<BBTouchableButton>();
		}
		BBTouchController touch = Object.FindObjectOfType(typeof(BBTouchController)) as BBTouchController;
		Camera[] cameras = new Camera[touch.cameras.Length + 1];
		cameras[0] = zoomCamera;
		touch.cameras.CopyTo(cameras, 1);
		touch.cameras = cameras;

		GameObject shimmer = make("PageShimmer", page);
		shimmer.AddComponent<MeshRenderer>();
		shimmer.AddComponent<GWPageShimmer>();
	}

	/// <summary>
	/// The media parts of the main menu: the persistent sound controller (made once, it survives loads), the
	/// cross-promo tab and the cross-promo list with its own camera, and the touch controller (taps and keys).
	/// </summary>
	static partial void addMenuMediaParts(GameObject menu)
	{
		if (GameObject.Find("SoundFX") == null) soundFX();

		GameObject tab = make("CrossPromoTab", menu);
		tab.transform.localPosition = new Vector3(Screen.width / 2 + 63, 0, 0);
		BBCrossPromoTab promoTab = tab.AddComponent<BBCrossPromoTab>();
		promoTab.webConfigURL = crossPromoConfigURL;
		promoTab.webTexture = make("TabImage", tab);
		promoTab.webTexture.AddComponent<UITexture>();
		BBWebTexture webTexture = promoTab.webTexture.AddComponent<BBWebTexture>();
		webTexture.completionDelegate = tab;
		webTexture.spinner = make("Spinner", tab);
		webTexture.spinner.AddComponent<UISprite>().spriteName = "spinner";
		promoTab.button = linkButton("TabButton", tab, "crossPromoTab");

		GameObject list = make("CrossPromoList", menu);
		list.transform.localPosition = new Vector3(4000, 0, 0);
		Camera promoCamera = camera("CrossPromoCamera", list, -1);
		promoCamera.gameObject.tag = "MainCamera";
		GameObject section = make("CrossPromoSection", list);
		section.transform.localPosition = new Vector3(0, 300, 0);
		BBCrossPromoSectionLayout layout = section.AddComponent<BBCrossPromoSectionLayout>();
		layout.sectionHeader = make("SectionHeader", section);
		layout.sectionHeader.AddComponent<UISprite>().spriteName = "crossPromoHeader";
		promoTab.secondaryButton = linkButton("CrossPromoIcon", section, "crossPromoIcon");
		GameObject moreBooks = linkButton("MoreGamebooksIcon", section, "moreGamebooksIcon");
		moreBooks.GetComponent<BBCrossPromoLinkButton>().linkURL = BBConfigManager.instance.stringForKey("moreGamebooksLink_" + BBConfigManager.platformConfigKey());
		layout.icons = new GameObject[] { promoTab.secondaryButton, moreBooks };
		list.AddComponent<BBCrossPromoScrollController>();

		// The tab and the icons are touchables: taps reach them through the touch controller, which also
		// posts the Escape, Menu and BackQuote keys.
		BBTouchController touch = make("TouchController", menu).AddComponent<BBTouchController>();
		touch.cameras = new Camera[] { GameObject.Find("MenuCamera").GetComponent<Camera>(), promoCamera };
		touch.cullingMask = -1;
	}

	static GameObject linkButton(string name, GameObject parent, string sprite)
	{
		GameObject go = make(name, parent);
		go.tag = "touchable";
		go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		go.AddComponent<UISprite>().spriteName = sprite;
		go.AddComponent<BBCrossPromoLinkButton>();
		go.AddComponent<BBTouchableButton>();
		return go;
	}

	/// <summary>The sound controller: effect sources, two faded music sources, clips from Resources/Media/soundFX.</summary>
	static void soundFX()
	{
		GameObject go = make("SoundFX");
		BBSoundFX sound = go.AddComponent<BBSoundFX>();
		sound.buttonClick = clip("buttonClick");
		sound.pageFlip = clip("pageFlip");
		sound.theEnd = clip("theEnd");
		sound.trade = clip("trade");
		sound.fight = clip("fight");
		sound.roll = clip("roll");
		sound.combatHit = clip("combatHit");
		sound.achievementGained = clip("achievementGained");
		sound.achievementButton = clip("achievementButton");
		sound.backgroundMusic = clip("backgroundMusic");
		sound.battleMusic = clip("battleMusic");
		sound.enemyAppear = clip("enemyAppear");
		sound.enemyDisappear = clip("enemyDisappear");
		sound.namedClips = new AudioClip[soundNames.Length];
		for (int i = 0; i < soundNames.Length; i++) sound.namedClips[i] = clip(soundNames[i]);
		sound.musicSourceBackground = music("BackgroundMusic", go, sound.backgroundMusic);
		sound.musicSourceCombat = music("CombatMusic", go, sound.battleMusic);
		sound.sources = new AudioSource[4];
		for (int i = 0; i < sound.sources.Length; i++) sound.sources[i] = make("Effects" + i, go).AddComponent<AudioSource>();
	}

	static BBSoundFader music(string name, GameObject parent, AudioClip clip)
	{
		GameObject go = make(name, parent);
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = true;
		return go.AddComponent<BBSoundFader>();
	}

	static AudioClip clip(string name)
	{
		return Resources.Load("Media/soundFX/" + name) as AudioClip;
	}
}
