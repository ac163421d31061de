using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PoolTests
{
    [Fact]
    public void PoolHandsOutACloneAndTakesItBackThroughTheFrameLoop()
    {
        Host.Reset();
        GameObject prefab = new GameObject("Explosion");
        prefab.SetActive(false);
        prefab.AddComponent<PoolableObject>().PrefabType = PoolableObject.Types.Fx_Explosion;
        AutoPoolObject auto = prefab.AddComponent<AutoPoolObject>();
        typeof(AutoPoolObject).GetField("_timer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(auto, 0.5f);
        typeof(AutoPoolObject).GetField("_poolType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(auto, AutoPoolObject.PoolType.FxPool);

        GameObject manager = new GameObject("PoolManager");
        FxPool pool = manager.AddComponent<FxPool>();
        pool.objectPrefabs = new[] { prefab.GetComponent<PoolableObject>() };
        pool.amountToBuffer = new[] { 1 };
        manager.AddComponent<PoolManager>();
        Host.RunFrame();

        GameObject fx = pool.GetObjectForType(PoolableObject.Types.Fx_Explosion, true);
        Assert.True(fx.activeInHierarchy);
        Assert.Null(fx.transform.parent);
        Assert.NotSame(prefab, fx);

        Host.Run(1f);
        Assert.False(fx.activeSelf);
        Assert.Equal("FxPool", fx.transform.parent.name);
        Assert.Same(fx, pool.GetObjectForType(PoolableObject.Types.Fx_Explosion, true));
    }
}
