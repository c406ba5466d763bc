/*
 * Gives the object a button click sound: Start adds a non-looping AudioSource for ButtonAudioClip,
 * and ButtonClick plays it.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{

    [HideInInspector]
    public AudioSource ButtonAudioSource;
    public AudioClip ButtonAudioClip;

    


    // Start is called before the first frame update
    void Start()
    {
        if(ButtonAudioClip)
        {
            
            // With no clip assigned no source is created, and ButtonClick then has nothing to
            // play.
            ButtonAudioSource = CreateAudioSource(ButtonAudioClip, gameObject);

        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The parameter hides the component's own gameObject, so the source is added to whichever
    /// object is passed in.
    /// </summary>
    public AudioSource CreateAudioSource(AudioClip clip, GameObject gameObject)

    {
        AudioSource source = gameObject.AddComponent<AudioSource>();

        source.clip = clip;

        source.playOnAwake = false;

        source.loop = false;

        source.rolloffMode = AudioRolloffMode.Linear;

        source.Stop();

        return source;
    }

    public void ButtonClick()

    {
        ButtonAudioSource.Play();
    }

}
