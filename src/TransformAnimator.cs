/// <summary>
/// Transform animation operations of SimpleGUIElement.animateLocalPos and animateScale: OFF does nothing, Set
/// jumps to the start value at once, Animate moves from the start value after the delay.
/// </summary>
public class TransformAnimator
{
	public enum TransformOp
	{
		OFF,
		Set,
		Animate
	}
}
