using System.Collections.Generic;

/// <summary>
/// A reply the player can pick, shown while its conditions hold. Picking it runs its actions and
/// leads to its child dialog: one nested in the XML, or the one its "dialog" attribute names
/// (resolved by DialogDefMgr.addDialogOptionLinks).
/// </summary>
public class DialogOption : ConditionalDataDef
{
	// Commands of the trade and train screens' buttons (their elemData1)
	public static string CMD_TRADE_MODE_BUY = "TradeModeBuy";
	public static string CMD_TRADE_MODE_SELL = "TradeModeSell";
	public static string CMD_TRADE_DONE = "TradeDone";
	public static string CMD_TRADE_CANCEL = "TradeCancel";
	public static string CMD_BUY = "Buy";
	public static string CMD_BUY_CONFIRM = "BuyConfirm";
	public static string CMD_SELL = "Sell";
	public static string CMD_SELL_CONFIRM = "SellConfirm";
	public static string CMD_TRAIN_CONFIRM = "TrainConfirm";
	public static string CMD_TRAIN_CANCEL = "TrainCancel";

	public string dialogLinkId;
	public DialogDef parentDialogDef;
	public List<ActionDef> listActions = new List<ActionDef>();

	protected DialogDef childDialogDef;
	protected Dictionary<string,string> dictText = new Dictionary<string, string>();

	public void setText(string language, string txt)
	{
		dictText.Add(language, txt);
	}

	public string getText()
	{
		return getText(LanguageConfig.currentLanguage);
	}

	public string getText(string lang)
	{
		return dictText[lang];
	}

	/// <summary>
	/// What the actions add to the option's label, e.g. a gold cost.
	/// </summary>
	public string getActionText()
	{
		string s = string.Empty;
		foreach (ActionDef action in listActions)
		{
			s += action.getActionText();
		}
		return s;
	}

	public void addAction(ActionDef action)
	{
		listActions.Add(action);
	}

	public DialogDef getChildDialogDef()
	{
		return childDialogDef;
	}

	public void setChildDialogDef(DialogDef def)
	{
		childDialogDef = def;
		def.parentDialogOption = this;
	}
}
