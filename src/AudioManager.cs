/*
 * Plays named sound effects. AddEffect loads a clip from Resources under "Sound/" and files it
 * under a name, replacing any earlier clip with that name. PlayEffect plays that clip once on the
 * object's AudioSource. Awake must run before either call.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { set; get; }

    private AudioSource audioSource;
    private Dictionary<string, AudioClip> effectDic;

    private void Awake()
    {
        Instance = GetComponent<AudioManager>();

        audioSource = GetComponent<AudioSource>();
        effectDic = new Dictionary<string, AudioClip>();
    }

    public void AddEffect(string _name, string _clip)
    {
        effectDic[_name] = Resources.Load<AudioClip>("Sound/" + _clip);
    }

    public void PlayEffect(string _name)
    {
        audioSource.PlayOneShot(effectDic[_name]);
    }
}
