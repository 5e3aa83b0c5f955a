using System.Collections.Generic;

/// <summary>
/// A game effect: the GameEffect subclass to create (className), its power range per effect
/// level, its ticks, description and particles.
/// </summary>
public class EffectDef
{
	public string id;
	public string className;
	public int minPower;
	public int maxPower;
	public int ticks;
	public string desc;

	public List<ParticleDef> listParticles = new List<ParticleDef>();

	public EffectDef(string id, string className)
	{
		this.id = id;
		this.className = className;
	}
}
