/*
 * Plays a looping animation advanced by the GUI's real-time delta rather than the engine clock. It
 * can also play a one-shot clip over the loop and then blend back. Update keeps advancing the
 * loop's time even while playOnce has disabled it.
 */
using UnityEngine;
using System.Collections;

public class ManualAnimator : MonoBehaviour
{
	public string animToPlay = "idle";

	void Start()
	{
		animation[animToPlay].wrapMode = WrapMode.Loop;
		animation[animToPlay].enabled = true;
		animation.CrossFade(animToPlay, 0.0f);
	}

	void Update()
	{
		animation[animToPlay].time += SimpleGUI.instance.timeDeltaReal;
	}

	public void playOnce(string animName)
	{
		StartCoroutine(doPlayOnce(animName));
	}

	/// <summary>
	/// Steps the clip until its time passes the length, then shifts weight over 0.3 seconds; after
	/// 0.15 seconds, t is 0.5, so the one-shot and the loop each weigh 0.5.
	/// </summary>
	IEnumerator doPlayOnce(string animName)
	{
		animation[animToPlay].enabled = false;
		float len = animation[animName].length;
		float currentTime = 0.0f;
		bool done = false;
		animation[animName].time = 0;
		while (!done)
		{
			if (currentTime >= len)
			{
				done = true;
				currentTime = len;
			}
			currentTime += SimpleGUI.instance.timeDeltaReal;
			animation[animName].enabled = true;
			animation[animName].weight = 1;
			animation[animName].time = currentTime;
			yield return null;
		}
		
		print ("finished playing: " + animName);
		animation[animToPlay].enabled = true;
		float t = 0.0f;
		currentTime = 0.0f;
		done = false;
		while (!done)
		{
			currentTime += SimpleGUI.instance.timeDeltaReal;
			t = currentTime / 0.3f;
			if (t >= 1.0f)
			{
				t = 1.0f;
				done = true;
			}

			animation[animName].weight = Mathf.Lerp(1, 0.0f, t);
			animation[animToPlay].weight = Mathf.Lerp(0.0f, 1f, t);
			yield return null;
		}

		animation[animName].enabled = false;
	}
}
