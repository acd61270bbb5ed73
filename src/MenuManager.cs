/*
 * Drives an audio-only menu. Each transition sets the next callback, clears the queue with
 * stopSounds and queues voice clips. Update plays the clips one after another and, once the queue
 * has drained and the last clip's length has passed, sends the callback name with SendMessage.
 * Each callback either hands control to mainMenu or infoMenu or queues more clips, so control
 * moves as a chain of messages through this component and any others on the same GameObject.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuManager : MonoBehaviour
{
    public AudioClip titleVO; // "Persistence Metronome" ... etc
    public AudioClip menuInstVO;

    public AudioClip keysVO; // "keys".
    public AudioClip quitVO;

    public AudioClip instrKeysVO; // "c is action... etc"
    public AudioClip instrObjectiveVO;
    public AudioClip[] instrGameplayVO; // from "yellow light means..." to "delay reaching the end of the row"
    public AudioClip instrPersistenceVO; // final warning about persistence

    public AudioClip versionInfoVO;
    public Menu mainMenu;
    public Menu infoMenu;
    /// <summary>
    /// True from a transition until menuEnterMain or menuEnterInfo hands control to a Menu; every
    /// key handler below does nothing while it is false.
    /// </summary>
    bool inMenuManager;
    /// <summary>
    /// Set on each transition and cleared at the start of every Update, so Escape or action
    /// arriving before that Update cannot skip the audio just queued.
    /// </summary>
    bool justTransitioned;
    bool inGame;
    bool inJumpableSequence;
    int jumpableSequenceIndex;
    /// <summary>
    /// Name of the method SendMessage invokes when queued audio finishes or a key skips it; each
    /// transition overwrites it.
    /// </summary>
    string endOfSoundCallback;
    /// <summary>
    /// Parallel queues: entry n of soundDelayQueue is the seconds to wait after clip n starts
    /// before the next clip plays or the callback is sent.
    /// </summary>
    UnityScript.Lang.Array soundQueue;
    UnityScript.Lang.Array soundDelayQueue;
    float soundDelay;


    // main
    //------------------------------------------------------

    // Unity's initialize
    public virtual void Start()
    {
        soundQueue = new UnityScript.Lang.Array();
        soundDelayQueue = new UnityScript.Lang.Array();
        soundDelay = 0;
        inMenuManager = false;
        justTransitioned = false;
        inGame = false;
        onTitleScreen();
    }

    void queueSound(AudioClip clip)
    {
        queueSound(clip, clip.length);
    }

    void queueSound(AudioClip clip, float delay)
    {
        soundQueue.Push(clip);
        soundDelayQueue.Push(delay);
    }

    void stopSounds()
    {
        audio.Stop();
        soundQueue.length = 0;
        soundDelayQueue.length = 0;
        // With the queue empty and soundDelay at zero, Update sends nothing, so stopping also
        // cancels the pending callback.
        soundDelay = 0;
    }


    // callbacks
    //------------------------------------------------------

    // special time to finally enter MenuManager -- the first time this
    // script's instantiated.
    public virtual void onTitleScreen()
    {
        inMenuManager = true;
        justTransitioned = true;
        inGame = false;
        endOfSoundCallback = "menuEnterMain";

        stopSounds();
        queueSound(titleVO);
        queueSound(menuInstVO);
    }


    public virtual void menuEnterMain()
    {
        inMenuManager = false;

        stopSounds();
        mainMenu.enter();
    }

    public virtual void menuEnterInfo()
    {
        inMenuManager = false;

        stopSounds();
        infoMenu.enter();
    }



    public virtual void onVersionInfo()
    {
        inMenuManager = true;
        justTransitioned = true;
        endOfSoundCallback = "menuEnterMain";

        stopSounds();
        queueSound(versionInfoVO);
    }



    public virtual void instructKeys()
    {
        inMenuManager = true;
        justTransitioned = true;
        endOfSoundCallback = "menuEnterInfo";

        stopSounds();
        queueSound(instrKeysVO);
    }

    public virtual void instructObjective()
    {
        inMenuManager = true;
        justTransitioned = true;
        endOfSoundCallback = "menuEnterInfo";

        stopSounds();
        queueSound(instrObjectiveVO);
    }

    public virtual void instructPersistence()
    {
        inMenuManager = true;
        justTransitioned = true;
        endOfSoundCallback = "menuEnterInfo";

        stopSounds();
        queueSound(instrPersistenceVO);
    }

    public virtual void instructGameplayStart()
    {
        inMenuManager = true;
        justTransitioned = true;
        endOfSoundCallback = "instructGameplay";
        inJumpableSequence = true;

        jumpableSequenceIndex = 0;

        stopSounds();
        queueSound(instrGameplayVO[jumpableSequenceIndex]);
    }

    public virtual void instructGameplay()
    {
        inMenuManager = true;

        // onKeyLeft subtracts 2 before resending this callback, so the net step is back one clip;
        // from index 0 that gives -1, which is clamped to 0 to replay the first clip.
        jumpableSequenceIndex += 1;
        if (jumpableSequenceIndex < 0)
            jumpableSequenceIndex = 0;
        // Past the last clip the sequence ends and control returns to the info menu instead of
        // queueing another clip.
        if (jumpableSequenceIndex == instrGameplayVO.Length)
        {

            inJumpableSequence = false;
            stopSounds();
            SendMessage("menuEnterInfo");
        }
        else
        {
            endOfSoundCallback = "instructGameplay";
            stopSounds();
            queueSound(instrGameplayVO[jumpableSequenceIndex]);
        }
    }


    // Keystrokes that affect MenuManager
    //------------------------------------------------------

    public virtual void onKeyLeft()
    {
        if (inMenuManager)
        {
            if (inJumpableSequence)
            {
                // Combined with the +1 in instructGameplay this replays the previous clip, e.g.
                // index 3 becomes 1 here and then 2.
                jumpableSequenceIndex -= 2;
                stopSounds();
                SendMessage(endOfSoundCallback);
            }
        }
    }

    public virtual void onKeyRight()
    {
        if (inMenuManager)
        {
            if (inJumpableSequence)
            {
                // Resending the callback early advances one clip and skips the rest of the current
                // one.
                stopSounds();
                SendMessage(endOfSoundCallback);
            }
        }
    }

    public virtual void onKeyEsc()
    {
        if (inMenuManager)
        {
            if (!justTransitioned)
            {
                stopSounds();
                SendMessage(endOfSoundCallback);
            }
        }
    }

    public virtual void onKeyAct()
    {
        if (inMenuManager)
        {
            if (!justTransitioned)
            {
                stopSounds();
                SendMessage(endOfSoundCallback);
            }
        }
    }

    public virtual void onGameStart()
    {
        inGame = true;
    }

    public virtual void onGameOver()
    {
        inGame = false;
    }

    // special goodbye to quit the game.
    public virtual void onGoodbye()
    {
        // No stopSounds here, so quitVO plays after anything already queued, and onGameQuit runs
        // once its length has elapsed.
        endOfSoundCallback = "onGameQuit";
        queueSound(quitVO);
    }

    public virtual void onGameQuit()
    {
        Application.Quit();
    }


    // repeated update
    // ------------------------------------------------------

    public virtual void Update()
    {
        justTransitioned = false;

        // Example: onTitleScreen queues titleVO and menuInstVO. The first frame drives soundDelay
        // below zero and plays titleVO, and soundDelay becomes its length. menuInstVO starts when
        // that runs out, and after menuInstVO's length menuEnterMain is sent.
        if (soundQueue.length > 0)
        {
            soundDelay -= Time.deltaTime;
            if (soundDelay <= 0)
            {
                audio.PlayOneShot((AudioClip)soundQueue[0]);
                soundDelay = (float)soundDelayQueue.Shift();
                soundQueue.Shift();
            }
        }
        else if (soundDelay > 0)
        {
            soundDelay -= Time.deltaTime;
            if (soundDelay <= 0)
                SendMessage(endOfSoundCallback);
        }


        // if we're not in a game, accept pulse on 'i' for instructions
        if (Input.GetKeyDown(KeyCode.I))
            if (!inGame)
            {
                audio.PlayOneShot(keysVO);
            }
    }

} // class MenuManager
