/*
 * An audio-only menu: enter queues the title clip, the current-option prompt and the first
 * option's clip. Update then plays queued clips one at a time, waiting each clip's stored delay
 * before starting the next. The arrow handlers move a wrapping option index, drop any pending
 * audio and queue the newly selected option's clip. Activation or escape leaves the menu and
 * invokes a method by name through SendMessage. Start must succeed before enter, because the
 * queues are only created when the clip and callback arrays have equal, nonzero length.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Menu : MonoBehaviour
{
    public AudioClip titleClip;
    public AudioClip currentOptClip;

    public AudioClip[] optionClips;
    /// <summary>
    /// Entry i names the method sent when option i is activated, so it must line up with
    /// optionClips.
    /// </summary>
    public string[] optionCallbacks;

    public string cancelCallback;

    private bool inMenu;
    /// <summary>
    /// Set by enter and cleared by the next Update, so onKeyAct calls made before that Update are
    /// ignored.
    /// </summary>
    private bool justTransitioned;
    private int currentOption;
    private Array soundQueue;
    private Array soundDelayQueue;
    /// <summary>
    /// Seconds left before the next queued clip may start.
    /// </summary>
    private float soundDelay;

	// Use this for initialization
	public virtual void Start ()
    {
        if (optionClips.Length != optionCallbacks.Length || optionClips.Length == 0)
            Debug.LogError("Cannot init menu with different or zero length option and callback lists");
        else
        {
            soundQueue = new Array();
            soundDelayQueue = new Array();
            soundDelay = 0;
        }
	}

    void queueSound(AudioClip clip)
    {
        // Waiting the clip's own length makes the next clip start as this one ends.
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
        // With the delay zeroed, a newly queued clip plays on the very next Update.
        soundDelay = 0;
    }

    public virtual void enter()
    {
        inMenu = true;
        justTransitioned = true;
        currentOption = 0;
        queueSound(titleClip);
        queueSound(currentOptClip);
        queueSound(optionClips[currentOption]);
    }
	
	// Update is called once per frame
	public virtual void Update ()
    {
        justTransitioned = false;
        if (soundQueue.length > 0)
        {
            soundDelay -= Time.deltaTime;
            if (soundDelay <= 0)
            {
                audio.PlayOneShot((AudioClip) soundQueue[0]);
                // Both queues shift together so clip i stays paired with delay i.
                soundDelay = (float) soundDelayQueue.Shift();
                soundQueue.Shift();
            }
        }
        else if (soundDelay > 0)
        {
            // Counting down after the queue empties makes a clip queued by enter wait out the last
            // clip's delay.
            soundDelay -= Time.deltaTime;
        }
	}

    public virtual void onKeyAct()
    {
        if (inMenu && !justTransitioned)
        {
            inMenu = false;
            stopSounds();
            SendMessage(optionCallbacks[currentOption]);
        }
    }

    public virtual void onKeyUp()
    {
        if (inMenu)
        {
            currentOption--;
            // Wraps: from option 0 of 3, moving back selects option 2.
            if (currentOption < 0)
                currentOption = optionClips.Length - 1;
            stopSounds();
            queueSound(optionClips[currentOption]);
        }
    }

    public virtual void onKeyLeft()
    {
        if (inMenu)
        {
            currentOption--;
            if (currentOption < 0)
                currentOption = optionClips.Length - 1;
            stopSounds();
            queueSound(optionClips[currentOption]);
        }
    }

    public virtual void onKeyDown()
    {
        if (inMenu)
        {
            currentOption++;
            if (currentOption >= optionClips.Length)
                currentOption = 0;
            stopSounds();
            queueSound(optionClips[currentOption]);
        }
    }

    public virtual void onKeyRight()
    {
        if (inMenu)
        {
            currentOption++;
            if (currentOption >= optionClips.Length)
                currentOption = 0;
            stopSounds();
            queueSound(optionClips[currentOption]);
        }
    }

    public virtual void onKeyEsc()
    {
        // A null or empty cancelCallback makes escape do nothing, leaving the menu open.
        if (inMenu && cancelCallback != null && cancelCallback != string.Empty)
        {
            inMenu = false;
            stopSounds();
            SendMessage(cancelCallback);
        }
    }
}
