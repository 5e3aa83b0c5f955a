/*
 * Shows a journal entry page by page. setJournalEntryId picks the entry and grants a "Read_"
 * achievement. Showing the container builds one pooled quad per page, and after showing, the first
 * page is selected if none is. Each selection change highlights the chosen quad and puts that
 * page's text into txt.
 */
using UnityEngine;

public class GuiReadPanel : SimpleEventHandler, ContainerListener
{
    public static GuiReadPanel instance;
    public SimpleText txt;
    protected SimpleGUIElement currentSelection;
    protected SimpleGUIContainer myContainer;
    protected string journalEntryId;

	// Use this for initialization
	void Start () {
        instance = this;
        myContainer = (SimpleGUIContainer)GetComponent(typeof(SimpleGUIContainer));
        if (myContainer != null) {
            myContainer.setContainerListener(this);
        }
	}
	
	public void preShowContents(SimpleGUIContainer container) {
        refreshContents();
        txt.setTextColor(Color.black);
    }

    public void postShowContents(SimpleGUIContainer container) {
        if (container.getSelection()==null) {
            container.setSelection(0);
        }
	}

    public void preHideContents(SimpleGUIContainer container) {
    }

    /// <summary>
    /// Should be called before showing, since refreshContents reads journalEntryId when the panel
    /// opens.
    /// </summary>
    public void setJournalEntryId(string id) {
        journalEntryId = id;
        GameActorPlayer.instance.achievementMgr.ensureAchievement("Read_" + journalEntryId);
    }
    
    public void selectionChanged(SimpleGUIContainer container) {
        refreshDisplay();
    }

    public void refreshContents() {
        reset();
        JournalEntryDef def = JournalEntryDefMgr.getJournalEntryDef(journalEntryId);
        // An unknown id leaves the pool empty, so no page is shown.
        if (def == null) {
            Debug.Log("Cant find def: " + journalEntryId);
            return;
        }
        Debug.Log("Num pages: " + def.listPages.Count);
        int count = 0;
        foreach (JournalPage page in def.listPages) {
            SimpleQuad elem = getNextQuad();
            elem.setDataObject(page);
            elem.containerOrder = count;
            // The count goes up before the label is set, so the order is zero-based and the label
            // one-based. The first page gets order 0 and the label "Page 1".
            count++;
            elem.setLabelText("Page " + count);
        }
        myContainer.layout();
    }

   
    
    protected void refreshDisplay() {
        // With nothing selected, the current text is left as it is.
        if (myContainer.getSelection() == null) {
            return;
        }
        myContainer.setActiveChild(myContainer.getSelection(), false);
        JournalPage page = (JournalPage)myContainer.getSelection().getDataObject();
        txt.setText(page.getText());
        SimpleGUIContainer c = (SimpleGUIContainer)txt.getParent();
        c.layout(); // force layout
    }

    protected SimpleQuad getNextQuad() {
        return (SimpleQuad)myContainer.getGuiPoolElement();
    }

    protected void reset() {
        myContainer.resetGuiPool();
    }

    public override void onEvent(SimpleGUIElement elem) {
        Debug.Log("read panel event: " + elem.elemData1);
        if (elem.elemData1 == "StartQuest") {
            if (myContainer.getSelection() == null) {
                Debug.Log("No page selected");
                return;
            }
        }
    }
}
