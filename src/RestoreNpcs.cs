using System;
using UnityEngine;

public class RestoreNpcs : MonoBehaviour
{
    public RestoreNpcs()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Restores the non-player characters once, then destroys its own holder object, so the
        // restore runs only on the first Start and never again.
        MyGameMgr.getInstance().restoreNpcs();
        UnityEngine.Object.Destroy(this.gameObject);
    }
    
    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Builds a bare holder object whose component runs the restore on its first Start.
    /// </summary>
    public static void create()
    {
        GameObject obj = new GameObject("_Restore_Npcs");
        obj.AddComponent<RestoreNpcs>();
    }
}
