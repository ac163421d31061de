/*
 * Viking pool; it supplies the same container name as the elements pool.
 */
using UnityEngine;

public class SpawnableVikingsPool : AbstractObjectPool {
	protected override string GetPoolContainerObjectName(){
		return "SpawnableElementsPool";
	}

}
