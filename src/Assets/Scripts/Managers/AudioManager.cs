/*
 * Plays one-shot and looping sound effects by spawning a player object from the AudioPlayer3D
 * prefab for each sound and initializing its Component_PlayingAudio. Clips come from public
 * fields, either as single clips or as arrays from which AudioBundle.GetClip picks one. Every
 * public Play, PlayAt and LoopAt overload funnels into one of two private methods, and both return
 * early while sound is off. One-shot players are kept in a list and loops in a dictionary keyed by
 * an increasing id, and AudioStopped removes a player from whichever collection holds it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    public const string k_prefabName_AudioPlayer3D = "AudioPlayer3D";
    /// <summary>
    /// Read through IsSoundOff by the private play methods; SoundToggled sets it, and muting
    /// affects only sounds started afterwards.
    /// </summary>
    public bool IsSoundOn = true;

    public bool IsSoundOff {
        get {return !IsSoundOn;}
    }

    public AudioClip SFX_MonsterCreated;
    public AudioClip SFX_BurstLifeEssence;
    public AudioClip SFX_BurstLifeOrb;
    public AudioClip SFX_ReviveDeadLand;
    public AudioClip SFX_InvalidPlacement;
    public AudioClip SFX_SelectObject1;
    public AudioClip SFX_OpenChest_LowLevel;
    public AudioClip SFX_OpenChest_HighLevel;
    public AudioClip SFX_OpenLootOrb;
    public AudioClip SFX_EmblemHitsUI;
    public AudioClip SFX_QuestComplete;
    public AudioClip SFX_QuestProgressed;
    public AudioClip SFX_LevelComplete_1;
    public AudioClip SFX_LevelComplete_2;
    public AudioClip SFX_LevelComplete_3;
    public AudioClip SFX_LevelComplete_4;
    public AudioClip SFX_LevelComplete_5;
    public AudioClip SFX_Points_ActivateBonusPoints;
    public AudioClip SFX_Points_BonusPointsObjectAppears;
    public AudioClip SFX_Points_MeterTickUp_Bonus;
    public AudioClip SFX_GaiaStatueAppear_1;
    public AudioClip SFX_GaiaStatueAppear_2;
    public AudioClip SFX_SpendLow;
    public AudioClip SFX_SpendMed;
    public AudioClip SFX_SpendHigh;
    public AudioClip SFX_SpendEpic;
    public AudioClip SFX_WorldLevelUnlock;
    public AudioClip SFX_ButtonClick1;
    public AudioClip SFX_ButtonUnClick1;
    public AudioClip SFX_WinScreenTickUps;
    public AudioClip SFX_WinNewFastTime;
    public AudioClip SFX_WinNewHighScore;
    public AudioClip SFX_Defeated_CameraRumble;
    public AudioClip SFX_Defeated_BannerAppears;
    public AudioClip SFX_TileKilled;
    public AudioClip SFX_SummonDragon;
    public AudioClip SFX_UnSummonDragon;
    public AudioClip SFX_EnemyChannelMagic_LOOP;
    public AudioClip SFX_EnemyDarkMagicShoot;
    public AudioClip SFX_EnemyDarkMagicHit;
    public AudioClip SFX_DragonFireballBurn_LOOP;
    public AudioClip SFX_FogAreaCompleted;
    public AudioClip SFX_FogUnitCleared;
    public AudioClip SFX_RefillEnergy;
    public AudioClip SFX_MonsterUserDirectedActionDrop;
    public AudioClip SFX_TargetEnemy;
    public AudioClip SFX_Appear_HeroObject;
    public AudioClip SFX_Appear_HighLevelObject;
    public AudioClip SFX_Appear_EggChest;
    public AudioClip SFX_Appear_EggVault;
    public AudioClip SFX_Appear_RainCloud;
    public AudioClip SFX_Open_EggChest;
    public AudioClip SFX_Open_EggVault;
    public AudioClip SFX_Tap_DragonGem;
    public AudioClip SFX_FindSecret;
    public AudioClip SFX_SuperTap;
    public AudioClip SFX_Unlock;
    public AudioClip SFX_Tap_Riches;
    public AudioClip SFX_LockInFreeRewards;
    public AudioClip SFX_ActivateNeighborHealer;
    public AudioClip SFX_ActivateNeighborHealerWoosh;
    public AudioClip SFX_MakeWinMatch;
    public AudioClip SFX_OpenTomeTip;
    public AudioClip SFX_StarImpact;
    public AudioClip SFX_SellKaching;
    public AudioClip SFX_CreepySting;
    public AudioClip SFX_AllLandHealed;
    public AudioClip SFX_ScatterBones;
    public AudioClip SFX_PremiumPurchased;
    public AudioClip SFX_BuyFromShop;
    public AudioClip SFX_GotLevelProgressReward;
    public AudioClip SFX_T2DragonAppear;
    public AudioClip SFX_CoinAppear1;
    public AudioClip SFX_CoinAppear2;
    public AudioClip SFX_CoinAppear3;
    public AudioClip SFX_CoinAppear4;
    public AudioClip SFX_StoneAppear1;
    public AudioClip SFX_StoneAppear2;
    public AudioClip SFX_StoneAppear3;
    public AudioClip SFX_GemAppear;
    public AudioClip SFX_SpecialMatch1;
    public AudioClip SFX_SpecialMatch2;
    public AudioClip SFX_SpecialMatch3;
    public AudioClip SFX_CaptureFloatingThing;
    public AudioClip SFX_TapPurpleStar1;
    public AudioClip SFX_TapPurpleStar2;
    public AudioClip SFX_TapPurpleStar3;
    public AudioClip SFX_SpeedUpBuild;
    public AudioClip SFX_WakeDragons;
    public AudioClip SFX_ShowNeedChalices;
    public AudioClip SFX_ItemTrashed;
    public AudioClip SFX_JustDiscoveredItem;
    public AudioClip SFX_BuildingFinished;
    public AudioClip SFX_CollectDailyGems;
    public AudioClip SFX_MonsterEnterHome;
    public AudioClip SFX_MonsterExitHome;
    public AudioClip SFX_GotAllStarsOnWinScreen;
    public AudioClip SFX_StarAppearsOnWinScreen_Star1;
    public AudioClip SFX_StarAppearsOnWinScreen_Star2;
    public AudioClip SFX_StarAppearsOnWinScreen_Star3;
    public AudioClip SFX_StarAppearsOnWinScreen_SupplementImpact;
    public AudioClip SFX_EmptyStarAppearsOnWinScreen;
    public AudioClip SFX_DiscoverNewObjectReveal;
    public AudioClip SFX_DiscoverNewDragonReveal;
    public AudioClip SFX_ObjectGrowsOrMiscAppears;
    public AudioClip SFX_OptionToggleOn;
    public AudioClip SFX_OptionToggleOff;
    public AudioClip SFX_OtherSettingTriggered;
    public AudioClip SFX_PopHighLevelLootOrb;
    public AudioClip SFX_SelectSecretLevel;
    public AudioClip SFX_OpenSpecialMenu;
    public AudioClip SFX_DestroyDemonGate;
    public AudioClip SFX_SpawnHeal1;
    public AudioClip SFX_SpawnHeal2;
    public AudioClip SFX_SpawnHeal3;
    public AudioClip SFX_SpawnHeal4;
    public AudioClip SFX_SpawnHeal5;
    public AudioClip SFX_HomeStarCountIncreased;
    public AudioClip SFX_GotWatchAdReward;

    public AudioClip SFX_Moon_MatchFruit_1;
    public AudioClip SFX_Moon_MatchFruit_2;
    public AudioClip SFX_Moon_MatchFruit_3;
    public AudioClip SFX_Moon_MatchFruit_4;
    public AudioClip SFX_Moon_MatchObject_1;
    public AudioClip SFX_Moon_MatchObject_2;
    public AudioClip SFX_Moon_MatchObject_3;
    public AudioClip SFX_Moon_MatchObject_4;
    public AudioClip SFX_Moon_GachaHit;
    public AudioClip SFX_Moon_GachaOpen;
    public AudioClip SFX_Moon_GaugeUp;
    public AudioClip SFX_Moon_HarvestFruit;
    public AudioClip SFX_Moon_RewardObtained;

    public AudioClip SFX_Kala_TapGiveButton;
    public AudioClip SFX_Kala_ItemHitsShip;
    public AudioClip SFX_Kala_TapCollectReward;
    public AudioClip SFX_Kala_QuestConditionComplete;

    public AudioClip SFX_VictoryChestHitsHUD;
    public AudioClip SFX_VictoryChest_TapUnlock;
    public AudioClip SFX_VictoryChest_TapCollect;
    public AudioClip SFX_VictoryChest_UnlockNow;
    public AudioClip SFX_VictoryChest_TimerHitsZero;

    public AudioClip SFX_Challenge_OutOfTime;
    public AudioClip SFX_Challenge_TimeAdded;
    public AudioClip SFX_Challenge_ExitFail;
    public AudioClip SFX_Challenge_DoubleReward;
    public AudioClip SFX_ShowChallengeRewards;

    public AudioClip SFX_DupeAppears;
    public AudioClip SFX_DupeGlassCracks_1;
    public AudioClip SFX_DupeGlassCracks_2;
    public AudioClip SFX_DupeGlassShatters;

    public AudioClip SFX_TapGenerator;
    public AudioClip SFX_CreateHighLevelMatch;

    public AudioClip SFX_StartPuzzleLevel;
    public AudioClip SFX_PuzzleLevelNoMovesLeft;
    public AudioClip SFX_BuyLives;
    public AudioClip SFX_TapABoostButton;
    public AudioClip SFX_BuyBoost;
    public AudioClip SFX_UseBomb;
    public AudioClip SFX_UseShovel;
    public AudioClip SFX_UseSwapper;
    public AudioClip SFX_PuzzleLevelComplete;
    public AudioClip SFX_MovedUpInLeaderboard;

    public AudioClip SFX_PressSpinButton;
    public AudioClip SFX_WheelTick;
    public AudioClip SFX_WheelStop;
    public AudioClip SFX_WheelPremiumStopped;
    public AudioClip SFX_WheelGotPremiumWheel;
    public AudioClip SFX_WheelCollectNormalReward;
    public AudioClip SFX_WheelCollectPremiumReward;
    public AudioClip SFX_EventOverCollectReward;

    public AudioClip SFX_MasteryLevelUp;

    /// <summary>
    /// Filled in Awake rather than at declaration, so it holds its entries only after Awake has
    /// run; it maps each currency to a clip.
    /// </summary>
    public UberDictionary<CurrencyID, AudioClip> CurrencyHitUI_SFX;


    /// <summary>
    /// Bundles are arrays of alternative clips; callers pass a BundlePlayTypeID that tells
    /// AudioBundle.GetClip how to choose one, and the item-level overloads also pass a level.
    /// </summary>
    public AudioClip[] SFX_Bundle_Match3_Object;
    public AudioClip[] SFX_Bundle_LifeParticleHit;
    public AudioClip[] SFX_Bundle_WinQualityStamps;
    public AudioClip[] SFX_Bundle_EnemyChamberDarkMagic;
    public AudioClip[] SFX_Bundle_EnemyDies;
    public AudioClip[] SFX_Bundle_DragonFireballChambered;
    public AudioClip[] SFX_Bundle_DragonFireballShoot;
    public AudioClip[] SFX_Bundle_DragonFireballHit;
    public AudioClip[] SFX_Bundle_PageFlipSound;
    public AudioClip[] SFX_Bundle_SpecialMatchMade;
    public AudioClip[] SFX_Bundle_EnemyLaugh;
    public AudioClip[] SFX_Bundle_EnemyAppear;
    public AudioClip[] SFX_Bundle_BuildSwoop;
    public AudioClip[] SFX_Bundle_HarvestSwoop;
    public AudioClip[] SFX_Bundle_DropFromCarryHitGround;

    void Awake(){

        // Runs in Awake, so Unity has already assigned the serialized clip fields when they are
        // read here; all four currencies map to the same SFX_EmblemHitsUI clip, so a currency
        // needs its entry changed here to get its own sound.
        CurrencyHitUI_SFX = new UberDictionary<CurrencyID, AudioClip>("s_currencyHitUI_SFX", "AudioManager")
        {
            {CurrencyID.Emblems, SFX_EmblemHitsUI},
            {CurrencyID.Stone, SFX_EmblemHitsUI},
            {CurrencyID.Premium, SFX_EmblemHitsUI},
            {CurrencyID.Energy, SFX_EmblemHitsUI},
        };
    }

    public void SoundToggled(bool isOn){
        // Only the flag changes; sounds already spawned keep playing, while later play calls do
        // nothing and LoopAt returns -1.
        IsSoundOn = isOn;
    }
    
    /// <summary>
    /// Places the sound at the camera's x and y so it is heard at the centre of the current view; z
    /// is forced to 0 here and again in the private PlayAt.
    /// </summary>
    public void Play(AudioClip clip, float percentOfBaselineVolume = 1f){
        PlayAt(clip, new Vector3(CameraManager.Camera.transform.position.x, CameraManager.Camera.transform.position.y, 0f), percentOfBaselineVolume);
    }
    public void Play(AudioClip[] bundle, BundlePlayTypeID bundlePlayType){
        PlayAt(bundle, bundlePlayType, new Vector3(CameraManager.Camera.transform.position.x, CameraManager.Camera.transform.position.y, 0f));
    }


    /// <summary>
    /// Passes Vector3.zero as the location, which is used only when sourceObject is null; in that
    /// case the sound plays at the world origin.
    /// </summary>
    public void PlayAt(AudioClip clip, GameObject sourceObject) { PlayAt(clip, sourceObject, Vector3.zero); }
    /// <summary>
    /// Converts the GUI element's position to world space and plays at that fixed point, so the
    /// sound does not follow the element afterwards.
    /// </summary>
    public void PlayAtGui(AudioClip clip, GameObject guiObject){
        Vector3 guiInWorldSpace = GuiManager.GetWorldPositionOfGUI(guiObject);

        PlayAt(clip, guiInWorldSpace);
    }
    public void PlayAt(AudioClip clip, Vector3 location, float percentOfBaselineVolume= 1f) { PlayAt(clip, null, location, percentOfBaselineVolume); }

    /// <summary>
    /// The bundle overloads first resolve a single clip and then take the single-clip path, so a
    /// bundle sound is tracked like any other one-shot.
    /// </summary>
    public void PlayAt(AudioClip[] bundle, BundlePlayTypeID bundlePlayType, GameObject sourceObject, float percentOfBaselineVolume = 1f){
        AudioClip clip = AudioBundle.GetClip(bundle, bundlePlayType);

        PlayAt(clip, sourceObject, Vector3.zero, percentOfBaselineVolume);
    }
    public void PlayAt(AudioClip[] bundle, BundlePlayTypeID bundlePlayType, Vector3 location, float percentOfBaselineVolume = 1f){
        AudioClip clip = AudioBundle.GetClip(bundle, bundlePlayType);

        PlayAt(clip, null, location, percentOfBaselineVolume);
    }

    /// <summary>
    /// Works like the bundle overloads, except that the item level is also handed to
    /// AudioBundle.GetClip so the chosen clip can depend on it.
    /// </summary>
    public void PlayAt_ItemLevelBased(AudioClip[] bundle, BundlePlayTypeID bundlePlayType, GameObject sourceObject, int itemLevel, float percentOfBaselineVolume = 1f){
        AudioClip clip = AudioBundle.GetClip(bundle, bundlePlayType, itemLevel);

        PlayAt(clip, sourceObject, Vector3.zero, percentOfBaselineVolume);
    }
    public void PlayAt_ItemLevelBased(AudioClip[] bundle, BundlePlayTypeID bundlePlayType, Vector3 location, int itemLevel, float percentOfBaselineVolume = 1f){
        AudioClip clip = AudioBundle.GetClip(bundle, bundlePlayType, itemLevel);

        PlayAt(clip, null, location, percentOfBaselineVolume);
    }

    /// <summary>
    /// Shared one-shot path: a non-null source object takes priority and goes to Init, otherwise
    /// the location with z set to 0 is used. The component is added to m_playingAudio and stays
    /// there until AudioStopped is called for it.
    /// </summary>
    void PlayAt(AudioClip clip, GameObject sourceObject, Vector3 location, float percentOfBaselineVolume= 1f){
        if (IsSoundOff){ return; }

        // A new player object is instantiated for every sound, so overlapping sounds each have
        // their own object.
        GameObject newPlayerObject = Globals.CreateFromPrefab(PrefabDB.GetPrefab(k_prefabName_AudioPlayer3D));
        Component_PlayingAudio playerComponent = newPlayerObject.GetComponent<Component_PlayingAudio>();

        // Make it play at the right spot!
        if (sourceObject != null){
            playerComponent.Init(clip, sourceObject, percentOfBaselineVolume);
        }
        else{
            playerComponent.Init(clip, new Vector3(location.x, location.y, 0f), percentOfBaselineVolume);
        }

        m_playingAudio.Add(playerComponent);
    }


    /// <summary>
    /// The loop overloads return the id that StopLoop needs, and that id is the caller's only
    /// handle for stopping the loop. Bundle overloads always pick their clip with
    /// BundlePlayTypeID.Random.
    /// </summary>
    public int LoopAt(AudioClip clip, GameObject sourceObject, bool killSoundWhenSourceDies) { return LoopAt(clip, sourceObject, killSoundWhenSourceDies, Vector3.zero); }
    public int LoopAt(AudioClip[] bundle, GameObject sourceObject, bool killSoundWhenSourceDies){
        AudioClip clip = AudioBundle.GetClip(bundle, BundlePlayTypeID.Random);
        return LoopAt(clip, sourceObject, killSoundWhenSourceDies, Vector3.zero);
    }

    public int LoopAt(AudioClip clip, Vector3 location, bool killSoundWhenSourceDies) { return LoopAt(clip, null, killSoundWhenSourceDies, location); }
    public int LoopAt(AudioClip[] bundle, Vector3 location, bool killSoundWhenSourceDies){
        AudioClip clip = AudioBundle.GetClip(bundle, BundlePlayTypeID.Random);
        return LoopAt(clip, null, killSoundWhenSourceDies, location);
    }
    
    /// <summary>
    /// Returns -1 while sound is off; passing that to StopLoop does nothing, because no loop is
    /// stored under -1.
    /// </summary>
    int LoopAt(AudioClip clip, GameObject sourceObject, bool killSoundWhenSourceDies, Vector3 location){
        if (IsSoundOff){ return -1; }
        GameObject newPlayerObject = Globals.CreateFromPrefab(PrefabDB.GetPrefab(k_prefabName_AudioPlayer3D));
        Component_PlayingAudio playerComponent = newPlayerObject.GetComponent<Component_PlayingAudio>();

        // Incremented before use, so with a starting value of 1 the first loop gets id 2 and each
        // later call gets the next integer.
        m_currentLoopClipGuid++;

        // Make it play at the right spot!
        if (sourceObject != null){
            // With a source object the offset passed is Vector3.zero; without one the location is
            // used with z set to 0. killSoundWhenSourceDies is forwarded to the component
            // unchanged.
            playerComponent.InitLoop(clip, sourceObject, Vector3.zero, m_currentLoopClipGuid, killSoundWhenSourceDies);
        }
        else{
            playerComponent.InitLoop(clip, null, new Vector3(location.x, location.y, 0f), m_currentLoopClipGuid, killSoundWhenSourceDies);
        }

        // The id was incremented just above, so this Add uses a key that no earlier call has used.
        m_loopedSounds.Add(m_currentLoopClipGuid, playerComponent);

        return m_currentLoopClipGuid;
    }

    /// <summary>
    /// Only tells the component to stop; the dictionary entry is removed later, in AudioStopped.
    /// Ids that are unknown or already removed are ignored.
    /// </summary>
    public void StopLoop(int loopedClipID){ 
        if (m_loopedSounds.ContainsKey(loopedClipID)){
            Component_PlayingAudio component = m_loopedSounds[loopedClipID];
            component.KillAudioManually();
        }
    }

    /// <summary>
    /// Removes a finished player from the collection it was added to, using m_clipLoopID as the key
    /// for looped players and the list for one-shots. A component that is not tracked leaves both
    /// collections unchanged.
    /// </summary>
    public void AudioStopped(Component_PlayingAudio playingAudioComponent){
        if (playingAudioComponent.IsLooped){
            if (m_loopedSounds.ContainsKey(playingAudioComponent.m_clipLoopID)){
                m_loopedSounds.Remove(playingAudioComponent.m_clipLoopID);
            }
        }
        else{
            m_playingAudio.Remove(playingAudioComponent);
        }
    }

    /// <summary>
    /// Looks up a public field by its exact name through reflection, so callers can name a clip
    /// with a string. A missing name makes GetField return null and GetValue throw, and a field of
    /// another type fails the cast; both errors are caught and reported, and null is returned.
    /// GetField(string) searches public fields only, so private fields such as m_loopedSounds
    /// cannot be fetched this way.
    /// </summary>
    public AudioClip GetClipByVariableName(string variableName){
        AudioClip clip = null;
        try{
            clip = (AudioClip)typeof(AudioManager).GetField(variableName).GetValue(this);
        }
        catch (System.Exception e){
            GuiManager.ErrorMessage(e, "Could not get audio clip variable via variable name with reflection in AudioManager. Trying to find variable: " + variableName);
        }
        return clip;
    }

    /// <summary>
    /// Array version of the same lookup; naming a single-clip field here fails the array cast and
    /// returns null.
    /// </summary>
    public AudioClip[] GetBundleByVariableName(string variableName){
        AudioClip[] clip = null;
        try{
            clip = (AudioClip[])typeof(AudioManager).GetField(variableName).GetValue(this);
        }
        catch (System.Exception e){
            GuiManager.ErrorMessage(e, "Could not get audio clip bundle variable via variable name with reflection in AudioManager. Trying to find variable: " + variableName);
        }
        return clip;
    }


    /// <summary>
    /// Seed for loop ids; LoopAt increments it before handing out each id.
    /// </summary>
    int m_currentLoopClipGuid = 1;
    UberDictionary<int, Component_PlayingAudio> m_loopedSounds = new UberDictionary<int, Component_PlayingAudio>("LoopedSounds", "AudioManager.cs");
    List<Component_PlayingAudio> m_playingAudio = new List<Component_PlayingAudio>();

}
