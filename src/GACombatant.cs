using UnityEngine;

/// <summary>
/// One combatant card of the GA combat: the player, an enemy from the book or a proxy companion.
/// offense and defense are dice counts. reset leaves vitality at 0, so an unused slot counts as
/// beaten and never attacks.
/// </summary>
public class GACombatant : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel vitalityLabel;
	public string combatantName = string.Empty;
	public string proxyID = string.Empty;
	public int offense = 0;
	public int defense = 0;
	public int vitality = 0;
	public int fitness = 0;
	
	public void reset()
	{
		combatantName = string.Empty;
		proxyID = string.Empty;
		offense = 0;
		defense = 0;
		vitality = 0;
		fitness = 0;
		updateDisplay();
	}
	
	public void setCharacter(BBCharacter character)
	{
		combatantName = character.name();
		vitality = character.firstItemOfType("lifeStat").quantity;
		offense = statQuantity(character.bestStatOfType("attackStat"));
		defense = statQuantity(character.bestStatOfType("defendStat"));
		fitness = character.inventoryItemQuantity("fitness");
		updateDisplay();
	}
	
	int statQuantity(BBInventoryItem item)
	{
		if (item == null) {
			return 0;
		}
		return item.quantity;
	}
	
	public void setEnemyRecord(BBHashTable enemyRecord)
	{
		combatantName = enemyRecord["name"] as string;
		offense = BBSystemHelper.intFromHashObject(enemyRecord["attackValue"]);
		defense = BBSystemHelper.intFromHashObject(enemyRecord["defendValue"]);
		vitality = BBSystemHelper.intFromHashObject(enemyRecord["lifeValue"]);
		updateDisplay();
	}
	
	public void setProxy(BBInventoryItem item)
	{
		proxyID = item.gameID;
		combatantName = item.name;
		offense = item.attackValue;
		defense = item.defendValue;
		vitality = item.quantity;
		updateDisplay();
	}
	
	public void updateDisplay()
	{
		nameLabel.text = combatantName;
		vitalityLabel.text = string.Empty + vitality;
	}
}
