using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Spine;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each test starts as a fresh program run with its own save folder
/// (GAME_DATA_DIR), an empty world and the game's static state as at start-up.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Restart();
    }

    static readonly List<KeyValuePair<FieldInfo, object>> s_startValues = new List<KeyValuePair<FieldInfo, object>>();

    static GameTest()
    {
        foreach (Assembly asm in new[] { typeof(GameData).Assembly, typeof(PluginManager).Assembly })
            foreach (Type t in asm.GetTypes())
                if (!t.IsGenericTypeDefinition)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        if (!f.IsLiteral && !f.IsInitOnly) s_startValues.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
    }

    /// <summary>
    /// Plays a restart of the program: the world is emptied and every static field of the game and
    /// the SDK stand-in goes back to its start value (collections start empty). Saved data stays.
    /// </summary>
    protected static void Restart()
    {
        Host.Reset();
        foreach (KeyValuePair<FieldInfo, object> start in s_startValues)
        {
            object value = start.Value;
            if (value is ICollection && !(value is Array)) value = Activator.CreateInstance(value.GetType());
            start.Key.SetValue(null, value);
        }
    }

    /// <summary>
    /// Builds a scene's objects from tests/Game.Tests/Scenes/&lt;file&gt;, as Unity's scene would.
    /// </summary>
    protected static GameObject Build(string file)
    {
        return Host.Build(Path.Combine(AppContext.BaseDirectory, "Scenes", file));
    }

    /// <summary>
    /// Buys packs as a player would: the shop is opened and the store reports each purchase through
    /// the billing stand-in's test-only call. Tests start unpaid; this is how they come to own a pack.
    /// </summary>
    protected static void Buy(params string[] iapIds)
    {
        GameObject parent = new GameObject("BuyParent");
        ShopController.ShowShop(parent.transform);
        foreach (string iapId in iapIds) PluginManager.Instance.TestReportPurchase(iapId);
        UnityEngine.Object.Destroy(parent);
        Host.Step();
    }

    /// <summary>
    /// The attachment a skeleton's slot shows now (null: empty); the Spine stand-in keeps its slots
    /// to itself.
    /// </summary>
    protected static string Shown(Skeleton skeleton, string slot)
    {
        return SlotAttachment(skeleton, slot)?.Name;
    }

    static Attachment SlotAttachment(Skeleton skeleton, string slot)
    {
        const BindingFlags F = BindingFlags.Instance | BindingFlags.NonPublic;
        object s = ((IList)typeof(Skeleton).GetField("slots", F).GetValue(skeleton))[skeleton.FindSlotIndex(slot)];
        return (Attachment)s.GetType().GetField("Attachment", F).GetValue(s);
    }

    /// <summary>
    /// The texture file a slot draws now (null: the skeleton's own art); the slot must show the
    /// named attachment.
    /// </summary>
    protected static string TextureOf(Skeleton skeleton, string slot, string attachment)
    {
        RegionAttachment a = (RegionAttachment)SlotAttachment(skeleton, slot);
        Assert.Equal(attachment, a?.Name);
        return a.RendererObject == null ? null : ((AtlasRegion)a.RendererObject).page.name;
    }

    protected static T Get<T>(string path) where T : Component
    {
        return GameObject.Find(path).GetComponent<T>();
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
    }
}
