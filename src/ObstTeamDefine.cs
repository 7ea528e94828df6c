/// <summary>
/// The physics layers of the level's trigger objects, as the player's triggers tell them apart.
/// </summary>
public class ObstTeamDefine
{
	public enum Trigger_Layers
	{
		/// <summary>Pickups (star marbles, sunglasses).</summary>
		KItem = 19,
		/// <summary>The interaction colliders of the interactive objects (BaseInterObj takes layer 20).</summary>
		KInteractive = 20,
	}
}
