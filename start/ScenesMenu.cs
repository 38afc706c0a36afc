using UnityEngine;

public static partial class Scenes
{
	static partial void addMenuScreens(GameObject menu)
	{
		addMenuAchievements(menu);
		addMenuGallery(menu);
		addMenuCombatParts(menu);
		addMenuMediaParts(menu);
	}

	// The GW part (combat tutorial button, xenos archive) and the media part (cross-promo tab),
	// each implemented in its own file.
	static partial void addMenuCombatParts(GameObject menu);
	static partial void addMenuMediaParts(GameObject menu);

	/// <summary>
	/// A screen the main menu opens: the menu button shows the holder's child (the screen, with its
	/// own camera at areaX), the screen's Back button hides it again.
	/// </summary>
	static GameObject menuScreen(string name, GameObject menu, string buttonName, string buttonText, float buttonY, float areaX)
	{
		GameObject holder = make(name + "Holder", menu);
		holder.AddComponent<BBInventoryColumnActivator>();
		button(buttonName, menu, buttonText, holder, "show").transform.localPosition = new Vector3(0, buttonY, 0);
		GameObject screen = make(name, holder);
		screen.transform.localPosition = new Vector3(areaX, 0, 0);
		camera(name + "Camera", screen, 1);
		button("Back", screen, "Back", holder, "hide").transform.localPosition = new Vector3(-400, 330, 0);
		screen.SetActive(false);
		return screen;
	}
}
