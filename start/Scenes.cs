/*
 * Builds the game's scenes from code for EngineHost: registerAll pairs each scene name with its
 * builder, and a builder creates GameObjects with their components and field values set.
 * loadScene's BBControllerCreator receives the persistent controller prefab, and its
 * BBPreLoadScene then moves on to mainMenu. mainMenu's NewAdventure button looks up
 * "_SCENE_CONTROL", so the controllers must exist before the menu is built. GamePage and some
 * parts of the menu and controllers are filled in by partial builders.
 */
using System;
using UnityEngine;

/// <summary>
/// The scenes the code loads, built as the engine's scene files would hold them: GameObjects with the
/// project's components and their inspector fields set. Prefabs are inactive GameObjects.
/// </summary>
public static partial class Scenes
{
	public static void registerAll()
	{
		EngineHost.RegisterScene("preload", buildPreload);
		EngineHost.RegisterScene("mainMenu", buildMainMenu);
		EngineHost.RegisterScene("loadScene", buildLoadScene);
		EngineHost.RegisterScene("GamePage", buildGamePage);
	}

	static void buildPreload()
	{
		make("PreLoad").AddComponent<BBPreLoadScene>();
	}

	static void buildLoadScene()
	{
		GameObject creator = make("ControllerCreator");
		BBControllerCreator controllerCreator = creator.AddComponent<BBControllerCreator>();
		controllerCreator.supportedLanguages = new BBLanguage[] { BBLanguage.ENGLISH, BBLanguage.FRENCH };
		// The creator gets the controller prefab, which is built inactive like every prefab here.
		controllerCreator.sceneControlPrefab = sceneControlPrefab();
		creator.AddComponent<BBPreLoadScene>().nextSceneName = "mainMenu";
	}

	/// <summary>The persistent controllers, instantiated once as "_SCENE_CONTROL".</summary>
	static GameObject sceneControlPrefab()
	{
		GameObject control = prefab("SceneControl");
		control.AddComponent<BBConfigManager>();
		control.AddComponent<BBNotificationServer>();
		control.AddComponent<BBOrientationController>();
		control.AddComponent<BBGameController>();
		control.AddComponent<BBAchievementController>();
		control.AddComponent<BBSceneLoadController>();
		// BBSteamController is looked up by name in the assembly that holds BBGameController, not
		// referenced directly.
		control.AddComponent(typeof(BBGameController).Assembly.GetType("BBSteamController"));
		control.AddComponent<IdleWorkQueue>();
		control.AddComponent<FPSCap>();
		// The scene loader lives on a child object named BBSceneLoader, so it moves with the
		// control object.
		make("BBSceneLoader", control).AddComponent<BBSceneLoader>();
		addSceneControl(control);
		return control;
	}

	static void buildMainMenu()
	{
		GameObject menu = make("MainMenu");
		// Host.inView gives each point a z of minus the camera depth, so objects under
		// higher-depth cameras sort ahead of this one.
		camera("MenuCamera", menu, 0);
		// GameObject.Find returns null when no active object has this name, which would leave
		// NewAdventure's message without a target.
		GameObject control = GameObject.Find("_SCENE_CONTROL");
		// NewAdventure does two things on click: its UIButtonMessage sends restartBook to the
		// control object, and its SceneButton loads GamePage.
		GameObject newAdventure = button("NewAdventure", menu, "New Adventure", control, "restartBook");
		newAdventure.AddComponent<SceneButton>().scene = "GamePage";
		// A y of 200 against Continue's 150 puts NewAdventure first in Host's top-down order.
		newAdventure.transform.localPosition = new Vector3(0, 200, 0);
		// With no function, Continue gets no UIButtonMessage and only changes scene.
		GameObject resume = button("Continue", menu, "Continue", null, null);
		resume.AddComponent<SceneButton>().scene = "GamePage";
		resume.transform.localPosition = new Vector3(0, 150, 0);
		addMenuScreens(menu);
	}

	static void buildGamePage()
	{
		GameObject page = make("GamePage");
		addReading(page);
		addLinks(page);
		addCombat(page);
		addCharacterScreens(page);
		addAchievementScreens(page);
		addMedia(page);
	}

	// Each part of a scene is built in its own file.
	static partial void addSceneControl(GameObject control);
	/// <summary>
	/// A partial method with no body compiles to nothing, and calls to it vanish with it.
	/// </summary>
	static partial void addMenuScreens(GameObject menu);
	static partial void addReading(GameObject page);
	static partial void addLinks(GameObject page);
	static partial void addCombat(GameObject page);
	static partial void addCharacterScreens(GameObject page);
	static partial void addAchievementScreens(GameObject page);
	static partial void addMedia(GameObject page);

	// ---- building blocks ----

	public static GameObject make(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			// A child starts at its parent's origin; callers move it afterwards.
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}

	/// <summary>An orthographic camera one pixel a unit over the screen, centred at the parent's origin.</summary>
	public static Camera camera(string name, GameObject parent, float depth)
	{
		GameObject go = make(name, parent);
		go.transform.localPosition = new Vector3(0, 0, -10);
		Camera cam = go.AddComponent<Camera>();
		// Half the screen height as orthographic size gives one world unit per pixel, e.g. 384 for
		// a 768-pixel screen.
		cam.orthographicSize = Screen.height / 2f;
		cam.depth = depth;
		return cam;
	}

	public static GameObject prefab(string name)
	{
		GameObject go = new GameObject(name);
		// Deactivating at once is what marks an object as a prefab here.
		go.SetActive(false);
		return go;
	}

	public static UILabel label(string name, GameObject parent, string text)
	{
		UILabel label = make(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>An NGUI button: a label, a collider and a UIButtonMessage sending function to target.</summary>
	public static GameObject button(string name, GameObject parent, string text, GameObject target, string function)
	{
		GameObject go = make(name, parent);
		// With the collider enabled, Host.screen prints the Label child's text under this button's
		// name, the name that click looks for.
		go.AddComponent<BoxCollider>();
		label("Label", go, text);
		if (function != null)
		{
			UIButtonMessage message = go.AddComponent<UIButtonMessage>();
			message.target = target;
			message.functionName = function;
		}
		return go;
	}
}
