using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Base of every test: a clean engine, empty prefs in the tests' own folder, and the game's statics
// set back to what a fresh start has (the config tables stay read: they are constant data).
public abstract class GameTest : IDisposable
{
    static GameTest()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_PATH", dir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
    }

    protected GameTest()
    {
        Engine.Reset();
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        PlayerPrefs.DeleteAll();
        ReadConfigTable.ReadDataTable();
        var types = new List<Type>();
        foreach (Type t in typeof(GameVar).Assembly.GetTypes())
        {
            if (t == typeof(ReadConfigTable)) continue;
            if (!t.IsGenericTypeDefinition) { types.Add(t); continue; }
            if (t.GetGenericArguments().Length != 1) continue;
            foreach (Type arg in new[] { typeof(Player), typeof(Weapon), typeof(UIManage) })
                try { types.Add(t.MakeGenericType(arg)); } catch (ArgumentException) { }
        }
        foreach (Type t in types)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        foreach (Type t in types)
            if (t.TypeInitializer != null) // .NET 10 no longer re-runs a type initializer through Invoke: call it from IL
            {
                var dm = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
                var il = dm.GetILGenerator();
                il.Emit(System.Reflection.Emit.OpCodes.Call, t.TypeInitializer);
                il.Emit(System.Reflection.Emit.OpCodes.Ret);
                try { ((Action)dm.CreateDelegate(typeof(Action)))(); } catch (Exception) { }
            }
    }

    public virtual void Dispose() { Engine.Reset(); }
}
