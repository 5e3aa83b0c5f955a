using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// JCloudRoutineReturn resembles a "coroutine" but with a return type.
/// if not set to "finished" the coroutine will sort of hang until it is set to "finished". the "cancel" does not have to be set.
/// </summary>
public class JCloudRoutineReturn
{
	public virtual bool finished{ get; set; }
	public virtual bool cancel{ get; set; }
}
/// <summary>
/// this class just resembles a classic coroutine but with a few additions that allows you to both cancel and see the state of it.
/// </summary>
public class JCloudRoutine
{
    private bool cancel;

    public IEnumerator enumerator;

    public event Action Cancelled;

    public event Action Finished;
	
    /// <summary>
    /// Takes effect only before the next MoveNext; a wait on an unfinished JCloudRoutineReturn ends
    /// only through that object's own cancel.
    /// </summary>
    public void Cancel()
    {
        this.cancel = true;
    }
	
    public static IEnumerator Run(IEnumerator extendedCoRoutine)
    {
        return new JCloudRoutine().Execute(extendedCoRoutine);
    }

    public static JCloudRoutine Create(IEnumerator extendedCoRoutine)
    {
        JCloudRoutine n = new JCloudRoutine();
        // Nothing runs until the caller drives enumerator, e.g. with StartCoroutine.
        n.enumerator = n.Execute(extendedCoRoutine);
       
        return n;
    }
	
    private IEnumerator Execute(IEnumerator extendedCoRoutine)
    {
		while (!this.cancel && extendedCoRoutine != null && extendedCoRoutine.MoveNext())
        {
            object current = extendedCoRoutine.Current;
			
            // A yielded JCloudRoutineReturn is not handed to Unity; the wrapper polls it once per
            // frame until it is finished or cancelled.
            JCloudRoutineReturn returnValue = current as JCloudRoutineReturn;
            if (returnValue != null)
            {              
				 if (returnValue.cancel) 
				 {
					this.cancel = true;
					break;
				 }
				       
                while (!returnValue.finished)
                {
                    if (returnValue.cancel)
					{
						this.cancel = true;
                        break;
					}
					yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                yield return current;
            }
        }
		
        // Cancelled fires before Finished; Finished fires on every exit, including cancel and a
        // null routine.
        if (this.cancel && Cancelled != null)
		{
            Cancelled();
		}
		
        if (Finished != null)
        {
            Finished();
        }
    }
}
