/*
 * Plays the AudioSource stored at a given index of its list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioPlayer : MonoBehaviour
{   public void PlaySound(int sourceToPlay){
        audioSource[sourceToPlay].Play();
    }
    public List<AudioSource> audioSource;
}
