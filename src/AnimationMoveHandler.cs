/// <summary>
/// Called by ActorModel when a played animation carries a movement (GameActor.handleAnimationMove).
/// </summary>
public delegate void AnimationMoveHandler(AnimMove animMove);
