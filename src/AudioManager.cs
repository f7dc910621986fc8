/*
 * Plays one-shot sound effects by name. PlayAudio reads the "audioSwitch" preference, clones the
 * audioSource prefab and picks a clip by matching the name string. It then plays the clip and
 * destroys the clone after three seconds. Instance is set in Awake for global access.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;
    public static AudioManager Instance
    {
        get { return instance; }
    }
    public GameObject audioSource;
    public AudioClip clickAudio;
    public AudioClip openPiggyAudio;
    public AudioClip getPiggyAudio;
    public AudioClip mergeFortMaxAudio;
    public AudioClip mergeFortAudio;
    public AudioClip shootAudio;
    public AudioClip shootAudio2;
    public AudioClip speedUpAudio;
    public AudioClip speedUpAudio2;
    public AudioClip boomb;
    
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Returns null when sound is switched off (stored as 0) or the name matches no clip; otherwise
    /// returns the playing clone. Any clip longer than three seconds is cut off when the clone is
    /// destroyed.
    /// </summary>
    public GameObject PlayAudio(string name)
    {
        int audioSwitch = PlayerPrefs.GetInt("audioSwitch", 1);
        if (audioSwitch == 0) { return null; }
        GameObject go = Instantiate(audioSource);
        AudioSource source = go.GetComponent<AudioSource>();
        if(name == "clickAudio")
        {
            source.clip = clickAudio;
        }
        else if(name == "openPiggyAudio")
        {
            source.clip = openPiggyAudio;
        }
        else if (name == "getPiggyAudio")
        {
            source.clip = getPiggyAudio;
        }
        else if (name == "mergeFortMaxAudio")
        {
            source.clip = mergeFortMaxAudio;
        }
        else if (name == "mergeFortAudio")
        {
            source.clip = mergeFortAudio;
        }
        else if (name == "shootAudio")
        {
            source.clip = shootAudio;
            // Only this clip is lowered to 0.4; shootAudio2 keeps the prefab's volume.
            source.volume = 0.4f;
        }
        else if (name == "speedUpAudio")
        {
            source.clip = speedUpAudio;
        }
        else if (name == "speedUpAudio2")
        {
            source.clip = speedUpAudio2;
        }
        else if (name == "shootAudio2")
        {
            source.clip = shootAudio2;
        }
        else if (name == "boomb")
        {
            source.clip = boomb;
            source.volume = 2;
        }
        else
        {
            return null;
        }
        source.Play();
        Destroy(go, 3);
        return go;
    }
}
