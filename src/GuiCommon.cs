/// <summary>
/// Holds tag names used to show and hide groups of GUI elements.
/// </summary>
public class GuiCommon
{
	static public string TAG_GUI_MENU_TABS = "GuiMenuTabs";
	static public string TAG_GUI_QUESTS = "GuiQuests";
	static public string TAG_GUI_QUEST_STEPS = "GuiQuestSteps";
}
