/*
 * Tracks progress through one quest definition as an ordered list of reached step names, with the
 * last entry as the current step. onUpdate advances a step that is automatic and whose conditions
 * are met. setActiveStep appends a named step but refuses repeats and steps placed earlier in the
 * definition than the current one. Journal and goal text are read from the steps named in that
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

[System.Serializable]
public class QuestInstance
{
    public QuestDef def;
    public bool isComplete;
    protected List<string> listActiveSteps = new List<string>();
    protected QuestStep scratchStep;

    public QuestInstance(string id)
    {
        this.def = QuestDefMgr.getQuestDef(id);
    }

    public List<string> getListActiveQuestSteps()
    {
        return listActiveSteps;
    }

    public string getSummary()
    {
        return def.name;
    }

    protected int getCurrentStepIndex()
    {
        // The current step is always the last name added. With an empty list this gives -1, so at
        // least one step must be added before any current-step call; QuestMgr adds one right after
        // construction.
        return listActiveSteps.Count - 1;
    }

    public QuestStep getCurrentStep()
    {
        return def.getStep(listActiveSteps[getCurrentStepIndex()]);
    }

    public void addActiveStep(string name)
    {
        if (!listActiveSteps.Contains(name))
        {
            listActiveSteps.Add(name);
        }
    }

    public string getStepNameAtIndex(int index)
    {
        return def.listSteps[index].stepName;
    }

    public bool onUpdate()
    {
        if (isComplete == true)
        {
            return false;
        }
        scratchStep = getCurrentStep();

        // Example: when the current step is automatic, its conditions are met and the definition
        // names "B" next, "B" is appended and true is returned. On the final step the next name is
        // null, so nothing changes; marking the quest complete is left to QuestMgr.setComplete.
        if (scratchStep.isAutoAdvance() && scratchStep.isConditionsMet())
        {
            if (def.getNextStepName(scratchStep) != null)
            {
                setActiveStep(def.getNextStepName(scratchStep));
                return true;
            }
        }
        return false;
    }

    public bool isAtEndingStep()
    {
        if (isComplete == true)
        {
            return false;
        }
        if (def.getNextStepName(getCurrentStep()) == null)
        {
            return true;
        }
        return false;
    }

    public void setActiveStep(string stepName)
    {
        // A missing step is only logged; the method still goes on and may append the name.
        if (def.getStep(stepName) == null)
        {
            LogMgr.log(LogMgr.LogLevel.CRITICAL_ERROR, MyGameMgr.LOG_DATA, "*** Error, QuestId: " + def.id + " does not have step name: " + stepName);
        }

        if (!listActiveSteps.Contains(stepName))
        {
            bool pass = true;

            if (getCurrentStep() != null)
            {
                int currentIndex = def.getStepIndex(getCurrentStep().stepName);
                int nextIndex = def.getStepIndex(stepName);

                // Positions in the definition stop the quest from moving backwards. Example:
                // current index 3 and requested index 1 is logged and not added.
                if (nextIndex < currentIndex)
                {
                    pass = false;
                    LogMgr.log(LogMgr.LogLevel.CRITICAL_ERROR, MyGameMgr.LOG_DATA, "*** Error, QuestInstance steps for questId: " + def.id + " tried to add previous step: " + stepName);
                }
            }

            if (pass)
            {
                listActiveSteps.Add(stepName);
            }
        }
        else
        {
            LogMgr.log(LogMgr.LogLevel.CRITICAL_ERROR, MyGameMgr.LOG_DATA, "*** Error, QuestInstance steps for questId: " + def.id + " already contains step name: " + stepName);
        }
    }

    public string getStepsText()
    {
        StringBuilder sb = new StringBuilder();
        // Walks from newest to oldest, so the latest journal text prints first. Numbering uses i +
        // 1, so the first step reached is "Part 1" even though it prints last.
        for (int i = listActiveSteps.Count - 1; i >= 0; i--)
        {
            if (def.getStep(listActiveSteps[i]).hasJournalText())
            {
                sb.AppendLine("--Part " + (i + 1) + "--");
                sb.AppendLine(def.getStep(listActiveSteps[i]).getJournalText());
                sb.AppendLine();
            }
        }
        return sb.ToString();
    }

    public string getCurrentStepGoals()
    {
        return getCurrentStep().getGoalText();
    }
}
