/*
 * Object pool for tutorial bricks, kept under a container named BrickTutorialPool.
 */
using UnityEngine;

public class BrickTutorialPool : AbstractObjectPool
{
	#region Protected Methods
	protected override string GetPoolContainerObjectName()
	{
		return "BrickTutorialPool";
	}
	#endregion Protected Methods
}
