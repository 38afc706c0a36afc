/*
 * Builds the achievement parts of the game page and the menu. On the page, addAchievementScreens
 * adds only the achievement toast. On the menu, addMenuAchievements builds an achievements screen
 * of eight tiles plus its own toast, and addMenuGallery builds a gallery screen of pictures and an
 * alternate cover plus the full-screen viewer. The toast and the viewer each sit at a far local
 * offset under their own camera, apart from the other screens.
 */
using UnityEngine;

public static partial class Scenes
{
	static partial void addAchievementScreens(GameObject page)
	{
		achievementPopup(page);
	}

	/// <summary>The "achievement gained" toast, on its own camera over the scene, shrunk away until it pops.</summary>
	static void achievementPopup(GameObject parent)
	{
		GameObject area = make("AchievementToast", parent);
		// The toast sits far to the left of its parent, and its camera frames it there.
		area.transform.localPosition = new Vector3(-7000, 3000, 0);
		camera("ToastCamera", area, 10);
		GameObject popup = make("BBAchievementPopup", area);
		popup.transform.localPosition = new Vector3(0, 330, 0);
		popup.AddComponent<UIPanel>();
		popup.AddComponent<BBAchievementPopup>().achievementLabel = label("AchievementLabel", popup, "");
		// The scale is set to zero after the components are attached, so the toast is fully built
		// while it shows nothing.
		popup.transform.localScale = Vector3.zero;
	}

	/// <summary>Eight tiles that BBAchievementViewController fills in the configured order; a tile's click pops its toast.</summary>
	static void addMenuAchievements(GameObject menu)
	{
		GameObject screen = menuScreen("AchievementsScreen", menu, "Achievements", "Achievements", 100, 7000);
		// Rows run 80 apart from y 250 down: tile 0 is at 250 and tile 7 is at -310.
		for (int i = 0; i < 8; i++)
		{
			GameObject tile = make("AchievementTile", screen);
			tile.transform.localPosition = new Vector3(0, 250 - i * 80, 0);
			// The collider lets the tile receive clicks.
			tile.AddComponent<BoxCollider>();
			BBAchievementButton achievementButton = tile.AddComponent<BBAchievementButton>();
			achievementButton.mySprite = make("Thumbnail", tile).AddComponent<UISprite>();
			achievementButton.mySprite.transform.localPosition = new Vector3(-100, 0, 0);
			achievementButton.mySprite.transform.localScale = new Vector3(64, 64, 1);
			achievementButton.myLabel = label("Name", tile, "");
		}
		screen.AddComponent<BBAchievementViewController>();
		// The menu gets its own toast, at the same local offset as the page's toast.
		achievementPopup(menu);
	}

	/// <summary>A picture per image achievement and the alternate cover; a click on an unlocked one shows it in "bigImage".</summary>
	static void addMenuGallery(GameObject menu)
	{
		GameObject screen = menuScreen("ArtGallery", menu, "Gallery", "Art Gallery", 50, 9000);
		int i = 0;
		// BBAchievementController.instance must already be set, since a null instance throws here.
		// The number of pictures follows the list's length.
		foreach (BBAchievement achievement in BBAchievementController.instance.imageAchievementList())
		{
			GameObject picture = make("GalleryPicture", screen);
			// Pictures step 150 to the right from x -300: the first is at -300 and the fifth at
			// 300. Nothing wraps, so a longer list keeps running right.
			picture.transform.localPosition = new Vector3(-300 + i++ * 150, 150, 0);
			picture.AddComponent<BoxCollider>();
			BBBotZArtGalleryButton galleryButton = picture.AddComponent<BBBotZArtGalleryButton>();
			galleryButton.achievementID = achievement.gameID;
			// The button gets an empty array rather than null.
			galleryButton.extraSprites = new UISprite[0];
			galleryButton.mySprite = make("Thumbnail", picture).AddComponent<UISprite>();
			galleryButton.mySprite.transform.localScale = new Vector3(96, 128, 1);
			// Thumbnails start inactive.
			galleryButton.mySprite.gameObject.SetActive(false);
			galleryButton.label = label("Name", picture, "");
			galleryButton.label.transform.localPosition = new Vector3(0, -80, 0);
		}
		GameObject cover = make("AltCover", screen);
		cover.transform.localPosition = new Vector3(-300, -100, 0);
		cover.AddComponent<BoxCollider>();
		BBGalleryCoverButton coverButton = cover.AddComponent<BBGalleryCoverButton>();
		coverButton.achievementID = "achScavenger";
		coverButton.thumbImageName = "altCoverThumb";
		// The same loaded resource goes into both texture fields. The `as` cast leaves them null
		// if the resource is missing or is not a Texture.
		coverButton.forceBigTexture = coverButton.forceBigTexture_fr = Resources.Load("GAML/sampleBookImages/sampleImage") as Texture;
		coverButton.mySprite = make("Thumbnail", cover).AddComponent<UISprite>();
		coverButton.mySprite.transform.localScale = new Vector3(96, 128, 1);
		coverButton.mySprite.gameObject.SetActive(false);
		screen.AddComponent<BBArtGalleryViewController>();
		// The viewer is built beside the menu, not inside the gallery screen.
		bigImage(menu);
	}

	/// <summary>The full-screen viewer "bigImage" on its own camera: a click on the backdrop hides the picture.</summary>
	static void bigImage(GameObject parent)
	{
		GameObject area = make("BigImageArea", parent);
		area.transform.localPosition = new Vector3(-9000, 0, 0);
		camera("BigImageCamera", area, 20);
		GameObject viewer = make("bigImage", area);
		viewer.AddComponent<BBInventoryColumnActivator>();
		BBBigImage big = viewer.AddComponent<BBBigImage>();
		// A click on the backdrop sends "hide" to the viewer object itself.
		GameObject backdrop = button("Backdrop", viewer, null, viewer, "hide");
		// The backdrop covers 1024 by 768 units.
		backdrop.transform.localScale = new Vector3(1024, 768, 1);
		// The flag field holds the backdrop's sprite, and the next line names it through a cast.
		big.flag = backdrop.AddComponent<UISprite>();
		((UISprite)big.flag).spriteName = "backdrop";
		big.image = make("BigImage", viewer).AddComponent<UITexture>();
		// This call comes after the backdrop and the image are made, so it reaches all of the
		// viewer's children.
		viewer.setChildrenActive(false);
	}
}
