/*
 * Drives a character model's visuals: it names the animation clips, mount bones and customization
 * resources the model uses, wires the model to its actor, and picks a clip from the actor's
 * movement state. initGameModel must run first. It fills listRenderers, which every shader helper
 * walks, and it loads modelDef, which the chain and move-group setters and queueChain read.
 * Mount-point transforms are cached in dictMount, either up front by findMountPoints or on demand
 * through hasMountPoint. mountObject parents pooled head, hair and beard objects to those bones.
 * updateModelAnimation then picks one clip per call by checking the actor's states in a fixed
 * priority order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class GameModel : ActorModel
{
    /// <summary>
    /// Euler angles in degrees that pitch the model -90 or +90 about X; the fields are static and
    /// writable, so assigning one changes it for every user.
    /// </summary>
    public static Vector3 ROT_FORWARD = new Vector3(-90, 0, 0);
    public static Vector3 ROT_BACK = new Vector3(90, 0, 0);

    /// <summary>
    /// These layer numbers are passed to AnimConfig.configure and configureAnimsByTag; attack and
    /// hit clips share layer 5, and special actions sit one layer above.
    /// </summary>
    public static int DEFAULT_SPECIAL_LAYER = 6;        // Default layer for Game Actors doing a special action attack
    public static int DEFAULT_ATTACK_LAYER = 5;         // Default layer for animations attack anims
    public static int DEFAULT_HIT_LAYER = 5;            // Default layer for animations being hit anims

    /// <summary>
    /// Resource path prefixes: the customization setters build paths such as CUSTOMIZE_MODEL_BASE +
    /// "hair3", giving "characters/customize/hair3".
    /// </summary>
    public static string RESOURCE_BASE = "characters/";
    public static string CUSTOMIZE_MODEL_BASE = "characters/customize/";
    /// <summary>
    /// Values that mountObject writes to GameObject.tag; Unity only accepts tags defined in the
    /// project's tag list.
    /// </summary>
    public static string TAG_MELEE_WEAPON = "MeleeWeapon";
    public static string TAG_RANGE_WEAPON = "RangeWeapon";
    public static string TAG_MAGIC_SPELL = "MagicSpell";
    public static string TAG_PARTICLE_EFFECT = "ParticleEffect";

    public static string TAG_HEAD = "Head";
    public static string TAG_BEARD = "Beard";

    /// <summary>
    /// Animation group names in the form setCurrentAnimMoveGroup passes to modelDef.getGroup.
    /// </summary>
    public static string ANIM_GROUP_MOVE_DEFAULT = "MoveDefault";
    public static string ANIM_GROUP_MOVE_SWORD = "MoveSword";
    public static string ANIM_GROUP_MOVE_BOW = "MoveBow";
    public static string ANIM_GROUP_MOVE_CROSSBOW = "MoveCrossbow";
    public static string ANIM_GROUP_MOVE_GUN = "MoveGun";
    public static string ANIM_GROUP_MOVE_MAGIC = "MoveMagic";
    public static string ANIM_GROUP_MOVE_SHIELD = "MoveShield";
    public static string ANIM_GROUP_MOVE_SWORD_AND_SHIELD = "MoveSwordAndShield";
    public static string ANIM_GROUP_MOVE_WORK = "MoveWork";
    public static string ANIM_GROUP_EMOTE_DEFAULT = "EmoteDefault";
    public static string ANIM_GROUP_RIDE_ATTACK = "RideAttack";
    public static string ANIM_GROUP_TAUNT = "Taunt";

    /// <summary>
    /// Material property names that configureDissolve writes on every material of the model.
    /// </summary>
    public static string PROP_DISSOLVE_POWER = "_DissolvePower";
    public static string PROP_DISSOLVE_COLOR = "_DissolveEmission";
    /// <summary>
    /// Clip names. Some are queued directly by name through queueAnimation; others go through
    /// queueAnimationByTag, which resolves the tag through the index that configureTagIndex builds
    /// for the current move group.
    /// </summary>
    public static string ANIM_IDLE = "idle";
    public static string ANIM_IDLE_TURN = "idleTurn";
    public static string ANIM_WALK = "walk";
    public static string ANIM_WALK_BACK = "walkBack";
    public static string ANIM_RUN = "run";
    public static string ANIM_FLY = "fly";
    public static string ANIM_RUN_TO_IDLE = "runToIdle";
    public static string ANIM_WALK_LEFT = "walkLeft";
    public static string ANIM_WALK_RIGHT = "walkRight";
    public static string ANIM_HIT_RIGHT = "hitRight";
    public static string ANIM_HIT_LEFT = "hitLeft";
    public static string ANIM_HIT_UP = "hitUp";
    public static string ANIM_HIT_DOWN = "hitDown";
    public static string ANIM_AIM = "aim";
    public static string ANIM_SHOOT = "shoot";
    public static string ANIM_SHEATHE = "sheathe";
    public static string ANIM_UNSHEATHE = "unsheathe";
    public static string ANIM_SHEATHE_LEFT = "sheatheLeft";
    public static string ANIM_UNSHEATHE_LEFT = "unsheatheLeft";
    public static string ANIM_IDLE_MELEE = "idleMelee";
    public static string ANIM_IDLE_BOW = "idleBow";
    public static string ANIM_IDLE_CROSSBOW = "idleCrossbow";
    public static string ANIM_IDLE_MAGIC = "idleMagic";
    public static string ANIM_CLIMB_IDLE = "climbIdle";
    public static string ANIM_IDLE_RIDE = "rideidle";
    public static string ANIM_RIDE = "riding";
    public static string ANIM_SNEAK = "sneak";
    public static string ANIM_SNEAK_IDLE = "sneakIdle";
    public static string ANIM_SWIM = "swim";
    public static string ANIM_SWIM_IDLE = "swimIdle";
    public static string ANIM_BLOCK_HIT = "blockHit";
    public static string ANIM_BLOCK_READY = "blockReady";
    public static string ANIM_PARRY_HIT = "powerAttack";
    public static string ANIM_PARRY_READY = "parry";
    public static string ANIM_RUN_MELEE = "runMelee";
    public static string ANIM_RUN_BOW = "runBow";
    public static string ANIM_RUN_CROSSBOW = "runCrossbow";
    public static string ANIM_RUN_MAGIC = "runMagic";
    public static string ANIM_CLIMB = "climb";
    public static string ANIM_JUMP = "jump";
    public static string ANIM_FALL = "fall";
    public static string ANIM_LAND = "land";
    public static string ANIM_ROLL_LEFT = "rollLeft";
    public static string ANIM_ROLL_RIGHT = "rollRight";
    /// <summary>
    /// Attack and chain clip names; setCurrentAnimChainGroup configures chain clips from the model
    /// definition's AnimConfig entries.
    /// </summary>
    public static string ANIM_ATTACK = "attack";
    public static string ANIM_ATTACK2 = "attack2";
    public static string ANIM_ATTACK3 = "attack3";
    public static string ANIM_SWING = "swing";
    public static string ANIM_READY_STRIKE = "readystrike";
    public static string ANIM_BACKSWING = "backswing";
    public static string ANIM_POWERATTACK = "powerAttack";
    public static string ANIM_RIDE_ATTACK = "rideAttack";
    public static string ANIM_RIDE_ATTACK1 = "rideAttack1";
    public static string ANIM_KNOCKDOWN = "knockdown";
    public static string ANIM_BOW_AIM = "bowAim";               // Used to blend in and out the 2 arm motions to aim the arrow
    public static string ANIM_BOW_AIM_HOLD = "bowAimHold";      // Used for the animation when aiming the bow and holding the mouse down (no hand motion)
    public static string ANIM_SHOOT_BOW = "shootBow";           // Used in the final release of the bow (shoot the arrow)
    public static string ANIM_BOW_AIM_RIDE = "bowAimRide";
    public static string ANIM_BOW_AIM_HOLD_RIDE = "bowAimHoldRide";
    public static string ANIM_SHOOT_BOW_RIDE = "shootBowRide";
    public static string ANIM_CROSSBOW_AIM = "crossbowAim";
    public static string ANIM_CROSSBOW_AIM_HOLD = "crossbowAimHold";
    public static string ANIM_SHOOT_CROSSBOW = "shootCrossbow";
    public static string ANIM_READY_CROSSBOW = "readyCrossbow";
    public static string ANIM_SHOOT_GUN = "shootGun";
    public static string ANIM_SHOOT_MAGIC = "shootMagic";
    public static string ANIM_HAND_MAGIC = "handmagic";
    public static string ANIM_MAGIC_HOLD = "magicHold";
    public static string ANIM_DEATH = "die";
    public static string ANIM_DEATH1 = "die1";
    public static string ANIM_DEATH2 = "die2";

    /// <summary>
    /// Transform names searched for under this model; dictMount stores each found transform under
    /// these strings, so they are also the lookup keys for mountObject and getMountPointByName.
    /// </summary>
    public static string MOUNT_RIGHT_WEAPON = "mount3";                  // Right hand weapon mount point
    public static string MOUNT_LEFT_WEAPON = "mount4";                  // Left hand weapon mount point
    public static string MOUNT_RIGHT_SPELL = "mountRightSpell";
    public static string MOUNT_LEFT_SPELL = "mountLeftSpell";
    public static string MOUNT_HEAD = "Head";
    public static string MOUNT_SHIELD = "shield mount";
    public static string MOUNT_RCLAVICLE = "Bip001 R Clavicle"; // Right Clavicle mount point
    public static string MOUNT_LCLAVICLE = "Bip001 L Clavicle"; // Left Clavicle mount point
    public static string MOUNT_JAW = "Bip001 Jaw";              // Jaw mount point
    public static string MOUNT_SPINE = "Spine";
    public static string MOUNT_UPPER_SPINE = "Bip001 Spine1";
    public static string MOUNT_NECK = "Bip001 Neck";
    public static string MOUNT_RIGHT_THIGH = "Bip001R Thigh";
    public static string MOUNT_LEFT_THIGH = "Bip001L Thigh";
    public static string MOUNT_PROJECTILE_HIT = "ProjectileHit";
    public static string MOUNT_ITEM = "mountItem";

    // We use custom heads/hair/beard as a way
    // to redirect shader calls to a face shader with
    // screen space GUI customization
    public static int DEFAULT_PLAYER_HEAD_INDEX = 3;

    /// <summary>
    /// setCustomHead indexes this array directly; its 4 entries allow indices 0 to 3, and anything
    /// else throws IndexOutOfRangeException.
    /// </summary>
    public static string[] CUSTOM_HEADS = {
        "head0",
        "head1",
        "head2",
        "customHeadMain",
    };

    /// <summary>
    /// setCustomBeard indexes this array directly; valid indices are 0 to 12.
    /// </summary>
    public static string[] CUSTOM_BEARDS = {
        "beard0",
        "beard1",
        "beard2",
        "beard3",
        "beard4",
        "beard5",
        "beard6",
        "beard7",
        "beard8",
        "beard9",
        "beard10",
        "beard11",
        "beard12",
    };

    /// <summary>
    /// setCustomHair indexes this array directly; valid indices are 0 to 14.
    /// </summary>
    public static string[] CUSTOM_HAIR =
    {
        "hair0",
        "hair1",
        "hair2",
        "hair3",
        "hair4",
        "hair5",
        "hair6",
        "hair7",
        "hair8",
        "hair9",
        "hair10",
        "hair11",
        "hair12",
        "hair13",
        "hair14",
    };

    /// <summary>
    /// setFace indexes these 18 names with 0 to 17; the names are one-based, so index 0 loads
    /// "face01".
    /// </summary>
    public static string[] FACE_TEXTURES =
    {
        "face01",
        "face02",
        "face03",
        "face04",
        "face05",
        "face06",
        "face07",
        "face08",
        "face09",
        "face10",
        "face11",
        "face12",
        "face13",
        "face14",
        "face15",
        "face16",
        "face17",
        "face18",
    };

    /// <summary>
    /// setFaceDetail indexes these 34 names with 0 to 33; index 5 loads "Tattoo_05".
    /// </summary>
    public static string[] FACE_DETAIL_TEXTURES =
    {
        "Tattoo_00",
        "Tattoo_01",
        "Tattoo_02",
        "Tattoo_03",
        "Tattoo_04",
        "Tattoo_05",
        "Tattoo_06",
        "Tattoo_07",
        "Tattoo_08",
        "Tattoo_09",
        "Tattoo_10",
        "Tattoo_11",
        "Tattoo_12",
        "Tattoo_13",
        "Tattoo_14",
        "Tattoo_15",
        "Tattoo_16",
        "Tattoo_17",
        "Tattoo_18",
        "Tattoo_19",
        "Tattoo_20",
        "Tattoo_21",
        "Tattoo_22",
        "Tattoo_23",
        "Tattoo_24",
        "Tattoo_25",
        "Tattoo_26",
        "Tattoo_27",
        "Tattoo_28",
        "Tattoo_29",
        "Tattoo_30",
        "Tattoo_31",
        "Tattoo_32",
        "Tattoo_33",
    };

    public string currentBaseGroup = "Default";         // Current Animation Group being used, default is "Default"
    public string currentChainGroup = "MeleeDefault";   // Current Chain Group being used, default is "MeleeDefault"
    /// <summary>
    /// ActorModelDefMgr.getActorModelDef uses this key during initGameModel; the missing-definition
    /// error message also prints it.
    /// </summary>
    public string modelId;
    public float moveFallThreshold = -0.01f;
    /// <summary>
    /// updateModelAnimation passes this blend time when it queues the fall clip because the actor
    /// has been airborne too long.
    /// </summary>
    public float fallAnimBlendTime = 0.4f;
    public float landAnimBlendTime = 0.3f;
    public float ragdollBlendTime = 1;
    public bool ragdollBlendKnockdown = true;
    /// <summary>
    /// When true, each updateModelAnimation call raycasts to the ground and eases the local
    /// rotation toward the slope.
    /// </summary>
    public bool followTerrainSlope = false;             // This attribute periodically orients model to terrain

    // Ragdoll blending support
    public BoneBlender boneBlender;

    /// <summary>
    /// A map from requested mount name to transform. For wildcard searches the key is the pattern,
    /// not the found transform's own name. Writes overwrite, so setMountPoint can redirect a name.
    /// </summary>
    protected Dictionary<string, Transform> dictMount = new Dictionary<string, Transform>();
    /// <summary>
    /// Built once in initGameModel from the skinned mesh renderer plus modelRenderers; the shader,
    /// dissolve and LOD helpers only touch renderers in this list, so before initialization they
    /// change nothing.
    /// </summary>
    protected List<Renderer> listRenderers = new List<Renderer>();
    /// <summary>
    /// Maps a hit direction to its hit-clip tag; any direction other than the four checked falls
    /// through to ANIM_HIT_RIGHT.
    /// </summary>
    public static string hitAnimTagFromDir(AnimConfig.Direction hitDir)
    {
        if (hitDir == AnimConfig.Direction.RIGHT)
            return ANIM_HIT_RIGHT;
        else if (hitDir == AnimConfig.Direction.LEFT)
            return ANIM_HIT_LEFT;
        else if (hitDir == AnimConfig.Direction.UP)
            return ANIM_HIT_UP;
        else if (hitDir == AnimConfig.Direction.DOWN)
            return ANIM_HIT_DOWN;
        return ANIM_HIT_RIGHT;
    }

    /// <summary>
    /// initGameModel reads Length on this array, so it must be assigned, even if empty, before that
    /// call.
    /// </summary>
    public Renderer[] modelRenderers;
    /// <summary>
    /// Set in initGameModel when a ManualAnimator component is on this object; while true,
    /// updateModelAnimation queues nothing.
    /// </summary>
    protected bool hasManualAnimator;
    /// <summary>
    /// Read by updateModelAnimation and onNewMaterialsAttached; updateModelAnimation returns
    /// immediately while it is null.
    /// </summary>
    protected GameActor actor;
    /// <summary>
    /// Pooled instances held by this model; each setter and removeModelCustomizations hands the
    /// previous instance back to ObjectPoolMgr before replacing or clearing it.
    /// </summary>
    protected GameObject objCustomHead;
    protected GameObject objCustomBeard;
    protected GameObject objCustomHair;
    /// <summary>
    /// Filled lazily by getSkinnedMeshRenderer and by getRootRigidbody respectively.
    /// </summary>
    protected SkinnedMeshRenderer skinnedMeshRenderer;
    protected Rigidbody rootRigidBody;
    /// <summary>
    /// defaultShader is cached in initGameModel; deathShader and deathColor are filled by
    /// configureDissolve and are empty until it runs.
    /// </summary>
    protected Shader defaultShader;
    protected Shader deathShader;
    protected Color deathColor;

    public virtual void onLanded()
    {
    }

    /// <summary>
    /// Renderer.materials gives this renderer its own material instances, so the shader swap
    /// affects only this model, not shared material assets.
    /// </summary>
    public void setModelShader(Shader shader)
    {
        foreach (Renderer r in listRenderers)
        {
            foreach (Material m in r.materials)
            {
                m.shader = shader;
            }
        }
    }

    /// <summary>
    /// Sets one float property on every material instance in listRenderers, for example
    /// PROP_DISSOLVE_POWER.
    /// </summary>
    public void setModelShaderFloat(string prop, float f)
    {
        foreach (Renderer r in listRenderers)
        {
            foreach (Material m in r.materials)
            {
                m.SetFloat(prop, f);
            }
        }
    }

    /// <summary>
    /// Sets one color property on every material instance in listRenderers.
    /// </summary>
    public void setModelShaderColor(string prop, Color c)
    {
        foreach (Renderer r in listRenderers)
        {
            foreach (Material m in r.materials)
            {
                m.SetColor(prop, c);
            }
        }
    }

    public void configureShaderLOD()
    {
        // Set the LOD for any shader being used
        foreach (Renderer r in listRenderers)
        {
            foreach (Material m in r.materials)
            {
                // Shader.maximumLOD belongs to the shader itself, so this setting also applies to
                // every other material that uses the same shader.
                if (GameMgr.DEVICE_GEN < GameMgr.DEVICE_GEN3)
                    m.shader.maximumLOD = MyGameMgr.SHADER_LOD_LOW;   // Low LOD on shaders
                else
                    m.shader.maximumLOD = MyGameMgr.SHADER_LOD_HIGH;   // High LOD on shaders
            }
        }
    }

    /// <summary>
    /// Prepares every material for the dissolve effect. It resets the power and keeps the dissolve
    /// color to restore later. It then sets the color to white and looks up the dissolve shader
    /// that getDeathShader returns.
    /// </summary>
    public void configureDissolve()
    {
        // Iterate through all renderers and get the materials
        foreach (Renderer r in listRenderers)
        {
            foreach (Material m in r.materials)
            {
                // Set the dissolve power to 0
                m.SetFloat(PROP_DISSOLVE_POWER, 0);

                // Cache the dissolve color
                if (m.HasProperty(PROP_DISSOLVE_COLOR))
                {
                    deathColor = m.GetColor(PROP_DISSOLVE_COLOR);
                }

                m.SetColor(PROP_DISSOLVE_COLOR, Color.white);
            }
        }

        // Set our shader
        deathShader = Shader.Find("Mobile/MobileDissolveNormalDiffuseOptimized");
    }

    public Shader getDefaultShader()
    {
        return defaultShader;
    }

    public Shader getDeathShader()
    {
        return deathShader;
    }

    public Color getDeathColor()
    {
        return deathColor;
    }

    /// <summary>
    /// When the actor is sneaking, the whole model is switched to transparent shaders again after
    /// new materials arrive; overrides can extend this.
    /// </summary>
    public virtual void onNewMaterialsAttached()
    {
        // Enemies don't need the Alpha material after an effect wears off
        // Personal Weapons need the Alpha material after an attack is complete
        if (actor.isSneaking)
        {
            ShaderConfig.configureShaders(gameObject, ShaderConfig.ShaderMode.TRANSPARENT);
        }
    }

    public void setHairVisible(bool b)
    {
        // Does nothing when no hair is mounted or the hair object has no renderer.
        if (objCustomHair != null && objCustomHair.renderer != null)
            objCustomHair.renderer.enabled = b;
    }

    /// <summary>
    /// One-time setup. The order matters: mount points and renderers come first, then the model
    /// definition, audio, optional blob shadow and animation callback. Only non-player actors get
    /// the rigidbody, joint and bone-blender wiring. The actor parameter is used throughout this
    /// method.
    /// </summary>
    public virtual void initGameModel(GameActor actor)
    {
        init();
        findMountPoints();
        // Get all active model renderers
        if (getSkinnedMeshRenderer() != null)
            listRenderers.Add(getSkinnedMeshRenderer());
        // The Contains check skips any entry in modelRenderers that is the skinned mesh renderer
        // already added above.
        for (int i = 0; i < modelRenderers.Length; i++)
        {
            if (!listRenderers.Contains(modelRenderers[i]))
                listRenderers.Add(modelRenderers[i]);
        }

        // Cache the default shader
        defaultShader = Shader.Find("Mobile/MobileNormalDiffuseOptimized");

        // Every later chain or move-group call depends on this; if the id is unknown they log and
        // return, or they dereference modelDef.
        modelDef = ActorModelDefMgr.getActorModelDef(modelId);

        // Adds an AudioSource only when none exists, so the settings below always have a component
        // to act on.
        if (this.audio == null)
        {
            gameObject.AddComponent(typeof(AudioSource));
        }
        audio.playOnAwake = false;
        audio.rolloffMode = AudioRolloffMode.Linear;

        print("getting sound pools for model: " + modelId + " object: " + actor.gameObject.name);
        SoundPoolCombatSource csPool = SoundPoolMgr.instance.getSoundPoolCombatSource(combatSourcePoolId);
        SoundPoolCombatTarget ctPool = SoundPoolMgr.instance.getSoundPoolCombatTarget(combatTargetPoolId);

        if (MyGameMgr.shadowMode == MyGameMgr.ShadowMode.SIMPLE)
        {
            // Add our sprite shadow
            SpriteShadow shadow = gameObject.AddComponent<SpriteShadow>();
            shadow.shadowMaterial = MyGameMgr.getInstance().shadowBlobMaterial;
            // The sprite is sized to the controller's diameter; for example, a radius of 0.5 gives
            // a size of 1.
            shadow.spriteSize = actor.getCharacterController().radius * 2.0f;
        }

        // Animation Callback Setup
        setAnimationMoveHandler(new AnimationMoveHandler(actor.handleAnimationMove));

        hasManualAnimator = false;
        if (GetComponent<ManualAnimator>() != null)
        {
            hasManualAnimator = true;
        }

        if (!actor.isPlayer())
        {
            // The actor's own rigidbody is made kinematic, so it follows its transform instead of
            // physics.
            if (actor.rigidbody == null)
                actor.gameObject.AddComponent<Rigidbody>();
            actor.rigidbody.isKinematic = true;

            // GetComponentInChildren also checks this object itself. The first rigidbody found is
            // jointed to the actor's body with an up axis, reusing an existing CharacterJoint when
            // it has one.
            Rigidbody lastBone = GetComponentInChildren<Rigidbody>();
            CharacterJoint joint = null;
            if (lastBone != null)
            {
                joint = lastBone.GetComponent<CharacterJoint>();
                if (joint == null)
                {
                    joint = lastBone.gameObject.AddComponent<CharacterJoint>();
                }

                joint.connectedBody = actor.rigidbody;
                joint.axis = Vector3.up;
            }

            boneBlender = gameObject.GetComponent<BoneBlender>();
            if (boneBlender == null)
                boneBlender = gameObject.AddComponent<BoneBlender>();
            // Receives the skinned mesh and that rigidbody; the rigidbody may be null when the
            // model has none.
            boneBlender.setMesh(getSkinnedMeshRenderer(), lastBone);
        }
    }

    public void animateToOrientation(Quaternion q)
    {
        // Each call starts its own coroutine, so overlapping calls run side by side and all write
        // the same rotation.
        StartCoroutine(doAnimateToOrientation(q));
    }

    /// <summary>
    /// The model turns toward q over about one second. Each frame it slerps from the already-moved
    /// rotation by the elapsed fraction, so it eases out: at 0.5 s it covers half of what remains.
    /// When t reaches 1 it lands exactly on q and stops.
    /// </summary>
    protected IEnumerator doAnimateToOrientation(Quaternion q)
    {
        float animationTime = 1;
        float timeElapsed = 0;
        bool done = false;
        while (!done)
        {
            timeElapsed += Time.deltaTime;
            float t = timeElapsed / animationTime;
            if (t >= 1)
            {
                t = 1;
                done = true;
                print("Animate to rotation done");
            }

            myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, q, t);

            yield return null;
        }
    }

    public GameActor getGameActor()
    {
        return actor;
    }

    public ActorModelDef getModelDef()
    {
        return modelDef;
    }

    /// <summary>
    /// Restarts the current chain. It does nothing without a model definition or chain name, but it
    /// assumes the named chain exists.
    /// </summary>
    public void resetAnimChainGroup()
    {
        if (modelDef == null)
            return;
        if (currentChainGroup == null)
            return;
        AnimGroupChain ac = modelDef.getGroupChain(currentChainGroup);
        ac.reset();
    }

    /// <summary>
    /// Stops the current chain's clips on modelAnimation, with the same guards as
    /// resetAnimChainGroup.
    /// </summary>
    public void stopAnimChainGroup()
    {
        if (modelDef == null)
            return;

        if (currentChainGroup == null)
            return;

        AnimGroupChain ac = modelDef.getGroupChain(currentChainGroup);
        ac.stopChain(modelAnimation);
    }

    /// <summary>
    /// These three overloads default the fallback to null and the layer to DEFAULT_ATTACK_LAYER
    /// (5).
    /// </summary>
    public void setCurrentAnimChainGroup(string chainName)
    {
        setCurrentAnimChainGroup(chainName, null, DEFAULT_ATTACK_LAYER);
    }

    public void setCurrentAnimChainGroup(string chainName, int animLayer)
    {
        setCurrentAnimChainGroup(chainName, null, animLayer);
    }

    public void setCurrentAnimChainGroup(string chainName, string fallbackName)
    {
        setCurrentAnimChainGroup(chainName, fallbackName, DEFAULT_ATTACK_LAYER);
    }

    /// <summary>
    /// Picks the first chain the model definition has: chainName, then fallbackName, then
    /// ItemDefWeapon.ANIM_CHAIN_DEFAULT. For example, if "X" is missing and "Y" exists, ("X", "Y")
    /// selects "Y". Every clip of every group in that chain is then set to play once on animLayer.
    /// </summary>
    public void setCurrentAnimChainGroup(string chainName, string fallbackName, int animLayer)
    {
        if (modelDef == null)
        {
            print("No model def found for: " + gameObject.name);
            return;
        }

        if (modelDef.getGroupChain(chainName) != null)
        {
            currentChainGroup = chainName;
        }
        else if (modelDef.getGroupChain(fallbackName) != null)
        {
            currentChainGroup = fallbackName;
        }
        else
        {
            currentChainGroup = ItemDefWeapon.ANIM_CHAIN_DEFAULT;
        }

        // The default chain must exist in the model definition when both names miss, because chain
        // is used without a null check.
        AnimGroupChain chain = modelDef.getGroupChain(currentChainGroup);

        foreach (AnimGroup group in chain.groups)
        {
            foreach (AnimConfig cfg in group.listAnimConfig)
            {
                cfg.configure(animation, animLayer, WrapMode.Once);
            }
        }
    }

    /// <summary>
    /// configureTagIndex must run before the configureAnimsByTag calls, since they resolve tags
    /// through the group it indexes. An unknown group name leaves every clip setting unchanged.
    /// </summary>
    public void setCurrentAnimMoveGroup(string animGroupName)
    {
        if (modelDef == null)
        {
            print("Error: " + gameObject.name + " has no modelId: " + modelId);
            return;
        }

        AnimGroup group = modelDef.getGroup(animGroupName);
        if (group != null)
        {
            configureTagIndex(group);

            // Setup the loop anims
            configureAnimsByTag(ANIM_IDLE, 0, WrapMode.Loop);
            configureAnimsByTag(ANIM_WALK, 0, WrapMode.Loop);
            configureAnimsByTag(ANIM_WALK_BACK, 0, WrapMode.Loop);
            configureAnimsByTag(ANIM_RUN, 0, WrapMode.Loop);
            configureAnimsByTag(ANIM_RUN_TO_IDLE, 1, WrapMode.Once);
            configureAnimsByTag(ANIM_WALK_RIGHT, 0, WrapMode.Loop);
            configureAnimsByTag(ANIM_WALK_LEFT, 0, WrapMode.Loop);
            configureAnimsByTag(ANIM_AIM, 0, WrapMode.Loop);
            configureAnimsByTag(ANIM_WALK_LEFT, 0, WrapMode.Loop);

            // Setup anims that should be manually blended between layers
            bool autoBlendInAnims = false;
            configureAnimsByTag(ANIM_HIT_RIGHT, DEFAULT_HIT_LAYER, WrapMode.Once, autoBlendInAnims);
            configureAnimsByTag(ANIM_HIT_LEFT, DEFAULT_HIT_LAYER, WrapMode.Once, autoBlendInAnims);
            configureAnimsByTag(ANIM_HIT_UP, DEFAULT_HIT_LAYER, WrapMode.Once, autoBlendInAnims);
            configureAnimsByTag(ANIM_HIT_DOWN, DEFAULT_HIT_LAYER, WrapMode.Once, autoBlendInAnims);
            configureAnimsByTag(ANIM_SHOOT, DEFAULT_ATTACK_LAYER, WrapMode.Once);
        }
    }

    /// <summary>
    /// Advances the current chain and queues its next clip by name. The caller gets that clip's
    /// AnimConfig through animConfig and its AnimationState as the return value. Requires modelDef
    /// and a valid currentChainGroup.
    /// </summary>
    public AnimationState queueChain(out AnimConfig animConfig)
    {
        animConfig = modelDef.getGroupChain(currentChainGroup).getNextAnim();
        return queueAnimation(animConfig.name);
    }

    /// <summary>
    /// Prefers a SkinnedMeshRenderer on a direct child, taking the first child in order that has
    /// one. Otherwise it takes any found by GetComponentInChildren, which includes this object and
    /// deeper descendants. A found renderer is cached; a miss is searched again on every call.
    /// </summary>
    public SkinnedMeshRenderer getSkinnedMeshRenderer()
    {
        if(skinnedMeshRenderer == null)
        {
            for(int i = 0; i < transform.GetChildCount(); i++)
            {
                if(skinnedMeshRenderer == null)
                    skinnedMeshRenderer = transform.GetChild(i).GetComponent<SkinnedMeshRenderer>();
            }
            if(skinnedMeshRenderer == null)
            {
                skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
            }
        }
        return skinnedMeshRenderer;
    }

    /// <summary>
    /// Caches the first rigidbody on this object or its descendants; a miss is retried on the next
    /// call.
    /// </summary>
    public Rigidbody getRootRigidbody()
    {
        if(rootRigidBody == null)
        {
            rootRigidBody = GetComponentInChildren<Rigidbody>();
        }
        return rootRigidBody;
    }

    public void setKinematic(bool b)
    {
        // GetComponentsInChildren includes this object but by default skips inactive children, so
        // their rigidbodies keep their setting.
        Rigidbody[] rbs = gameObject.GetComponentsInChildren<Rigidbody>();
        foreach(Rigidbody rb in rbs)
        {
            rb.isKinematic = b;
        }
    }

    /// <summary>
    /// Parents obj to the mount bone and zeroes its local position and rotation so it sits exactly
    /// on the bone, then tags it; MountInfo.configureIfExists runs last, after that placement. A
    /// null object or an unresolvable mount only prints and returns.
    /// </summary>
    public void mountObject(string mountPoint, GameObject obj, string tag)
    {
        if (obj == null)
        {
            print("mount object is null");
            return;
        }
        if (!hasMountPoint(mountPoint))
        {
            print("mount point is null: " + mountPoint);
            return;
        }
        obj.transform.parent = dictMount[mountPoint];
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        obj.tag = tag;
        MountInfo.configureIfExists(obj);
    }

    /// <summary>
    /// Checks the cache first, then searches the hierarchy by exact name and caches a hit; a name
    /// that is never found is searched again on every call.
    /// </summary>
    public bool hasMountPoint(string name)
    {
        if (dictMount.ContainsKey(name))
            return true;
        if (addMountIfFound(name))
            return true;
        return false;
    }

    /// <summary>
    /// Reads only the cache and never searches, so a mount not yet found by findMountPoints or
    /// hasMountPoint returns null here.
    /// </summary>
    public Transform getMountPointByName(string name)
    {
        Transform t = null;
        if (dictMount.TryGetValue(name, out t))
        {
            return t;
        }
        return null;
    }

    public void setMountPoint(string name, Transform t)
    {
        dictMount[name] = t;
    }

    public void removeMountPoint(string name)
    {
        dictMount.Remove(name);
    }

    /// <summary>
    /// Spine and projectile-hit mounts use wildcard matching; names not listed here, such as
    /// MOUNT_LEFT_SPELL, are resolved later by hasMountPoint.
    /// </summary>
    protected void findMountPoints()
    {
        addMountIfFound(MOUNT_RIGHT_WEAPON);
        addMountIfFound(MOUNT_LEFT_WEAPON);
        addMountIfFound(MOUNT_RIGHT_SPELL);
        addMountIfFound(MOUNT_HEAD);
        addMountIfFound(MOUNT_SHIELD);
        addMountIfFound(MOUNT_RCLAVICLE);
        addMountIfFound(MOUNT_LCLAVICLE);
        addMountIfFound(MOUNT_JAW);
        addMountIfFound(MOUNT_NECK);
        addMountIfFound(MOUNT_SPINE, true);
        addMountIfFound(MOUNT_UPPER_SPINE);
        addMountIfFound(MOUNT_RIGHT_THIGH);
        addMountIfFound(MOUNT_LEFT_THIGH);
        addMountIfFound(MOUNT_PROJECTILE_HIT, true);
        addMountIfFound(MOUNT_ITEM);
    }

    protected bool addMountIfFound(string mountPointName)
    {
        return addMountIfFound(mountPointName, false);
    }

    /// <summary>
    /// On success the transform is stored under the requested name, replacing any earlier entry; on
    /// failure the cache is left as it was.
    /// </summary>
    protected bool addMountIfFound(string mountPointName, bool wildcardMatch)
    {
        Transform t = findMountPoint(mountPointName, wildcardMatch);
        if (t != null)
        {
            dictMount[mountPointName] = t;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Wildcard searches go through GameUtil.FindTFromBaseWildcard, exact ones through
    /// GameUtil.FindTFromBase; both start from this model's GameObject.
    /// </summary>
    protected Transform findMountPoint(string name1, bool wildcardMatch)
    {
        Transform retVal = null;

        if (wildcardMatch)
            retVal = GameUtil.FindTFromBaseWildcard(gameObject, name1);
        else
            retVal = GameUtil.FindTFromBase(gameObject, name1);

        if (retVal != null)
            return retVal;

        return null;
    }

    /// <summary>
    /// Tries name1 first and falls back to name2, returning null when neither exists.
    /// </summary>
    protected Transform findMountPoint(string name1, string name2)
    {
        Transform retVal = GameUtil.FindTFromBase(gameObject, name1);

        if (retVal != null)
            return retVal;

        retVal = GameUtil.FindTFromBase(gameObject, name2);
        if (retVal != null)
            return retVal;

        return null;
    }

    /// <summary>
    /// Skin tint goes to the second material slot only when the skinned mesh has at least two
    /// materials. Renderer.materials returns a new array, so it is assigned back. A mounted custom
    /// head is tinted with the same color.
    /// </summary>
    public void setSkinColor(Color c)
    {
        if (getSkinnedMeshRenderer() != null)
        {
            Material[] materials = getSkinnedMeshRenderer().materials;
            if (materials.Length > 1)
            {
                materials[1].color = c;
                getSkinnedMeshRenderer().materials = materials;
            }
        }
        if (objCustomHead != null)
        {
            objCustomHead.renderer.material.color = c;
        }
    }

    /// <summary>
    /// Beard and hair share one color; either may be missing, and is then skipped.
    /// </summary>
    public void setHairColor(Color c)
    {
        if (objCustomBeard != null && objCustomBeard.renderer != null)
        {
            objCustomBeard.renderer.material.color = c;
        }
        if (objCustomHair != null && objCustomHair.renderer != null)
        {
            objCustomHair.renderer.material.color = c;
        }
    }

    /// <summary>
    /// Both getters require a mounted custom head; objCustomHead is dereferenced without a check.
    /// </summary>
    public MeshModMgr getCustomHeadMeshModMgr()
    {
        return objCustomHead.GetComponent<MeshModMgr>();
    }

    public ModelEyes getModelEyes()
    {
        return objCustomHead.GetComponent<ModelEyes>();
    }

    /// <summary>
    /// Returns any previous head to the pool before fetching the new one, so at most one head is
    /// held. The new head gets this model's layer on every child, matching the body.
    /// </summary>
    public void setCustomHead(int index)
    {
        if (objCustomHead != null)
        {
            ObjectPoolMgr.instance.returnObject(objCustomHead);
        }

        objCustomHead = ObjectPoolMgr.instance.retrieveAutoObject(CUSTOMIZE_MODEL_BASE + CUSTOM_HEADS[index]);

        mountObject(MOUNT_HEAD, objCustomHead, TAG_HEAD);
        GameUtil.setLayerRecursively(objCustomHead, gameObject.layer);
    }

    /// <summary>
    /// Same replace, mount and relayer steps as setCustomHead, but for the beard, which is tagged
    /// TAG_BEARD.
    /// </summary>
    public void setCustomBeard(int index)
    {
        if (objCustomBeard != null)
        {
            ObjectPoolMgr.instance.returnObject(objCustomBeard);
        }

        objCustomBeard = ObjectPoolMgr.instance.retrieveAutoObject(CUSTOMIZE_MODEL_BASE + CUSTOM_BEARDS[index]);
        mountObject(MOUNT_HEAD, objCustomBeard, TAG_BEARD);
        GameUtil.setLayerRecursively(objCustomBeard, gameObject.layer);
    }

    /// <summary>
    /// Same replace, mount and relayer steps for hair; it is mounted on the head bone with
    /// TAG_HEAD.
    /// </summary>
    public void setCustomHair(int index)
    {
        if (objCustomHair != null)
        {
            ObjectPoolMgr.instance.returnObject(objCustomHair);
        }

        objCustomHair = ObjectPoolMgr.instance.retrieveAutoObject(CUSTOMIZE_MODEL_BASE + CUSTOM_HAIR[index]);
        mountObject(MOUNT_HEAD, objCustomHair, TAG_HEAD);
        GameUtil.setLayerRecursively(objCustomHair, gameObject.layer);
    }

    /// <summary>
    /// Does nothing without a custom head. Otherwise it loads the indexed face texture from
    /// Resources and sets it as the head material's _MainTex.
    /// </summary>
    public void setFace(int index)
    {
        if (objCustomHead == null)
            return;

        print("GameModel setFace: " + index);

        // Ouput the texture from the index chosen
        Texture t = Resources.Load(CUSTOMIZE_MODEL_BASE + FACE_TEXTURES[index]) as Texture;

        // Set our main texture
        objCustomHead.renderer.material.SetTexture("_MainTex", t);
    }

    /// <summary>
    /// Same as setFace, but the tattoo texture goes into the head material's _DecalTex slot.
    /// </summary>
    public void setFaceDetail(int index)
    {
        if (objCustomHead == null)
            return;

        print("GameModel setFaceDetailIndex: " + index);

        // Ouput the texture from the index chosen
        Texture t = Resources.Load(CUSTOMIZE_MODEL_BASE + FACE_DETAIL_TEXTURES[index]) as Texture;

        // Set our decal texture
        objCustomHead.renderer.material.SetTexture("_DecalTex", t);
    }

    /// <summary>
    /// Hands all three pooled objects back and nulls the fields. After this, the setters will not
    /// return them a second time, and setFace, setFaceDetail and setHairVisible do nothing.
    /// </summary>
    public virtual void removeModelCustomizations()
    {
        if (objCustomHead != null)
        {
            ObjectPoolMgr.instance.returnObject(objCustomHead);
            objCustomHead = null;
        }
        if (objCustomHair != null)
        {
            ObjectPoolMgr.instance.returnObject(objCustomHair);
            objCustomHair = null;
        }
        if (objCustomBeard != null)
        {
            ObjectPoolMgr.instance.returnObject(objCustomBeard);
            objCustomBeard = null;
        }
    }

    /// <summary>
    /// Queues one clip per call. It checks the actor's states in priority order: climbing, riding,
    /// swimming, falling, sliding, sneaking, strafing or backing, forward movement, then idle.
    /// Direct queueAnimation calls use fixed clip names; queueAnimationByTag resolves through the
    /// current move group. It then applies the terrain-slope and flying tilts.
    /// </summary>
    public void updateModelAnimation()
    {
        if (actor == null)
            return;

        if (hasManualAnimator)
            return;

        if (actor.isClimbing)
        {
            // Play Climbing animation
            if (actor.moveStateBase == Actor.MoveState.IDLE)
            {
                queueAnimation(ANIM_CLIMB_IDLE);
            }
            else
            {
                queueAnimation(ANIM_CLIMB);
            }
        }
        else if (actor.isRiding)
        {
            if (actor.isFlying)
            {
                queueAnimation(ANIM_IDLE_RIDE);
            }
            else if (actor.moveStateBase == Actor.MoveState.MOVE_FORWARD)
            {
                queueAnimation(ANIM_RIDE);
            }
            else if (actor.moveStateBase == Actor.MoveState.MOVE_BACK)
            {
                queueAnimation(ANIM_RIDE);
            }
            else
            {
                queueAnimation(ANIM_IDLE_RIDE);
            }
        }
        else if (actor.isSwimming)
        {
            if (actor.moveStateBase == Actor.MoveState.IDLE)
            {
                queueAnimation(ANIM_SWIM_IDLE);
            }
            else
            {
                queueAnimation(ANIM_SWIM);
            }
        }
        else if (actor.moveY < 0 && Time.time - actor.timeLastGrounded > 0.3f)
        {
            queueAnimation(ANIM_FALL, fallAnimBlendTime);
        }
        else if (actor.isSlidingSlope)
        {
            queueAnimation(ANIM_FALL, 0.1f);
        }
        else if (actor.isSneaking)
        {
            if (actor.moveStateBase == Actor.MoveState.STRAFE_LEFT ||
                actor.moveStateBase == Actor.MoveState.STRAFE_RIGHT ||
                actor.moveStateBase == Actor.MoveState.MOVE_FORWARD ||
                actor.moveStateBase == Actor.MoveState.MOVE_BACK)
            {
                queueAnimation(ANIM_SNEAK);
            }
            else
            {
                queueAnimation(ANIM_SNEAK_IDLE);
            }
        }
        else if (actor.moveStateBase == Actor.MoveState.STRAFE_LEFT && actor.targetMoveSpeedScale != 0)
        {
            queueAnimationByTag(ANIM_WALK_LEFT);
        }
        else if (actor.moveStateBase == Actor.MoveState.STRAFE_RIGHT && actor.targetMoveSpeedScale != 0)
        {
            queueAnimationByTag(ANIM_WALK_RIGHT);
        }
        else if (actor.moveStateBase == Actor.MoveState.MOVE_BACK && actor.targetMoveSpeedScale != 0)
        {
            queueAnimationByTag(ANIM_WALK_BACK);
        }
        else if (actor.moveStateBase == Actor.MoveState.MOVE_FORWARD)
        {
            // Forward thresholds: a speed scale under 0.05 plays idle; a turning non-player walks;
            // under 0.5 walks; otherwise runs. A player also needs a speed of at least 3 to run,
            // so scale 0.8 with speed 2.5 still walks.
            if (actor.moveSpeedScale < 0.05f)
            {
                queueAnimationByTag(ANIM_IDLE);
            }
            else
            {
                if (!actor.isPlayer() && actor.isTurning)
                {
                    queueAnimationByTag(ANIM_WALK);
                }
                else if (actor.moveSpeedScale < 0.50)
                {
                    if (actor.isPlayer())
                        queueAnimationByTag(ANIM_WALK);
                    else
                        queueAnimationByTag(ANIM_WALK);
                }
                else
                {
                    if (actor.isPlayer())
                    {
                        if (GameActorPlayer.instance.speed < 3f)
                        {
                            queueAnimationByTag(ANIM_WALK);
                        }
                        else
                        {
                            queueAnimationByTag(ANIM_RUN);
                        }
                    }
                    else
                    {
                        queueAnimationByTag(ANIM_RUN);
                    }
                }
            }
        }
        else
        {
            if (actor.isPlayer())
            {
                if (actor.isTurning)
                {
                    queueAnimationByTag(ANIM_WALK);
                }
                else if (GameActorPlayer.instance.sheathedWeapons)
                {
                    queueAnimation(ANIM_IDLE);
                }
                else
                {
                    queueAnimationByTag(ANIM_IDLE);
                }
            }
            else
            {
                if (actor.combatState == GameActor.CombatState.BLOCK)
                {
                    // A blocking non-player uses blockReady only if the model's animation has that
                    // clip; otherwise it idles.
                    if (modelAnimation[ANIM_BLOCK_READY] != null)
                        queueAnimation(ANIM_BLOCK_READY);
                    else
                        queueAnimationByTag(ANIM_IDLE);
                }
                else
                {
                    queueAnimationByTag(ANIM_IDLE);
                }
            }
        }

        // Casts 5 units down from 1 unit above the model, against world geometry only. Zeroing the
        // local x of the ground normal keeps only the forward-back slope, so the model pitches
        // with the terrain without rolling. It eases in at a rate of 3 times the frame time.
        if (followTerrainSlope && Physics.Raycast(myTransform.position + Vector3.up, -Vector3.up, out hitInfo, 5, MyGameMgr.layerMaskWorld))
        {
            Vector3 newNormal = myTransform.InverseTransformDirection(hitInfo.normal);
            newNormal.x = 0;
            myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, Quaternion.FromToRotation(Vector3.up, newNormal.normalized), 3 * Time.deltaTime);
        }

        // Non-player flyers pitch toward -20 degrees while rising and +20 degrees otherwise,
        // easing by the frame time.
        if (actor.isFlying && !actor.isPlayer())
        {
            if (actor.moveY > 0)
            {
                myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, Quaternion.Euler(-20, 0, 0), Time.deltaTime);
            }
            else
            {
                myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, Quaternion.Euler(20, 0, 0), Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Reused as the Physics.Raycast output in updateModelAnimation rather than declared on each
    /// call.
    /// </summary>
    private RaycastHit hitInfo = new RaycastHit();

    private float lastAngle;
}
