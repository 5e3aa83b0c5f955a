/*
 * Builds two HUD bars under the game tag and the stats screen's texts and buttons under the stats
 * tag, each element being a generic GUI element with its behaviour component added on top. The
 * inventory's refresh button is wired to the equip panel looked up under the same root, so that
 * panel must already exist when buildGui runs.
 */
using UnityEngine;

/// <summary>
/// The stats screen of the game menu (tag "GuiStats": the player's level, health, energy, reputation, attribute
/// and skill texts, the achievements button and the spend-points button shown while points are left), the
/// inventory's refresh button and the HUD's XP and target health bars.
/// </summary>
public static class GuiStats
{
	public static void buildGui(GameObject gui)
	{
		// These strings are passed as each element's tag, the same slot where the other builders
		// pass their screen tags, so they decide which screen an element belongs to.
		const string GAME = "GuiGame", STATS = "GuiStats";
		Build.elem<SimpleQuad>(gui, "StatusXP", GAME, 0.5f, 0.02f).gameObject.AddComponent<StatusBarXP>();
		Build.elem<SimpleQuad>(gui, "StatusTargetHealth", GAME, 0.5f, 0.12f).gameObject.AddComponent<StatusBarTargetHealth>();

		Build.elem<SimpleGUIContainer>(gui, "GuiStatsPanel", STATS, 0.5f, 0.5f).gameObject.AddComponent<GuiStatsPanel>();
		Build.text(gui, "TxtLevel", STATS, 0.2f, 0.2f).gameObject.AddComponent<TxtLevel>();
		Build.text(gui, "TxtHealth", STATS, 0.2f, 0.3f).gameObject.AddComponent<TxtHealth>();
		Build.text(gui, "TxtMana", STATS, 0.2f, 0.4f).gameObject.AddComponent<TxtMana>();
		Build.text(gui, "TxtReputation", STATS, 0.2f, 0.5f).gameObject.AddComponent<TxtReputation>();
		TxtAttributes atts = Build.text(gui, "TxtAttributes", STATS, 0.6f, 0.2f).gameObject.AddComponent<TxtAttributes>();
		atts.startAtt = Attribute.AttributeId.STRENGTH;
		atts.endAtt = Attribute.AttributeId.SPIRIT;
		// Strength gets separate value and description texts, while Agility gets one combined
		// text.
		Build.text(gui, "TxtStrengthValue", STATS, 0.6f, 0.4f).gameObject.AddComponent<TxtAttributeValue>().attId = Attribute.AttributeId.STRENGTH;
		Build.text(gui, "TxtStrengthDesc", STATS, 0.5f, 0.4f).gameObject.AddComponent<TxtAttributeDesc>().attId = Attribute.AttributeId.STRENGTH;
		Build.text(gui, "TxtAgility", STATS, 0.6f, 0.5f).gameObject.AddComponent<TxtAttributeDescAndValue>().attId = Attribute.AttributeId.AGILITY;
		SimplePushButton skill = Build.button(gui, "BtnSkillBlade", STATS, 0.6f, 0.6f, "Skill");
		skill.textLabel = Build.text(skill.gameObject, "TxtSkillBlade", STATS, 0.6f, 0.6f);
		skill.gameObject.AddComponent<BtnSkillSummary>().attId = Attribute.AttributeId.BLADE;
		Build.button(gui, "BtnAchievements", STATS, 0.3f, 0.9f, "Achievements").gameObject.AddComponent<BtnAchievements>();
		// The spend-points button carries two components on one object: BtnStats and
		// BtnAttPointsListener.
		SimplePushButton spend = Build.button(gui, "BtnSpendPoints", STATS, 0.15f, 0.9f, "Stats");
		spend.gameObject.AddComponent<BtnStats>();
		spend.gameObject.AddComponent<BtnAttPointsListener>();

		// This must come after the equip inventory is built, because Build.get looks up that
		// GuiInventoryEquip under gui.
		Build.button(gui, "BtnRefreshInventory", "GuiInventory", 0.9f, 0.9f, "Refresh").gameObject.AddComponent<BtnRefreshInventory>()
			.inventoryToRefresh = Build.get<GuiInventoryEquip>(gui);
	}
}
