using System.Collections.Generic;
using Xunit;

// The stage editor scene and the pooling helpers.
public class EditorTests : GameTest
{
    // The camera hangs straight above the origin, 20 high, orthographic size 10: StageItem1 at the origin is the screen's centre.
    static void OpenEditor()
    {
        Scene.BuildEditor();
        UnityEngine.Engine.Step();
    }

    [Fact]
    public void ClickedItemFollowsThePointerSnappedToWholeUnits()
    {
        OpenEditor();
        // StageItem2 stands at (-5, 3), 54 pixels a unit from the centre.
        Run("pointer down 690 702");
        Run("pointer drag 1220 700");
        Run("wait 0.1");
        // The pointer is over (4.81, 2.96) on the floor.
        Assert.Equal("StageItem2 is at (4.00, 0.00, 2.00)", Run("where StageItem2"));
        Run("pointer drag 700 300");
        Run("wait 0.1");
        // Over (-4.81, -4.44): floored, not cut towards zero.
        Assert.Equal("StageItem2 is at (-5.00, 0.00, -5.00)", Run("where StageItem2"));
        Assert.Equal("StageItem1 is at (0.00, 0.00, 0.00)", Run("where StageItem1"));
    }

    [Fact]
    public void ClickBesideTheItemLeavesItWhereItIs()
    {
        OpenEditor();
        Run("pointer down 100 100");
        Run("pointer drag 1200 700");
        Run("wait 0.1");
        Assert.Equal("StageItem1 is at (0.00, 0.00, 0.00)", Run("where StageItem1"));
    }

    [Fact]
    public void PoolRefillsWhenEmptyAndHandsBackPushedObjects()
    {
        int made = 0;
        var pool = new ObjectPool<object>(2, () => { made++; return new object(); });
        Assert.Equal(2, made);
        pool.pop();
        object second = pool.pop();
        Assert.Equal(2, made);
        Assert.NotNull(pool.pop());
        Assert.Equal(4, made);
        pool.push(second);
        Assert.Same(second, pool.pop());
        Assert.Equal(4, made);
    }

    [Fact]
    public void DictionaryAddReplacesFindRemoveAndRefineNull()
    {
        var dict = new ObjectPoolDictionary<int, string>();
        dict.Add(1, "a");
        dict.Add(1, "b");
        Assert.Equal("b", dict.Find(1));
        Assert.Equal(1, dict.Count);
        Assert.Null(dict.Find(2));
        dict.Remove(1);
        Assert.False(dict.Contains(1));
        dict.Add(3, null);
        dict.Add(4, "c");
        dict.RefineNull();
        Assert.Equal(new List<string> { "c" }, new List<string>(dict.Values));
        // A destroyed engine object is not a null reference, yet it counts as null.
        var objects = new ObjectPoolDictionary<int, UnityEngine.GameObject>();
        objects.Add(1, new UnityEngine.GameObject("gone"));
        UnityEngine.Object.DestroyImmediate(objects.Find(1));
        objects.RefineNull();
        Assert.Equal(0, objects.Count);
    }
}
