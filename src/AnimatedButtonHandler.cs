using UnityEngine;

/// <summary>
/// Follows the touch on an AnimatedButton on the same object, phase by phase.
/// </summary>
public class AnimatedButtonHandler : MonoBehaviour
{
	public virtual void processButtonActivated(AnimatedButton btn, Vector2 pos, int fingerId)
	{
	}

	public virtual void processButtonActiveContinued(AnimatedButton btn, Vector2 pos, Vector2 posDelta, int fingerId)
	{
	}

	public virtual void processButtonDeactivated(AnimatedButton btn, Vector2 pos, int fingerId)
	{
	}

	public virtual void processButtonReleased(AnimatedButton btn, Vector2 pos, int fingerId)
	{
	}
}
