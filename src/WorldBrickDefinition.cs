using UnityEngine;

public class WorldBrickDefinition : MonoBehaviour {

	/// <summary>
	/// False removes the brick from random selection in GetFilteredListOfBricks.
	/// </summary>
	public bool CanBeInstantiated = true;

    /// <summary>
    /// Minimum performance level needed to instanciate this Brick;
    /// -1 : Default and no minium needed.
    /// </summary>
	public int Difficulty = -1;
	/// <summary>
	/// False stops this brick type from being picked directly after a brick of the same type.
	/// </summary>
	public bool CanFollowItself = false;
	/// <summary>
	/// These types are spawned before this brick if they have not been spawned yet.
	/// </summary>
	public PoolableObject.Types[] RequiredBricks;
}
