using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A launch of the game for a test: a fresh engine and fresh GameManager pools, then the scene as
/// the example builds it. A first launch also starts with no saved data.
/// </summary>
public static class TestScene
{
    public static Scene Launch(bool firstLaunch)
    {
        Engine.Reset();
        if (firstLaunch)
        {
            PlayerPrefs.DeleteAll();
        }
        FieldInfo[] pools = typeof(GameManager).GetFields(BindingFlags.Static | BindingFlags.Public);
        for (int i = 0; i < pools.Length; i++)
        {
            object pool = pools[i].GetValue(null);
            IList lists = pool is Array ? (IList)pool : new object[] { pool };
            for (int j = 0; j < lists.Count; j++)
            {
                ((IList)lists[j]).Clear();
            }
        }
        return Scene.Load();
    }
}
