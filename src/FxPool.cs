/*
 * Object pool for visual effects, kept under a container named FxPool.
 */
using UnityEngine;

public class FxPool : AbstractObjectPool
{
	#region Protected Methods
	protected override string GetPoolContainerObjectName()
	{
		return "FxPool";
	}
	#endregion Protected Methods
}
