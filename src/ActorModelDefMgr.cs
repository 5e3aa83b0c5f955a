/*
 * Static registry of ActorModelDef entries keyed by their id, shared by the whole program rather
 * than held per component.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorModelDefMgr : MonoBehaviour
{
    public static string[] resourceFiles = {"modelPlayer", "modelNpc"};

    static Dictionary<string, ActorModelDef> dictActorModelDef = new Dictionary<string, ActorModelDef>();

    public ActorModelDefMgr()
    {
    }

    void Awake()
    {
    }

    public static void clearDefs()
    {
        dictActorModelDef.Clear();
    }

    public static void addActorModelDef(ActorModelDef def)
    {
        // The first definition for an id wins; later ones are only logged and dropped.
        if (dictActorModelDef.ContainsKey(def.id) == true)
        {
            print("ActorModel definition already exists for ActorModel " + def.id);
            return;
        }

        dictActorModelDef.Add(def.id, def);
    }

    public static ActorModelDef getActorModelDef(string id)
    {
        // Null or empty ids return null without logging; unknown ids are logged, then null is
        // returned.
        if (id == null || id == string.Empty) { return null; }

        ActorModelDef def = null;
        if (dictActorModelDef.TryGetValue(id, out def))
        {
            return def;
        }

        print("Actor Model def not found: " + id);
        return null;
    }
}
