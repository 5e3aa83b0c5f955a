/*
 * Holds arrays of combat sound clips, one array per event, for one creature pool, and plays a
 * random clip from the matching array. On Start it registers with SoundPoolMgr under poolId.
 * Playback borrows an idle pooled audio object from SoundPoolMgr and moves it to the source
 * object's position, so the sound comes from there. getPoolPrefabName builds the Resources path
 * that SoundPoolMgr loads when no pool with that id is registered.
 */
using UnityEngine;

public class SoundPoolCombatSource : MonoBehaviour
{
    public enum EventId
    {
        WANDER, ATTACK, ATTACK_SPECIAL, PAIN, DIE, TAUNT, ROAR, EXERT, LAST
    }
    public enum PoolId
    {
        HUMAN, ELF, GOBLIN, WARG, UNDEAD, BOAR, TROLL, RAPTOR, DEMON, GIANT, DINOSAUR, PLAYER, ORC, SPIDER, SNAKE, RAT, BEAR, CHICKEN, COW, SHEEP
    }



    public PoolId poolId;
    
    public AudioClip[] clipWander;
    public AudioClip[] clipAttack;
    public AudioClip[] clipAttackSpecial;
    public AudioClip[] clipPain;
    public AudioClip[] clipDie;
    public AudioClip[] clipTaunt;
    public AudioClip[] clipRoar;
    public AudioClip[] clipExert;

    
    /// <summary>
    /// The loop includes LAST, so the text "LAST" also converts. Any unknown text falls back to
    /// ATTACK.
    /// </summary>
    public static EventId convertEventId(string s)
    {
        for (EventId evt = 0; evt <= EventId.LAST; evt++)
        {
            if (s == evt.ToString())
            {
                return evt;
            }
        }
        return EventId.ATTACK;
    }
    private void Awake()
    {
    }
    private void Start()
    {
        SoundPoolMgr.instance.registerCombatSource(poolId, this);    
    }

    public void playPoolClip(GameObject objSource, EventId evt)
    {
        playPoolClip(objSource, evt, 0.0f);
    }

    /// <summary>
    /// When there is no clip for the event, no pooled object is taken. A positive delay is
    /// converted through GameUtil.getAudioDelay before being passed to Play; zero or a negative
    /// delay plays at once.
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
    /// LAST, and any value outside the listed events, yields null and therefore plays nothing.
    /// </summary>
    public AudioClip getClip(EventId evt)
    {
        if (evt == EventId.WANDER)
        {
            return getClip(clipWander);
        }
        else if (evt == EventId.ATTACK)
        {
            return getClip(clipAttack);
        }
        else if (evt == EventId.ATTACK_SPECIAL)
        {
            return getClip(clipAttackSpecial);
        }
        else if (evt == EventId.PAIN)
        {
            return getClip(clipPain);
        }
        else if (evt == EventId.DIE)
        {
            return getClip(clipDie);
        }
        else if (evt == EventId.TAUNT)
        {
            return getClip(clipTaunt);
        }
        else if (evt == EventId.ROAR)
        {
            return getClip(clipRoar);
        }
        else if (evt == EventId.EXERT)
        {
            return getClip(clipExert);
        }
        return null;
    }
    /// <summary>
    /// Random.Range with integers excludes the upper bound, so a three-clip array picks index 0, 1
    /// or 2. Arrays must be assigned; an empty one gives no clip.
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
    /// Example: RAPTOR gives "soundPools/CombatSourceRAPTOR".
    /// </summary>
    public static string getPoolPrefabName(PoolId poolId)
    {
        return SoundPoolMgr.RESOURCE_BASE + "CombatSource" + poolId;
    }

    
}
