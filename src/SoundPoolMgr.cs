/*
 * Keeps a singleton that owns a growing pool of positional AudioSource objects and one clip pool
 * per combat source id and per combat target id. Awake stores the instance and creates ten audio
 * objects ahead of time. getNextGameAudioObject hands out the first object that is not playing and
 * creates a new one when all are busy, so the pool only grows. Registration reparents a clip pool
 * under this object, marks it DontDestroyOnLoad, and keeps the first pool seen for each id.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundPoolMgr : MonoBehaviour
{
    public static string RESOURCE_BASE = "soundPools/";
    public static SoundPoolMgr instance;

    protected GameObject objScratchAudio;
    protected Dictionary<SoundPoolCombatSource.PoolId, SoundPoolCombatSource> dictCombatSource = new Dictionary<SoundPoolCombatSource.PoolId, SoundPoolCombatSource>();
    protected Dictionary<SoundPoolCombatTarget.PoolId, SoundPoolCombatTarget> dictCombatTarget = new Dictionary<SoundPoolCombatTarget.PoolId, SoundPoolCombatTarget>();
    protected List<GameObject> listAudioSourcePool = new List<GameObject>();

    /// <summary>
    /// Clip pools reach this through SoundPoolMgr.instance in their Start methods, which Unity runs
    /// after the Awake calls of the objects loaded with the scene.
    /// </summary>
    private void Awake()
    {
        instance = this;
        for (int i = 0; i < 10; i++)
        {
            listAudioSourcePool.Add(createGameAudioObj());
        }
    }
    /// <summary>
    /// Linear rolloff with maxDistance 50 fades the volume to zero at 50 units. With playOnAwake
    /// and loop off, the object stays idle until it is given a clip.
    /// </summary>
    protected GameObject createGameAudioObj()
    {
        GameObject obj = new GameObject("_SoundPoolMgrSource");
        obj.AddComponent<AudioSource>();
        obj.audio.playOnAwake = false;
        obj.audio.loop = false;
        obj.audio.rolloffMode = AudioRolloffMode.Linear;
        obj.audio.maxDistance = 50;
        obj.transform.parent = this.transform;
        DontDestroyOnLoad(obj);
        return obj;
    }

    /// <summary>
    /// Example: with all ten objects busy, an eleventh is created, added to the list and kept for
    /// later reuse.
    /// </summary>
    public GameObject getNextGameAudioObject()
    {
        foreach (GameObject o in listAudioSourcePool)
        {
            if (!o.audio.isPlaying)
            {
                return o;
            }
        }

        GameObject newGo = createGameAudioObj();
        listAudioSourcePool.Add(newGo);
        return newGo;
    }

    /// <summary>
    /// Plays the clip at once at the source's position, without the delay option the clip pools
    /// offer.
    /// </summary>
    public void playClip(GameObject objSource, AudioClip clip)
    {
        objScratchAudio = getNextGameAudioObject();
        objScratchAudio.audio.clip = clip;
        objScratchAudio.transform.position = objSource.transform.position;

        objScratchAudio.audio.Play();
    }

    public void registerCombatSource(SoundPoolCombatSource.PoolId srcPoolId, SoundPoolCombatSource srcPool)
    {
        // A second component with an id already registered is neither reparented nor stored, so it
        // stays in its own scene.
        if (!dictCombatSource.ContainsKey(srcPoolId))
        {
            srcPool.gameObject.transform.parent = this.transform;
            DontDestroyOnLoad(srcPool.gameObject);
            dictCombatSource.Add(srcPoolId, srcPool);
        }
    }

    public SoundPoolCombatSource getSoundPoolCombatSource(SoundPoolCombatSource.PoolId srcPoolId)
    {
        SoundPoolCombatSource sc = null;
        if (dictCombatSource.TryGetValue(srcPoolId, out sc))
        {
            return sc;
        }
        // Loads the prefab by its pool name, instantiates it and registers it, so later requests
        // are served from the dictionary. The new instance's own Start then finds the id already
        // present and is ignored.
        GameObject go = (GameObject)Instantiate(Resources.Load(SoundPoolCombatSource.getPoolPrefabName(srcPoolId)) as GameObject);
        go.transform.parent = this.transform;
        sc = go.GetComponent<SoundPoolCombatSource>();
        registerCombatSource(srcPoolId, sc);
        
        print("********created sound pool: " + go.name);
        return sc;
    }

    public void registerCombatTarget(SoundPoolCombatTarget.PoolId srcPoolId, SoundPoolCombatTarget srcPool)
    {
        if (!dictCombatTarget.ContainsKey(srcPoolId))
        {
            srcPool.gameObject.transform.parent = this.transform;
            DontDestroyOnLoad(srcPool.gameObject);
            dictCombatTarget.Add(srcPoolId, srcPool);
        }
    }

    public SoundPoolCombatTarget getSoundPoolCombatTarget(SoundPoolCombatTarget.PoolId srcPoolId)
    {
        SoundPoolCombatTarget sc = null;
        if (dictCombatTarget.TryGetValue(srcPoolId, out sc))
        {
            return sc;
        }
        // Unlike the source version, this does not register the new instance; the instance
        // registers itself in its own Start under its serialized poolId.
        GameObject go = (GameObject)Instantiate(Resources.Load(SoundPoolCombatTarget.getPoolPrefabName(srcPoolId)) as GameObject);
        sc = go.GetComponent<SoundPoolCombatTarget>();
        print("created sound pool: " + go.name);
        return sc;
    }
}
