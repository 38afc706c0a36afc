/*
 * Builds the reading half of the game page from code: a book object set far from the origin holds
 * the word and line pools and the page flipper with its page and overlay cameras, while the master
 * layout, font controller, link and image managers sit on the page itself. Each pool or manager is
 * handed a prefab assembled here, and the master layout and the flipper are linked both ways. An
 * interface object with its own camera carries the page number, the page markers chosen by screen
 * shape and the title header, and a touch controller over the page camera takes key input.
 */
using UnityEngine;

public static partial class Scenes
{
	/// <summary>Where the pages lie, away from the interface cameras at the origin.</summary>
	static readonly Vector3 bookPosition = new Vector3(0, -3000, 0);

	/// <summary>
	/// The reading parts of GamePage: the master layout with its pools, link and image managers, the page
	/// flipper with its cameras and markers, the page number, the portrait header, fonts and key input.
	/// </summary>
	static partial void addReading(GameObject page)
	{
		GameObject book = make("Book", page);
		// Everything parented under the book below (both pools, the flipper and its cameras)
		// inherits this offset.
		book.transform.localPosition = bookPosition;

		GameObject layoutObject = make("MasterLayout", page);
		layoutObject.tag = "masterLayout";
		BBMasterLayout masterLayout = layoutObject.AddComponent<BBMasterLayout>();

		// Two font sets, for the settings screen to switch between.
		BBFontController fonts = make("FontController", page).AddComponent<BBFontController>();
		fonts.fontSets = new BBFontSet[] { fontSet("serif", "Serif"), fontSet("sans", "Sans") };
		// The low-quality list is the same array object, so both lists always hold the same two
		// sets.
		fonts.fontSetsLOW = fonts.fontSets;
		fonts.labelFont = font("Label");
		fonts.handwrittenFont = font("Handwritten");

		GameObject word = prefab("Word");
		word.AddComponent<TextMesh>();
		word.AddComponent<MeshRenderer>();
		word.AddComponent<BBLayoutWord>();
		BBWordPool wordPool = make("WordPool", book).AddComponent<BBWordPool>();
		wordPool.wordPrefab = word;
		wordPool.preloadBufferSize = 200;

		GameObject line = prefab("Line");
		line.AddComponent<BBMultiPassLayoutLine>();
		BBLinePool linePool = make("LinePool", book).AddComponent<BBLinePool>();
		linePool.itemPrefab = line;
		linePool.lineSpacing = 1.5f;
		linePool.lineWidth = 400;
		linePool.pageHeight = 600;

		GameObject linkButton = prefab("LinkButton");
		linkButton.AddComponent<BoxCollider>();
		UISprite linkSprite = make("LinkSprite", linkButton).AddComponent<UISprite>();
		// The image button drives the child sprite made just above, so button, collider and sprite
		// stay in one object tree.
		linkButton.AddComponent<UIImageButton>().target = linkSprite;
		linkButton.AddComponent<BBLayoutImage>();
		linkButton.AddComponent<BBStoryLinkAction>();
		masterLayout.linkManager = make("LinkManager", page).AddComponent<BBLayoutLinkManager>();
		masterLayout.linkManager.arrowButtonPrefab = linkButton;

		GameObject image = prefab("InlineImage");
		image.AddComponent<BoxCollider>();
		BBInlineImage inlineImage = image.AddComponent<BBInlineImage>();
		inlineImage.imageRenderer = make("imageRenderer", image).AddComponent<MeshRenderer>();
		masterLayout.imageManager = make("ImageManager", page).AddComponent<BBLayoutImageManager>();
		// One prefab serves both the masked and the unmasked case; addMedia therefore finds a
		// BBZoomableImage already on it the second time round its loop and adds nothing more.
		masterLayout.imageManager.maskedImagePrefab = image;
		masterLayout.imageManager.nonMaskedImagePrefab = image;

		BBPageFlipper flipper = make("PageFlipper", book).AddComponent<BBPageFlipper>();
		flipper.masterLayout = masterLayout;
		flipper.pageCamera = camera("PageCamera", book, 0);
		flipper.overlayObject = make("PageFlipOverlay", book);
		flipper.overlayPlayhead = flipper.overlayObject.AddComponent<BBPageFlipPlayhead>();
		flipper.overlayCamera = camera("OverlayCamera", flipper.overlayObject, 1);
		masterLayout.pageFlipper = flipper;

		// The interface over the pages: page number, page markers and the portrait header.
		GameObject ui = make("ReadingUI", page);
		camera("ReadingUICamera", ui, 2);
		UILabel number = label("PageNumber", ui, "");
		number.transform.localPosition = new Vector3(0, 360, 0);
		number.gameObject.AddComponent<BBPageNumberDisplay>();
		flipper.markerController = marker("PageMarker", ui, new Vector3(0, -360, 0));
		flipper.markerControllerLS_Left = marker("PageMarkerLeft", ui, new Vector3(-256, -360, 0));
		flipper.markerControllerLS_Right = marker("PageMarkerRight", ui, new Vector3(256, -360, 0));
		// The screen shape is read once, at build time: for 1024 by 768 landscape is true, so the
		// two side markers show and the centred one is hidden; a square screen counts as portrait.
		bool landscape = BBGameScreen.Width() > BBGameScreen.Height();
		flipper.markerController.gameObject.SetActive(!landscape);
		flipper.markerControllerLS_Left.gameObject.SetActive(landscape);
		flipper.markerControllerLS_Right.gameObject.SetActive(landscape);

		GameObject header = make("PortraitHeader", ui);
		header.transform.localPosition = new Vector3(0, 340, 0);
		BBPortraitHeader portraitHeader = header.AddComponent<BBPortraitHeader>();
		GameObject title = make("TitleHeader", header);
		// labelFont is a bare Font made by font(), so the header's text mesh gets only a font name
		// from here.
		title.AddComponent<TextMesh>().font = fonts.labelFont;
		title.AddComponent<MeshRenderer>();
		portraitHeader.titleHeader = title.AddComponent<BBConfigTextMesh>();
		portraitHeader.titleHeader.configKey = "bookTitle";
		portraitHeader.titleHeader.maxWidth = 600;
		GameObject sectionHeader = make("SectionHeader", header);
		portraitHeader.sectionHeader = sectionHeader.AddComponent<TextMesh>();
		portraitHeader.sectionHeader.font = fonts.labelFont;
		portraitHeader.sectionHeader.text = "ARCHIVE";
		sectionHeader.AddComponent<MeshRenderer>();

		// Arrow keys and space come in as the Horizontal and Jump axes.
		BBTouchController touch = make("TouchController", page).AddComponent<BBTouchController>();
		// The page camera is the only camera this controller gets here; addMedia prepends its zoom
		// camera to the cameras of the touch controller it finds in the scene.
		touch.cameras = new Camera[] { flipper.pageCamera };
		touch.cullingMask = -1;
	}

	static BBFontSet fontSet(string key, string fontName)
	{
		BBFontSet set = new BBFontSet();
		set.fontKey = key;
		// For example fontSet("serif", "Serif") yields key serif with fonts named SerifRegular,
		// SerifBold and SerifItalic.
		set.regular = font(fontName + "Regular");
		set.bold = font(fontName + "Bold");
		set.italic = font(fontName + "Italic");
		return set;
	}

	static Font font(string name)
	{
		// A fresh Font with only its name set; no font data is loaded here, unlike clip in the
		// media part, which reads from Resources.
		Font f = new Font();
		f.name = name;
		return f;
	}

	static BBPageMarkerController marker(string name, GameObject parent, Vector3 position)
	{
		// Each marker is a label that starts with empty text, with the controller added beside it
		// on the same object.
		UILabel markerLabel = label(name, parent, "");
		markerLabel.transform.localPosition = position;
		return markerLabel.gameObject.AddComponent<BBPageMarkerController>();
	}
}
