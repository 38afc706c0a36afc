/*
 * Central player for music and sound effects, kept alive across scene loads. It registers for
 * notifications whose names each match one of its methods, so posting BBPlayRoll plays the roll
 * clip. Effects go through playClipWithPitch, which takes the first idle source from a fixed pool.
 * Music runs on two BBSoundFader sources, background and combat, faded against each other.
 * effectsOn and musicOn mirror the player preferences and are refreshed by BBSoundSettingsChanged.
 */
using UnityEngine;

public class BBSoundFX : MonoBehaviour {

    public AudioClip buttonClick;
    public AudioClip pageFlip;
    public AudioClip theEnd;
    public AudioClip trade;
    public AudioClip fight;
    public AudioClip roll;
    public AudioClip combatHit;
    public AudioClip achievementGained;
    public AudioClip achievementButton;
    public AudioClip backgroundMusic;
    public AudioClip battleMusic; 
    public AudioClip enemyAppear;
    public AudioClip enemyDisappear;


    /// <summary>
    /// Clips that playSoundWithName finds by name.
    /// </summary>
    public AudioClip[] namedClips;

    public BBSoundFader musicSourceBackground;

    public BBSoundFader musicSourceCombat;


    /// <summary>
    /// The pool for effects; a sound is dropped when every source is busy.
    /// </summary>
    public AudioSource[] sources;

    public bool effectsOn=true;
    public bool musicOn=true;

	// Use this for initialization
	void Start ()
    {
        // Sets the faders' clips before settings are applied, since BBSoundSettingsChanged may
        // fade the background in.
        this.loadFromConfig();
        DontDestroyOnLoad (gameObject); 
        this.BBSoundSettingsChanged();
        this.setupObservers();
                
	}

    void loadFromConfig()
    {
        // A clip already on a fader's own AudioSource takes precedence over backgroundMusic and
        // battleMusic.
        if(musicSourceBackground.audio.clip==null)
        {
            musicSourceBackground.audio.clip=this.backgroundMusic;
        }

        if(musicSourceCombat.audio.clip==null)
        {
            musicSourceCombat.audio.clip=this.battleMusic;
        }


    }

    void setupObservers()
    {
        // Without a notification server nothing is registered; OnLevelWasLoaded tries again after
        // each scene load.
        if(BBNotificationServer.instance==null) return;

        BBNotificationServer.instance.addObserver(gameObject,"BBCrossfadeToNothing");
        BBNotificationServer.instance.addObserver(gameObject,"BBSoundSettingsChanged");
        BBNotificationServer.instance.addObserver(gameObject,"BBCrossfadeToBackground");
        BBNotificationServer.instance.addObserver(gameObject,"BBCrossfadeToCombat");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayRoll");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayPageFlip");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayBoxCheck");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayFight");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayTradeSound");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayCombatHit");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayWhipHit");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayActivate");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayAchievementGained");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayAchievementButton");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayTheEnd");
        BBNotificationServer.instance.addObserver(gameObject,"BBKillMusic");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayCombatWeapon");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayReload");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayEnemyAppear");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayEnemyDisappear");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayHonourPowerup");
        BBNotificationServer.instance.addObserver(gameObject,"BBPlayHonourUse");


    }


    void OnLevelWasLoaded (int level) 
    {
        // Re-registers, by method name, a quarter second after each scene load, and reapplies the
        // settings for the new scene.
        this.Invoke("setupObservers",0.25f);
        this.BBSoundSettingsChanged();
    }

    public void BBPlayHonourUse()
    {
        this.playSoundWithName("Honour_Fire_02");
    }

    public void BBPlayHonourPowerup()
    {
        this.playSoundWithName("Honour_PowerUp");
    }

    public void BBPlayEnemyAppear()
    {
        this.playClip(enemyAppear);
    }

    public void BBPlayEnemyDisappear()
    {
        this.playClip(enemyDisappear);
    }

    public void BBKillMusic()
    {
        if(!musicOn) return;

        musicSourceBackground.audio.Stop();
        musicSourceCombat.audio.Stop();
    }

    public void BBCrossfadeToNothing()
    {
        if(!this.musicOn) return;
        musicSourceBackground.fadeOut();
        musicSourceCombat.fadeOut();

    }

    public void BBCrossfadeToBackground()
    {
        // Combat music fades out even when music is off; background music returns only when music
        // is on and backgroundMusicOnlyInMenu is not set.
        musicSourceCombat.fadeOut();

        if(BBConfigManager.instance.boolForKey("backgroundMusicOnlyInMenu"))
        {
            return;
        }

        if(this.musicOn)
        musicSourceBackground.fadeIn();
    }

    public void BBCrossfadeToCombat()
    {
        musicSourceBackground.fadeOut();
        if(BBConfigManager.instance.boolForKey("backgroundMusicOnlyInMenu"))
        {
            return;
        }
        if(this.musicOn)
        musicSourceCombat.fadeIn();
    }

    public void BBSoundSettingsChanged()
    {
        // In the scene named cinematic, the background is stopped and the preferences are not
        // read.
        if(Application.loadedLevelName=="cinematic")
        {
            musicSourceBackground.audio.Stop();
            return;
        }
        
        // Both preferences default to 0, so sound and music stay off until they are set to
        // something else.
        if(PlayerPrefs.GetInt("BBSoundEffectsOn",0)==0)
        {
            this.effectsOn=false;
        }
        else
        {
            this.effectsOn=true;
        }

        if(PlayerPrefs.GetInt("BBMusicOn",0)==0)
        {
            this.musicOn=false;
            musicSourceBackground.fadeOut();
            musicSourceCombat.fadeOut();
            // Also posts BBTimelineSoundFadeOutNotification for any other observers.
            BBNotificationServer.instance.postNotification("BBTimelineSoundFadeOutNotification");

        }
        else
        {
            Debug.Log("MUSIC SHOULD BE ON");
            this.musicOn=true;
            //we've got to start it somewhere
            


            if(!musicSourceBackground.audio.isPlaying && Application.loadedLevel>0)
            {
                this.musicSourceBackground.fadeIn();
            }
            
        }
    }

    public void playSoundWithName(string soundKey)
    {
        // A name may carry a .caf extension, which is stripped before matching clip names. The
        // first matching clip plays, and no match plays nothing.
        soundKey=soundKey.Replace(".caf",string.Empty);
        foreach(AudioClip aClip in this.namedClips)
        {
            if(aClip.name==soundKey)
            {
                Debug.Log("FOUNDS!");
                this.playClip(aClip);
                return;
            }
        }
    }

    public void playSoundWithKey(string soundKey)
    {
        if(soundKey==null || soundKey.Length<1)return;
        // The key is looked up in the config to get a file name, so a value of "door.caf" loads
        // Resources path Media/soundFX/door.
        string soundFile=BBConfigManager.instance.stringForKey(soundKey);

        if(soundFile==null || soundFile.Length<1) return;
        soundFile=soundFile.Replace(".caf",string.Empty);

        AudioClip clip=Resources.Load("Media/soundFX/" + soundFile) as AudioClip;
        this.playClip(clip);
    }

    public void BBPlayAchievementGained()
    {
        this.playClip(this.achievementGained);
    }

    public void BBPlayAchievementButton()
    {
        this.playClip(this.achievementButton);
        
    }
    



    public void BBPlayBoxCheck()
    {
        this.playClip(this.buttonClick);
    }

    public void BBPlayTradeSound()
    {
        this.playClip(this.trade);
    }

    public void BBPlayTheEnd()
    {
        this.playClip(this.theEnd);
    }

    public void BBPlayRoll()
    {
        this.playClip(this.roll);
    }

    public void BBPlayReload()
    {
        this.playSoundWithName("fight16kMono");
    }

    public void BBPlayCombatWeapon(GameObject weapon)
    {
        // Expects the weapon object to carry a GWCombatant; the current weapon's fireSound is
        // played by name from namedClips.
        string fireSound=weapon.GetComponent<GWCombatant>().GetCurrWeapon().fireSound;
        Debug.Log("PLAY COMBAT: " + fireSound);

        this.playSoundWithName(fireSound);
    }

    public void BBPlayCombatHit()
    {
        this.playClip(this.combatHit);
    }

    public void BBPlayWhipHit()
    {
        // Reuses the combat hit clip at 1.3 times pitch.
        this.playClipWithPitch(this.combatHit,1.3f);
    }

    public void BBPlayPageFlip()
    {
        this.playClip(this.pageFlip);
    }

    public void BBPlayFight()
    {
        this.playClip(this.fight);
    }

    public void BBPlayActivate()
    {
        this.playClip(this.buttonClick);
    }



    public void playClip(AudioClip clip)
    {
        playClipWithPitch(clip,1f);
    }

    public void playClipWithPitch(AudioClip clip,float pitch)
    {
        if(!this.effectsOn)
        {
            return;
        }
        // Nothing plays while effects are off; otherwise, the first source that is not playing
        // takes the clip and the pitch.
        foreach(AudioSource source in this.sources)
        {
            if(source.isPlaying==false)
            {
                source.clip=clip;
                source.Play();
                source.pitch=pitch;
                return;
            }
        }
    }
}
