/*
 * Reads game definitions from XML text into static definition managers, one category after
 * another. Awake calls loadDefinitions, and in the editor it prepares directories first. For each
 * manager, loadDefinitions calls clearDefs, fetches every name in its resourceFiles through
 * FileMgr.getResourceDataString, and passes the text to the matching parse method. Each parse
 * method makes one forward pass with an XmlReader, switches on start-element names and skips names
 * it does not list. Child elements attach to whatever parent object was created most recently,
 * held in local "cur" variables, so parents must come before their children in the text. The
 * getAttValue and hasAttribute helpers at the end turn missing attributes into caller-supplied
 * defaults.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Globalization;

/// <summary>
/// A MonoBehaviour only so that Unity calls Awake; all the loading work is in static methods, which
/// can also be called without an instance.
/// </summary>
public class DefinitionLoader : MonoBehaviour
{
    /// <summary>
    /// Unity calls Awake when the component's object loads. When Application.isEditor is true,
    /// FileMgr.initDirectories runs before any file is read; otherwise loading starts at once.
    /// </summary>
    void Awake()
    {
        if (Application.isEditor == true)
        {
            FileMgr.initDirectories();
        }

        loadDefinitions();

    }

    /// <summary>
    /// Loads the categories in a fixed order: items, loot, NPCs, dialogs, actor models, locations,
    /// game flags, journal entries, quests, effects and talents. Each category repeats the same
    /// steps: clear, loop over resourceFiles, parse. An empty resourceFiles array just skips
    /// parsing for that category. Nothing here catches exceptions, so a parse error in any file
    /// ends the whole load at that point.
    /// </summary>
    public static void loadDefinitions()
    {
        // realtimeSinceStartup is in seconds and ignores Time.timeScale. The difference logged at
        // the end is real elapsed time, for example 0.42 for a load that took 420 ms.
        float loadTime = Time.realtimeSinceStartup;
        // Set logging level
        LogMgr.setLogLevel(MyGameMgr.LOG_DATA, LogMgr.LogLevel.DEBUG);
        LogMgr.enableLogToConsole = true;

        LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Loading data defintions...");

        // Items
        ItemDefMgr.clearDefs();
        // Item files are parsed before loot, so both item and loot definitions are already in
        // their managers when verifyLootItems runs below.
        for (int i = 0; i < ItemDefMgr.resourceFiles.Length; i++)
        {
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Loading item definitions: " + ItemDefMgr.resourceFiles[i]);
            parseItemXML(FileMgr.getResourceDataString(ItemDefMgr.resourceFiles[i]));
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Finished loading item definitions: " + ItemDefMgr.resourceFiles[i]);
        }
        
        // Loot
        LootDefMgr.clearDefs();
        // Runs after clearDefs and before any loot file is parsed, so the defs it creates sit
        // alongside those read from XML.
        LootDefMgr.createCustomLootDefs ();
        for (int i = 0; i < LootDefMgr.resourceFiles.Length; i++)
        {
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Loading loot definitions: " + LootDefMgr.resourceFiles[i]);
            parseLootXML(FileMgr.getResourceDataString(LootDefMgr.resourceFiles[i]));
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Finished loading loot definitions: " + LootDefMgr.resourceFiles[i]);
        }

        // Verify loot before moving on
        if (LootDefMgr.verifyLootItems() == false)
        {
            Debug.LogError("Failed to verify loot items!");
            // Debug.Break pauses the editor but does not return from this method. After a failed
            // check, NPCs and every later category still load.
            Debug.Break();
        }
        
        // NPCs
        NpcDefMgr.clearDefs();
        for (int i = 0; i < NpcDefMgr.resourceFiles.Length; i++)
        {
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Loading npc definitions: " + NpcDefMgr.resourceFiles[i]);
            parseNpcXML(FileMgr.getResourceDataString(NpcDefMgr.resourceFiles[i]));
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Finished loading npc definitions: " + NpcDefMgr.resourceFiles[i]);
        }

        // Dialogs
        DialogDefMgr.clearDefs();
        for (int i = 0; i < DialogDefMgr.resourceFiles.Length; i++)
        {
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Loading dialog definitions: " + DialogDefMgr.resourceFiles[i]);
            parseDialogXML(FileMgr.getResourceDataString(DialogDefMgr.resourceFiles[i]));
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Finished loading npc definitions: " + DialogDefMgr.resourceFiles[i]);
        }
        // Runs once, after every dialog file has been parsed, so it sees dialogs registered from
        // all files.
        DialogDefMgr.addDialogOptionLinks();

        // Actor Models
        ActorModelDefMgr.clearDefs();
        for (int i = 0; i < ActorModelDefMgr.resourceFiles.Length; i++)
        {
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Loading actor model definitions: " + ActorModelDefMgr.resourceFiles[i]);
            parseActorModelXML(FileMgr.getResourceDataString(ActorModelDefMgr.resourceFiles[i]));
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Finished loading actor model definitions: " + ActorModelDefMgr.resourceFiles[i]);
        }
         
        // Locations
        LocationDefMgr.clearDefs();
        for (int i = 0; i < LocationDefMgr.resourceFiles.Length; i++)
        {
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Loading locations definitions: " + LocationDefMgr.resourceFiles[i]);
            parseLocationXML(FileMgr.getResourceDataString(LocationDefMgr.resourceFiles[i]));
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Finished loading location definitions: " + LocationDefMgr.resourceFiles[i]);
        }
        
        // Game Flags
        GameFlagDefMgr.clearDefs();
        for (int i = 0; i < GameFlagDefMgr.resourceFiles.Length; i++)
        {
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Loading game flag definitions: " + GameFlagDefMgr.resourceFiles[i]);
            parseGameFlagXML(FileMgr.getResourceDataString(GameFlagDefMgr.resourceFiles[i]));
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Finished loading game flag definitions: " + GameFlagDefMgr.resourceFiles[i]);
        }
	
		// Journal Entries
		JournalEntryDefMgr.clearDefs();
		for (int i = 0; i < JournalEntryDefMgr.resourceFiles.Length; i++)
		{
			LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Loading journal entry definitions: " + JournalEntryDefMgr.resourceFiles[i]);
			parseJournalEntryXML(FileMgr.getResourceDataString(JournalEntryDefMgr.resourceFiles[i]));
			LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Finished loading journal entry definitions: " + JournalEntryDefMgr.resourceFiles[i]);
		}
        
        // Quests
        QuestDefMgr.clearDefs();
        for (int i = 0; i < QuestDefMgr.resourceFiles.Length; i++)
        {
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Loading quest definitions: " + QuestDefMgr.resourceFiles[i]);
            parseQuestXML(FileMgr.getResourceDataString(QuestDefMgr.resourceFiles[i]));
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Finished loading quest definitions: " + QuestDefMgr.resourceFiles[i]);
        }
        
        // Effects
        EffectDefMgr.clearDefs();
        for (int i = 0; i < EffectDefMgr.resourceFiles.Length; i++)
        {
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Loading effect definitions: " + EffectDefMgr.resourceFiles[i]);
            parseEffectXML(FileMgr.getResourceDataString(EffectDefMgr.resourceFiles[i]));
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Finished loading effect definitions: " + EffectDefMgr.resourceFiles[i]);
        }
        
        // Talent Trees
        TalentDefMgr.clearDefs();
        for (int i = 0; i < TalentDefMgr.resourceFiles.Length; i++)
        {
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Loading talent definitions: " + TalentDefMgr.resourceFiles[i]);
            parseTalentXML(FileMgr.getResourceDataString(TalentDefMgr.resourceFiles[i]));
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "Finished loading talent definitions: " + TalentDefMgr.resourceFiles[i]);
        }
        
        // Logged at DEFAULT level, unlike the per-file DEBUG messages above. It reports the
        // seconds elapsed since loadTime was captured.
        LogMgr.log(LogMgr.LogLevel.DEFAULT, MyGameMgr.LOG_DATA, "Total Data Defintion Load Time: " + (Time.realtimeSinceStartup - loadTime));
        
    }
    
    #region Item Parse
    /// <summary>
    /// Three element names create item defs of different classes: ItemGeneric, ItemWeapon and
    /// ItemArmor. Each is registered with ItemDefMgr as soon as its attributes are read. Prefab,
    /// AttEffect, Material and UseEffect elements then attach to the latest of these through
    /// curdef, whatever its class. A child element that comes before any item leaves curdef null,
    /// and the call on it throws NullReferenceException.
    /// </summary>
    public static void parseItemXML(string s)
    {
        StringReader stringReader = new StringReader(s);
        XmlReader xmlReader = XmlReader.Create(stringReader);

        ItemDef curdef = null;
        // Read visits every node in document order, including end tags and text. IsStartElement
        // first moves past whitespace and comments to the next content node, and it is true only
        // for a start tag, so only opening or self-closing tags reach the switch.
        while (xmlReader.Read()) 
        {
            if (xmlReader.IsStartElement()) 
            {
                // Element names are matched case-sensitively, and any name not listed falls
                // through with no effect.
                switch (xmlReader.Name)
                {
                    case "ItemGeneric":
                        // <ItemGeneric id = "item_statue001" name = "Statue" power = "0" variance = "0" weight = "1.0">
                        curdef = new ItemDef(xmlReader ["id"], xmlReader ["name"], ItemDef.convertItemType(xmlReader ["type"]), ItemDef.convertItemGrade(xmlReader ["grade"]));
                        // Every ItemGeneric field is optional; a missing attribute takes the
                        // default given here, for example charges and icon -1, stackSize 1, value
                        // 0.
                        curdef.power = getAttValue(xmlReader, "power", 0f);
                        curdef.variance = getAttValue(xmlReader, "variance", 0f);
                        curdef.weight = getAttValue(xmlReader, "weight", 0f);
                        curdef.questId = getAttValue(xmlReader, "quest", null);
                        curdef.charges = getAttValue(xmlReader, "charges", -1);
                        curdef.iconId = getAttValue(xmlReader, "icon", -1);
                        curdef.animGroupName = getAttValue(xmlReader, "animGroup", null);
                        curdef.data = getAttValue (xmlReader, "data", null);
                        curdef.myGoldValue = getAttValue(xmlReader, "value", 0);
                        curdef.enhancementSlots = getAttValue(xmlReader, "enhanceSlots", 0);
                        curdef.stackSize = getAttValue(xmlReader, "stackSize", 1);
                        
                        // Disable enhancement slots if from a stack
                        if (curdef.stackSize > 1) {
                            // This runs after enhancementSlots is read, so it overrides the
                            // attribute. For example, stackSize 20 with enhanceSlots 2 ends with
                            // enhancementSlots 0, while stackSize 1 keeps 2.
                            curdef.enhancementSlots = 0;
                        }

                        // Skill dependencies
                        if (hasAttribute(xmlReader, "skill") == true)
                        {
                            // Without a skill attribute, attId is left as the ItemDef constructor
                            // set it.
                            curdef.attId = Attribute.convertAttributeId(xmlReader ["skill"]);
                        }

                        // Gui prefab (must be assigned if the item is a container, etc. anything with a ui
                        if (hasAttribute(xmlReader, "gui") == true)
                        {
                            curdef.guiPrefabName = xmlReader ["gui"];
                        }

                        ItemDefMgr.addItemDef(curdef);
                        break;
                    case "ItemWeapon":
                        curdef = new ItemDefWeapon (xmlReader ["id"], xmlReader ["name"], ItemDef.convertItemType(xmlReader ["type"]), ItemDef.convertItemGrade(xmlReader ["grade"]), ItemDefWeapon.convertDamageType(xmlReader["damageType"]));
                        // Unlike ItemGeneric, power, variance and weight are required here because
                        // they go straight to float.Parse. A missing attribute passes null and
                        // throws ArgumentNullException; a non-numeric one throws FormatException.
                        curdef.power = float.Parse(xmlReader ["power"], CultureInfo.InvariantCulture);
                        curdef.variance = float.Parse(xmlReader ["variance"], CultureInfo.InvariantCulture);
                        curdef.weight = float.Parse(xmlReader ["weight"], CultureInfo.InvariantCulture);
                        // range defaults to 2.5 when absent.
                        curdef.range = getAttValue(xmlReader, "range", 2.5f);
                        curdef.enhancementSlots = getAttValue(xmlReader, "enhanceSlots", 0);
                        curdef.data = getAttValue(xmlReader, "data", null);
                        curdef.questId = getAttValue(xmlReader, "quest", null);
                        curdef.myGoldValue = getAttValue(xmlReader, "value", 0);

                        // Gui prefab (must be assigned if the item is a container, etc. anything with a ui
                        if (hasAttribute(xmlReader, "gui") == true)
                        {
                            curdef.guiPrefabName = xmlReader ["gui"];
                        }

                        // Melee dependencies
                        curdef.attId = Attribute.convertAttributeId (xmlReader["skill"]);
                        // attId must already be set from the skill attribute at this point,
                        // because the fallback for animGroupChain is computed from curdef.type and
                        // curdef.attId. The cast cannot fail, since curdef was created as an
                        // ItemDefWeapon in this same case.
                        ItemDefWeapon weaponDef = (ItemDefWeapon)curdef;
                        // The default argument is evaluated before getAttValue runs, so
                        // getDefaultAnimGroupChain is called even when animGroupChain is present
                        // in the XML.
                        weaponDef.animGroupChain = getAttValue (xmlReader, "animGroupChain", ItemDefWeapon.getDefaultAnimGroupChain (curdef.type, curdef.attId));

                        ItemDefMgr.addItemDef(curdef);
                        break;
                    case "ItemArmor":
                        // Armor needs power and weight, which go straight to float.Parse just like
                        // in ItemWeapon.
                        curdef = new ItemDefArmor (xmlReader ["id"], xmlReader ["name"], ItemDef.convertItemType (xmlReader ["type"]), ItemDef.convertItemGrade(xmlReader ["grade"]));
                        curdef.power = float.Parse(xmlReader ["power"], CultureInfo.InvariantCulture);
                        // Any variance attribute on armor is ignored; the value is always 1.
                        curdef.variance = 1f;
                        curdef.weight = float.Parse(xmlReader ["weight"], CultureInfo.InvariantCulture);
                        curdef.questId = getAttValue(xmlReader, "quest", null);
                        curdef.myGoldValue = getAttValue(xmlReader, "value", 0);
                        curdef.data = getAttValue(xmlReader, "data", null);
                        curdef.enhancementSlots = getAttValue(xmlReader, "enhanceSlots", 0);

                        // Gui prefab (must be assigned if the item is a container, etc. anything with a ui
                        if (hasAttribute(xmlReader, "gui") == true)
                        {
                            curdef.guiPrefabName = xmlReader ["gui"];
                        }
                        ItemDefMgr.addItemDef(curdef);
                        break;
                    case "Prefab":
                        // <Prefab name = "NPC_HQ_dog00/PROPS/dog00_statue01/dog00_statue01" mount = ""/>
                        curdef.addPrefabDef(xmlReader ["name"], xmlReader ["mount"]);
                        break;
                    case "AttEffect":
                        // att goes through Attribute.convertAttributeId, and value defaults to 0
                        // when absent.
                        curdef.addAttributEffect(Attribute.convertAttributeId(xmlReader ["att"]), getAttValue(xmlReader, "value", 0f));
                        break;
                    case "Material":
                        // index defaults to 0 when absent.
                        curdef.addMaterialDef (xmlReader ["name"], (getAttValue(xmlReader, "index", 0)));
                        break;
                    case "UseEffect":
                        // addUseEffect returns the UseEffect it just created, so its desc can be
                        // filled in here. effectLevel defaults to 1 and desc to null.
                        UseEffect newEffect = curdef.addUseEffect (xmlReader ["effectId"], getAttValue (xmlReader, "effectLevel", 1));
                        newEffect.desc = getAttValue (xmlReader, "desc", null);
                        break;
                }
            }
        }
    }
    #endregion

    #region Loot
    /// <summary>
    /// Uses two cursors for three levels: the latest Loot def, the latest LootSlot in it, and
    /// LootItem ids added to that slot. End tags are not tracked, so every LootItem goes to the
    /// most recent LootSlot, and every slot goes to the most recent Loot.
    /// </summary>
    public static void parseLootXML(string s)
    {
        StringReader stringReader = new StringReader(s);
        XmlReader xmlReader = XmlReader.Create(stringReader);

        LootDef curdef = null;
        LootItemDef curitemdef = null;
        while (xmlReader.Read())
        {
            if (xmlReader.IsStartElement())
            {
                switch (xmlReader.Name)
                {
                    // <Loot id = "loot_basic00" minGold = "0" maxGold = "2">
                    case "Loot":
                        // minGold and maxGold default to 0. The def is registered before its slots
                        // are read, and the slots are appended to it afterwards.
                        curdef = new LootDef(xmlReader ["id"], getAttValue(xmlReader, "minGold", 0), getAttValue(xmlReader, "maxGold", 0));
                        LootDefMgr.addLootDef(curdef);
                        break;
                    
                    // <LootSlot percent = "100" quantity = "1">
                    case "LootSlot":
                        curitemdef = new LootItemDef();
                        // percent defaults to 100 and quantity to 1 when absent.
                        curitemdef.percentChance = getAttValue(xmlReader, "percent", 100);
                        curitemdef.quantity = getAttValue(xmlReader, "quantity", 1);
                        
                        curdef.addLootItemDef(curitemdef);
                        break;
                    
                    // <LootItem itemId = "item_generic_000"/>
                    case "LootItem":
                        // A slot can take several item ids, added in document order; a missing
                        // itemId passes null.
                        curitemdef.addItemDefId(xmlReader ["itemId"]);
                        break;
                }
            }
        }
    }
    #endregion

    #region Dialog Parse
    /// <summary>
    /// Unlike the flat parsers, this one also handles end tags to restore context, because a Dialog
    /// can nest inside an Option. curdef is the dialog being filled and curOption the open option.
    /// curSection is the section that receives Text, and conditionLinkHolder is whichever option or
    /// action new Condition elements go to.
    /// </summary>
    public static void parseDialogXML(string s)
    {
        StringReader stringReader = new StringReader(s);
        XmlReader xmlReader = XmlReader.Create(stringReader);

        DialogDef curdef = null;
        DialogSection curSection = null;
        DialogOption curOption = null;
        ConditionDef curCondition = null;
        ActionDef curAction = null;

        // Declared as ConditionalDataDef so it can point at either the current option or the
        // current action; it stays null until the first Option.
        ConditionalDataDef conditionLinkHolder = null;

        while (xmlReader.Read())
        {
            if (xmlReader.IsStartElement())
            {
                switch (xmlReader.Name)
                {
                    case "Dialog":
                        // id is read through getAttValue, so a missing id gives null. enableBye
                        // and endDialog default to false and go through bool.Parse when present.
                        curdef = new DialogDef(getAttValue(xmlReader, "id", null));

                        curdef.optionsLink = getAttValue(xmlReader, "options", null);

                        curdef.enableBye = getAttValue(xmlReader, "enableBye", false);
                        curdef.endDialog = getAttValue(xmlReader, "endDialog", false);

                        DialogDefMgr.addDialogDef(curdef);

                        // If the dialog def is owned by an option (options will always need to be parsed first, options are the "off-path" parts of the XML file)
                        if (curOption != null)
                        {
                            // Links the nested dialog to the option it sits in. The end-tag
                            // handling below then walks back out through parentDialogOption and
                            // parentDialogDef.
                            curOption.setChildDialogDef(curdef);
                        }
                        break;
                    case "Section":
                        // Section
                        curSection = new DialogSection();
                        // voiceClip defaults to an empty string, and emoteGroup to
                        // GameModel.ANIM_GROUP_EMOTE_DEFAULT.
                        curSection.setVoiceClipName(getAttValue(xmlReader, "voiceClip", string.Empty));
                        curSection.emoteGroup = getAttValue(xmlReader, "emoteGroup", GameModel.ANIM_GROUP_EMOTE_DEFAULT);
                        curdef.addDialogSection(curSection);
                        break;
                    case "Text":
                        // Text
                        string tag = getAttValue(xmlReader, "Lang", "English");
                        // Read moves to the node after the start tag. For <Text Lang="English">
                        // Hello </Text> that is the text node, and Value.Trim() gives "Hello".
                        // Lang defaults to "English" and is passed as the key to setText.
                        if (xmlReader.Read() == true)
                        {
                            // Assumes the lines are never broken up inside the XML node, will const capture if that happens!
                            if (curSection == null)
                            {
                                // Section is null, assume option
                                curOption.setText(tag, xmlReader.Value.Trim());
                            }
                            else
                            {
                                // Section isn't null, assigned section
                                curSection.setText(tag, xmlReader.Value.Trim());
                            }
                        }
                        break;
                    case "Option":
                        // Option
                        curOption = new DialogOption();

                        // Clearing curSection here is what sends the Text elements that follow to
                        // this option rather than to the previous section.
                        curSection = null;
                        curOption.dialogLinkId = getAttValue(xmlReader, "dialog", null);

                        // From here, Condition elements attach to this option until an Action
                        // takes over.
                        conditionLinkHolder = curOption;
                        curdef.addDialogOption(curOption);
                        break;
                    // Two attribute spellings are accepted. When actionData is present, actionData
                    // and actionData2 are used; otherwise sData and sData2 are used. Missing
                    // values become empty strings.
                    case "Action":
                        // Action
                        if (hasAttribute(xmlReader, "actionData") == true)
                        {
                            curAction = new ActionDef(getAttValue(xmlReader, "actionId", string.Empty), getAttValue(xmlReader, "actionData", string.Empty), getAttValue(xmlReader, "actionData2", string.Empty));
                        }
                        else
                        {
                            curAction = new ActionDef(getAttValue(xmlReader, "actionId", string.Empty), getAttValue(xmlReader, "sData", string.Empty), getAttValue(xmlReader, "sData2", string.Empty));
                        }
                        // Condition elements inside this Action attach to the action until its end
                        // tag hands the holder back to the option.
                        conditionLinkHolder = curAction;

                        // Actions always go to curOption; outside an open option curOption is null
                        // and this throws NullReferenceException.
                        curOption.addAction(curAction);
                        break;
                    case "Condition":
                        // Condition
                        curCondition = new ConditionDef(ConditionDef.convertConditionType(xmlReader ["type"]), getAttValue(xmlReader, "sData", null), getAttValue(xmlReader, "sData2", null), getAttValue(xmlReader, "nData", 0));
                        // type goes through ConditionDef.convertConditionType. sData and sData2
                        // default to null, nData to 0, and testValue to true.
                        curCondition.setTestValue(getAttValue(xmlReader, "testValue", true));
                        // Before the first Option, conditionLinkHolder is null, so a Condition
                        // placed there throws NullReferenceException.
                        conditionLinkHolder.addCondition(curCondition);
                        break;
                }
            }
            else
            {
                // End tags reach this branch, and their Name is the element name. Text nodes also
                // land here, but their Name is empty, so no case matches.
                switch (xmlReader.Name)
                {
                    case "Option":
                        // Closing an Option restores curdef to the dialog that owns the option.
                        // This matters when a nested Dialog inside the option had replaced curdef.
                        if (curOption != null)
                        {
                            curdef = curOption.parentDialogDef;
                        }
                        curOption = null;
                        break;
                    case "Dialog":
                        // Trace for <Dialog A><Option O><Dialog B>...</Dialog></Option></Dialog>,
                        // where B's parentDialogOption is O and O's parentDialogDef is A. B's end
                        // sets curOption to O and curdef to null. O's end sets curdef back to A
                        // and clears curOption. A's end leaves curOption alone and sets curdef to
                        // null.
                        if (curdef.parentDialogOption != null)
                        {
                            curOption = curdef.parentDialogOption;
                        }
                        curdef = null;
                        break;
                    case "Action":
                        // After an Action closes, later Conditions attach to the enclosing option
                        // again.
                        conditionLinkHolder = curOption;
                        break;
                }
            }
        }
    }
    #endregion
    //----------------------------------------------
    #region NPC Parse
    public static void parseNpcXML(string s)
    {
        // Builds NpcDef objects. Att, DialogConfig and TrainingConfig children attach to the
        // latest Npc, while Condition elements attach to the latest DialogConfig rather than to
        // the Npc.
        StringReader stringReader = new StringReader(s);
        XmlReader xmlReader = XmlReader.Create(stringReader);

        NpcDef curdef = null;
        DialogConfig currDialogConfig = null;
        ConditionDef curCondition = null;
        TrainingConfig curTraining = null;

        while (xmlReader.Read())
        {
            if (xmlReader.IsStartElement())
            {
                switch (xmlReader.Name)
                {
                    // <Npc id = "Pony" name = "Pony" minLevel = "7" maxLevel = "9" unique = "TRUE">
                    case "Npc":
                        curdef = new NpcDef(xmlReader ["id"], xmlReader ["name"]);
                        // minLevel and maxLevel are required: int.Parse throws on a missing (null)
                        // or non-integer value. lootId is stored exactly as read and is null if
                        // absent.
                        curdef.minLevel = int.Parse(xmlReader ["minLevel"]);
                        curdef.maxLevel = int.Parse(xmlReader ["maxLevel"]);
                        // bool.Parse ignores case, so unique = "TRUE" as in the sample gives true;
                        // values such as "1" or "yes" throw FormatException.
                        curdef.isUnique = getAttValue(xmlReader, "unique", false);
                        curdef.autoLevelFactor = getAttValue(xmlReader, "autoLevelFactor", 0f);
                        curdef.lootId = xmlReader["lootId"];
                        NpcDefMgr.addNpcDef(curdef);
                        break;
    
                    // <Att id = "VIT" value = "9"/>
                    case "Att":
                        // Both id and value are required, and value must be a whole number for
                        // int.Parse.
                        curdef.addAttConfig(new AttConfig(Attribute.convertAttributeId(xmlReader ["id"]), int.Parse(xmlReader ["value"])));
                        break;
    
                    // <DialogConfig id = "Dialog_Pony">
                    case "DialogConfig":
                        currDialogConfig = new DialogConfig(xmlReader ["id"]);
                        curdef.addDialogConfig(currDialogConfig);
                        break;
    
                    // <Condition type = "HasGameFlag" sData="..." testValue="TRUE"/>
                    case "Condition":
                        curCondition = new ConditionDef(ConditionDef.convertConditionType(xmlReader ["type"]), getAttValue(xmlReader, "sData", null), getAttValue(xmlReader, "sData2", null), getAttValue(xmlReader, "nData", 0));
                        curCondition.setTestValue(getAttValue(xmlReader, "testValue", true));
                        // Attaches to the most recent DialogConfig; a Condition before any
                        // DialogConfig throws NullReferenceException.
                        currDialogConfig.addCondition(curCondition);
                        break;
    
                    // <TrainingConfig id = "BLD" min = "20" max = "50"/>
                    case "TrainingConfig":
                        // min defaults to 0 and max to 50 when absent.
                        curTraining = new TrainingConfig(Attribute.convertAttributeId(xmlReader ["id"]), getAttValue(xmlReader, "min", 0), getAttValue(xmlReader, "max", 50));
                        curdef.addTrainingConfig(curTraining);
                        break;
                }
            }
        }
    }
    #endregion

    #region Quest Parse
    /// <summary>
    /// Quest defs hold their steps in document order. JournalText, Condition and Marker elements
    /// attach to the latest Step.
    /// </summary>
    public static void parseQuestXML(string s)
    {
        StringReader stringReader = new StringReader(s);
        XmlReader xmlReader = XmlReader.Create(stringReader);

        QuestDef curdef = null;
        QuestStep curStep = null;
        ConditionDef curCondition = null;

        QuestStepMarker curStepMarker = null;


        while (xmlReader.Read())
        {
            if (xmlReader.IsStartElement())
            {
                switch (xmlReader.Name)
                {
                    case "Quest":
                        curdef = new QuestDef(xmlReader ["id"], xmlReader ["name"]);
                        QuestDefMgr.addQuestDef(curdef);
                        break;
                    case "Step":
                        // A step without a name is named by the current size of curdef.listSteps,
                        // read before addStep runs. For example, with two entries already in the
                        // list, the name is "2".
                        curStep = new QuestStep(getAttValue(xmlReader, "name", curdef.listSteps.Count.ToString()));
                        curStep.nextStepName = getAttValue(xmlReader, "nextStep", null);
                        curStep.setGoalText(getAttValue(xmlReader, "goalText", null));
                        // autoAdvance defaults to true; nextStep and goalText default to null.
                        curStep.setAutoAdvance(getAttValue(xmlReader, "autoAdvance", true));

                        curdef.addStep(curStep);
                        break;
                    case "JournalText":
                        string tag = getAttValue(xmlReader, "Lang", "English");
                        // Same text read as elsewhere: the node after the start tag supplies the
                        // trimmed value, stored under Lang, which defaults to "English".
                        if (xmlReader.Read() == true)
                        {
                            curStep.setJournalText(tag, xmlReader.Value.Trim());
                        }
                        break;
                    case "Condition":
                        curCondition = new ConditionDef(ConditionDef.convertConditionType(xmlReader ["type"]), getAttValue(xmlReader, "sData", null), getAttValue(xmlReader, "sData2", null), getAttValue(xmlReader, "nData", 0));
                        curCondition.setTestValue(getAttValue(xmlReader, "testValue", true));
                        curStep.addCondition(curCondition);
                        break;
                    case "Marker":
                        // scene and object both default to null.
                        curStepMarker = new QuestStepMarker(getAttValue(xmlReader, "scene", null), getAttValue(xmlReader, "object", null));
                        curStep.addQuestStepMarker(curStepMarker);
                        break;
                }
            }
        }
    }
    #endregion

    #region ActorModel Parse
    /// <summary>
    /// AnimSound, AnimMove, AnimGroupChain and top-level AnimGroup elements attach to the latest
    /// ActorModel. An AnimGroup inside an AnimGroupChain goes to that chain instead, and Anim
    /// elements go to the latest AnimGroup. The AnimGroupChain end tag is the only end tag handled;
    /// it closes the chain scope.
    /// </summary>
    public static void parseActorModelXML(string s)
    {
        StringReader stringReader = new StringReader(s);
        XmlReader xmlReader = XmlReader.Create(stringReader);

        ActorModelDef curdef = null;
        AnimGroup curAnimGroup = null;
        AnimGroupChain curAnimGroupChain = null;
        AnimConfig curAnimConfig = null;


        while (xmlReader.Read())
        {
            if (xmlReader.IsStartElement())
            {
                switch (xmlReader.Name)
                {
                    case "ActorModel":
                        curdef = new ActorModelDef(xmlReader ["id"]);
                        // ragdollDeath defaults to false.
                        curdef.ragdollDeath = getAttValue(xmlReader, "ragdollDeath", false);
                        ActorModelDefMgr.addActorModelDef(curdef);
                        break;
                    case "AnimSound":
                        // eventId goes through SoundPoolCombatSource.convertEventId. delay
                        // defaults to 0 and percent to 100, and the sound is stored under the name
                        // attribute.
                        AnimSound animSound = new AnimSound(SoundPoolCombatSource.convertEventId(xmlReader ["eventId"]), getAttValue(xmlReader, "delay", 0f));
                        animSound.percent = getAttValue(xmlReader, "percent", 100);
                        curdef.addAnimSound(xmlReader ["name"], animSound);
                        break;
                    case "AnimMove":
                        // All five values default to 0 when absent, passed in the order speed,
                        // duration, dir, jumpPower, delay.
                        AnimMove animMove = new AnimMove(getAttValue(xmlReader, "speed", 0f), getAttValue(xmlReader, "duration", 0f), getAttValue(xmlReader, "dir", 0f), getAttValue(xmlReader, "jumpPower", 0f), getAttValue(xmlReader, "delay", 0f));
                        curdef.addAnimMove(xmlReader ["name"], animMove);
                        break;
                    // The chain stays current until its end tag, so every AnimGroup in between is
                    // added to it. chainResetTime defaults to 1.
                    case "AnimGroupChain":
                        curAnimGroupChain = new AnimGroupChain(xmlReader ["name"]);
                        curdef.addAnimGroupChain(curAnimGroupChain);

                        // Parse group chain level data
                        curAnimGroupChain.setChainResetTime(getAttValue(xmlReader, "chainResetTime", 1f));
                        break;
                    case "AnimGroup":
                        // Groups are placed by whether a chain is open: inside a chain they go to
                        // it, otherwise straight onto the model.
                        curAnimGroup = new AnimGroup(xmlReader ["name"]);

                        // If no group chain assign to model, else to chain
                        if (curAnimGroupChain == null) {
                            curdef.addAnimGroup (curAnimGroup);
                        } else {
                            curAnimGroupChain.addAnimGroup (curAnimGroup);
                        }

                        // Parse group level data (overrides chain data)
                        if (hasAttribute(xmlReader, "chainResetTime") == true) {
                            // Called only when the group has its own chainResetTime, so the
                            // default of 1 passed here is never used; groups without the attribute
                            // skip the call.
                            curAnimGroup.configAnimChain(getAttValue(xmlReader, "chainResetTime", 1f));
                        }
                        break;
                    case "Anim":
                        curAnimConfig = new AnimConfig(xmlReader ["name"]);
                        // readyTime, releaseTime and speed default to 0, 0.3 and 1. finishTime,
                        // resetAnim and dirHit are set only when present, so without them the
                        // AnimConfig keeps the values it was constructed with.
                        curAnimConfig.readyTime = getAttValue(xmlReader, "readyTime", 0f);
                        curAnimConfig.releaseTime = getAttValue(xmlReader, "releaseTime", 0.3f);
                        curAnimConfig.speed = getAttValue(xmlReader, "speed", 1f);
                        if (hasAttribute(xmlReader, "finishTime") == true)
                        {
                            curAnimConfig.finishTime = getAttValue(xmlReader, "finishTime", 0f);
                        }
                        if (hasAttribute(xmlReader, "resetAnim") == true)
                        {
                            curAnimConfig.resetAnim = getAttValue(xmlReader, "resetAnim", string.Empty);
                        }
                        if (hasAttribute(xmlReader, "dirHit") == true)
                        {
                            curAnimConfig.dirHit = AnimConfig.convertDirFromString(getAttValue(xmlReader, "dirHit", "RIGHT"));
                        }
                        curAnimConfig.shakePower = getAttValue(xmlReader, "shakePower", 0f);
                        curAnimConfig.shakeDuration = getAttValue(xmlReader, "shakeDuration", 0f);
                        curAnimConfig.tag = getAttValue(xmlReader, "tag", string.Empty);
                        curAnimConfig.animLayer = getAttValue(xmlReader, "layer", 0);
                        // Appended to the most recent AnimGroup, whether that group sits in a
                        // chain or on the model; an Anim before any AnimGroup throws
                        // NullReferenceException.
                        curAnimGroup.listAnimConfig.Add(curAnimConfig);
                        break;
                }
            }
            else
            {
                switch (xmlReader.Name)
                {
                    case "AnimGroupChain":
                        // After this, later AnimGroups attach to the model again. A self-closing
                        // <AnimGroupChain/> produces no end node, so it stays current until the
                        // next chain starts.
                        curAnimGroupChain = null;
                        break;
                }
            }
        }
    }
    #endregion

    #region Location Parse
    public static void parseLocationXML(string s)
    {
        // Location defs with map coordinates; Name children add localized text to the latest
        // Location.
        StringReader stringReader = new StringReader(s);
        XmlReader xmlReader = XmlReader.Create(stringReader);

        LocationDef curdef = null;
        while (xmlReader.Read())
        {
            if (xmlReader.IsStartElement())
            {
                switch (xmlReader.Name)
                {
                    case "Location":
                        // mapX and mapY default to 0; group, targetScene and targetObjectName
                        // default to null.
                        curdef = new LocationDef(xmlReader ["id"], getAttValue(xmlReader, "mapX", 0f), getAttValue(xmlReader, "mapY", 0f));
                        curdef.groupId = getAttValue(xmlReader, "group", null);
                        curdef.sceneName = getAttValue(xmlReader, "targetScene", null);
                        curdef.targetObjectName = getAttValue(xmlReader, "targetObjectName", null);

                        LocationDefMgr.addLocationDef(curdef);
                        break;
                    case "Name":
                        string tag = getAttValue(xmlReader, "Lang", "English");
                        // The node after the start tag supplies the trimmed name, stored under
                        // Lang, which defaults to "English".
                        if (xmlReader.Read() == true)
                        {
                            curdef.setText(tag, xmlReader.Value.Trim());
                        }
                        break;
                }
            }
        }
    }
    #endregion

    #region Game Flag Parse
    public static void parseGameFlagXML(string s)
    {
        // Game flags carry only an id plus localized Name text, which attaches to the latest
        // GameFlag.
        StringReader stringReader = new StringReader(s);
        XmlReader xmlReader = XmlReader.Create(stringReader);

        GameFlagDef curdef = null;
        while (xmlReader.Read())
        {
            if (xmlReader.IsStartElement())
            {
                switch (xmlReader.Name)
                {
                    case "GameFlag":
                        curdef = new GameFlagDef(xmlReader ["id"]);
                        GameFlagDefMgr.addGameFlagDef(curdef);
                        break;
                    case "Name":
                        string tag = getAttValue(xmlReader, "Lang", "English");
                        if (xmlReader.Read() == true)
                        {
                            curdef.setText(tag, xmlReader.Value.Trim());
                        }
                        break;
                }
            }
        }
    }
    #endregion

    #region Effects Parse
    public static void parseEffectXML(string s)
    {
        // Effect defs, each with a list of particle defs taken from Particle children in document
        // order.
        StringReader stringReader = new StringReader(s);
        XmlReader xmlReader = XmlReader.Create(stringReader);

        EffectDef curdef = null;

        while (xmlReader.Read())
        {
            if (xmlReader.IsStartElement())
            {
                switch (xmlReader.Name)
                {
                    case "Effect":
                        curdef = new EffectDef(xmlReader ["id"], xmlReader ["class"]);
                        // minPower and maxPower default to 1, ticks to 0 and desc to null.
                        curdef.minPower = getAttValue(xmlReader, "minPower", 1);
                        curdef.maxPower = getAttValue(xmlReader, "maxPower", 1);
                        curdef.ticks = getAttValue(xmlReader, "ticks", 0);
                        curdef.desc = getAttValue(xmlReader, "desc", null);
                        EffectDefMgr.addEffectDef(curdef);
                        break;
                    case "Particle":
                        // parseParticleDef reads only the current element's attributes and does
                        // not move the reader, so the loop carries on from the same node.
                        curdef.listParticles.Add(parseParticleDef(xmlReader));
                        break;
                }
            }
        }
    }

    /// <summary>
    /// name is passed as read. duration defaults to 2, delay to 0, and tag and attach to null.
    /// </summary>
    protected static ParticleDef parseParticleDef(XmlReader reader)
    {
        ParticleDef curParticleDef = new ParticleDef(reader ["name"]);
        curParticleDef.duration = getAttValue(reader, "duration", 2f);
        curParticleDef.tag = getAttValue(reader, "tag", null);
        curParticleDef.delay = getAttValue(reader, "delay", 0f);
        curParticleDef.attachMount = getAttValue(reader, "attach", null);
        return curParticleDef;
    }
    #endregion

    #region Talent Parse
    /// <summary>
    /// Talent elements can nest: an inner Talent gets the enclosing one as parentTalentDef, and
    /// each Talent end tag moves curdef back to that parent. TalentLevel attaches to the current
    /// talent, while Requirement, AttEffect and Text attach to the latest TalentLevel.
    /// </summary>
    public static void parseTalentXML(string s)
    {
        StringReader stringReader = new StringReader(s);
        XmlReader xmlReader = XmlReader.Create(stringReader);

        TalentDef curdef = null;
        TalentDef prevdef = null;

        TalentEffect curTalentEffect = null;
        TalentLevel curTalentLevel = null;
        CharacterRequirement curCharacterRequirement = null;
        while (xmlReader.Read())
        {
            if (xmlReader.IsStartElement())
            {
                switch (xmlReader.Name)
                {
                    case "Talent":
                        // Trace for <Talent A><Talent B></Talent></Talent><Talent C>: A gets
                        // parent null and B gets A. B's end returns curdef to A, and A's end
                        // returns it to null, so C also gets null.
                        prevdef = curdef;
                        curdef = new TalentDef(xmlReader ["id"], xmlReader ["name"], getAttValue(xmlReader, "tag", null));
                        curdef.parentTalentDef = prevdef;
                        
                        // Writes one Unity log line per talent, naming its parent id or reporting
                        // none.
                        if (curdef.parentTalentDef != null) Debug.Log ("TalentDef parent: " + curdef.parentTalentDef.id);
                        else Debug.Log ("TalentDef parent is null");

                        TalentDefMgr.addTalentDef(curdef);
                        break;
                    case "TalentLevel":
                        curTalentLevel = new TalentLevel();
                        curdef.talentLevels.Add(curTalentLevel);
                        break;
                    case "Requirement":
                        // type goes through CharacterRequirement.convertType; sData defaults to an
                        // empty string and nData to 0.
                        curCharacterRequirement = new CharacterRequirement(CharacterRequirement.convertType(xmlReader["type"]), getAttValue(xmlReader, "sData", string.Empty), getAttValue(xmlReader, "nData", 0));
                        curTalentLevel.listRequirements.Add(curCharacterRequirement);
                        break;
                    case "AttEffect":
                        curTalentEffect = new TalentEffect();
                        curTalentEffect.attId = Attribute.convertAttributeId(xmlReader ["att"]);
                        // att goes through Attribute.convertAttributeId, and value defaults to 0.
                        curTalentEffect.modValue = getAttValue(xmlReader, "value", 0f);
                        
                        curTalentLevel.listTalentEffects.Add(curTalentEffect);
                        break;
                    case "Text":
                        string tag = getAttValue(xmlReader, "Lang", "English");
                        if (xmlReader.Read() == true)
                        {
                            // The text goes to the latest TalentLevel under Lang, so a Text
                            // element before any TalentLevel throws NullReferenceException.
                            curTalentLevel.setText(tag, xmlReader.Value.Trim());
                        }
                        
                        break;
                }
            }
            else
            {
                switch (xmlReader.Name)
                {
                    case "Talent":
                        // Each Talent end tag moves up one level; a self-closing <Talent/>
                        // produces no end node, so it moves nothing.
                        curdef = curdef.parentTalentDef;
                        break;
                }
            }
        }
    }
    #endregion

	#region Journal Entry Parse
	/// <summary>
	/// JournalEntry defs hold pages in document order, and Text elements fill the latest Page, one
	/// string per language.
	/// </summary>
	public static void parseJournalEntryXML(string s)
	{
		StringReader stringReader = new StringReader(s);
		XmlReader xmlReader = XmlReader.Create(stringReader);
		
		JournalEntryDef curdef = null;
		JournalPage curpage = null;
		while (xmlReader.Read())
		{
			if (xmlReader.IsStartElement())
			{
				switch (xmlReader.Name)
				{
				case "JournalEntry":
				{
					curdef = new JournalEntryDef(xmlReader["id"]);
					
					JournalEntryDefMgr.addJournalEntryDef(curdef);
					break;
				}
				case "Page":
				{
					curpage = new JournalPage();
					// Pages attach to the most recent JournalEntry; a Page before any entry throws
					// NullReferenceException.
					curdef.addPage(curpage);
					break;
				}
				case "Text":
				{
					string tag = getAttValue(xmlReader, "Lang", "English");
					if (xmlReader.Read() == true)
					{
						// The trimmed text of the next node is stored under Lang, which defaults
						// to "English".
						curpage.setText(tag, xmlReader.Value.Trim());
					}
					break;
				}
				}
			}
		}
	}	
	#endregion	
	
    //----------------------------------------------
    // Handy methods
    protected static bool hasAttribute(XmlReader reader, string attName) {
        // The XmlReader indexer returns null only when the attribute is absent, so an attribute
        // written as attr="" counts as present.
        if (reader[attName] == null) {
            return false;
        } else {
            return true;
        }
    }

    protected static string getAttValue(XmlReader reader, string attName, string defaultVal) {
        // Only a missing attribute gives defaultVal; a present but empty attribute returns the
        // empty string.
        string att = reader [attName];
        if (att == null) {
            return defaultVal;
        } else {
            return att;
        }
    }

    protected static float getAttValue(XmlReader reader, string attName, float defaultVal) {
        string att = reader [attName];
        if (att == null) {
            return defaultVal;
        } else {
            // InvariantCulture makes "0.5" mean one half on any machine locale. An empty or
            // non-numeric value throws FormatException.
            return float.Parse (att, CultureInfo.InvariantCulture);
        }
    }

    protected static int getAttValue(XmlReader reader, string attName, int defaultVal) {
        string att = reader [attName];
        if (att == null) {
            return defaultVal;
        } else {
            // int.Parse uses the current culture and accepts only whole numbers: "3" gives 3,
            // while "3.0" or "" throws FormatException.
            return int.Parse (att);
        }
    }

    protected static bool getAttValue(XmlReader reader, string attName, bool defaultVal) {
        string att = reader [attName];
        if (att == null) {
            return defaultVal;
        } else {
            // bool.Parse ignores case, so "TRUE", "True" and "true" all work; anything else, such
            // as "1", throws FormatException.
            return bool.Parse (att);
        }
    }
}
