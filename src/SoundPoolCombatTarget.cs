/*
 * Plays a random hit or block clip for one target surface pool at an object's position, borrowing
 * an idle audio object from SoundPoolMgr. On Start it registers with SoundPoolMgr under poolId.
 */
using UnityEngine;

public class SoundPoolCombatTarget : MonoBehaviour
{
    public enum EventId
    {
        HIT, BLOCK
    }
    public enum PoolId
    {
        ARMORED, FLESH, SCALED
    }

    public PoolId poolId;
    public AudioClip[] clipHit;
    public AudioClip[] clipBlock;

    private void Awake()
    {
    }

    private void Start()
    {
        SoundPoolMgr.instance.registerCombatTarget(poolId, this);
    }

    public AudioClip getClip(EventId evt)
    {
        if (evt == EventId.HIT)
        {
            return getClip(clipHit);
        }
        else if (evt == EventId.BLOCK)
        {
            return getClip(clipBlock);
        }
        return null;
    }

    public void playPoolClip(GameObject objSource, EventId evt)
    {
        playPoolClip(objSource, evt, 0.0f);
    }

    /// <summary>
    /// Plays nothing when there is no clip. A positive delay goes through GameUtil.getAudioDelay;
    /// otherwise the clip plays at once.
    /// </summary>
    public void playPoolClip(GameObject objSource, EventId evt, float delay)
    {
        AudioClip clip = getClip(evt);
        if (clip != null)
        {
            GameObject o = SoundPoolMgr.instance.getNextGameAudioObject();
            o.transform.position = objSource.transform.position;
            o.audio.clip = clip;
            if (delay > 0)
            {
                o.audio.Play(GameUtil.getAudioDelay(delay));
            }
            else
            {
                o.audio.Play();
            }
        }
    }

    /// <summary>
    /// The upper bound of the integer Random.Range is excluded, so each clip is equally likely. An
    /// empty array returns null.
    /// </summary>
    protected AudioClip getClip(AudioClip[] clipArray)
    {
        if (clipArray.Length < 1)
        {
            return null;
        }

        return clipArray[Random.Range(0, clipArray.Length)];
    }
    /// <summary>
    /// Example: FLESH gives "soundPools/CombatTargetFLESH".
    /// </summary>
    public static string getPoolPrefabName(PoolId poolId)
    {
        return SoundPoolMgr.RESOURCE_BASE + "CombatTarget" + poolId;
    }
}
