/// <summary>
/// A particle prefab an effect spawns (from Resources/particles/): how long it lives, how long
/// after the effect starts it appears, the mount it attaches to ("none" leaves it free in the
/// world), and a tag the effect can pick it by.
/// </summary>
public class ParticleDef
{
	public static string RESOURCE_BASE = "particles/";

	public string particlePrefab;
	public float duration;
	public string tag;
	public float delay;
	public string attachMount;

	public ParticleDef(string particlePrefab)
	{
		this.particlePrefab = particlePrefab;
	}
}
