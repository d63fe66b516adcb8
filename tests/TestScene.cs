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

    /// <summary>
    /// Endless play as the menu starts it, once the first row has dropped in.
    /// </summary>
    public static void StartEndless(Scene scene)
    {
        scene.gameManager.GameModeSet(0);
        scene.gameManager.StartGame(true);
        scene.gameManager.EndlessModeStart();
        Engine.Run(1.2f);
    }

    /// <summary>
    /// The player aims, which shows the shooter line, and lets go.
    /// </summary>
    public static void Shoot(Scene scene)
    {
        scene.shooterManager.ShooterLineOn();
        Engine.Run(0.1f);
        scene.shooterManager.Shoot();
    }

    /// <summary>
    /// The device's back key, read by the next frame's Update.
    /// </summary>
    public static void PressBack()
    {
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame(1f / 60f);
    }

    /// <summary>
    /// A ball reaches the floor, as the example's collide command passes it.
    /// </summary>
    public static void Land(int ball)
    {
        Program.Contact(GameManager.ballPool[ball], GameObject.Find("LayOut_Down"), true);
    }

    /// <summary>
    /// A contact passed in as the example's trigger command passes it.
    /// </summary>
    public static void Trigger(string first, string second)
    {
        Program.Contact(GameObject.Find(first), GameObject.Find(second), false);
    }
}
