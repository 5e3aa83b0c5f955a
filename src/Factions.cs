/// <summary>
/// Reputation standings as the most reputation a standing allows (GameActorPlayer.ReputationDesc
/// has one label per 100 points).
/// </summary>
public class Factions
{
	public static class FactionStandingId
	{
		// top of the criminal labels (Villainous, Wicked, Criminal)
		public const int HATED = 299;
	}
}
