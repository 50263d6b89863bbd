/*
 * Wraps one AudioSource that plays a clip and reports the end of playback through a one-shot
 * callback. Non-looping plays start a coroutine that waits out the clip and then calls StopSound,
 * which stops the source, runs the callback once and clears it; looping plays end only through an
 * explicit StopSound.
 */
using UnityEngine;
using System.Collections;
using System;

public class SoundObject : MonoBehaviour
{
	public AudioSource audioSource;

	Action m_endAction;

    public bool PlaySound(AudioClip audioClip, Action endAction, float volume = 1.0f, bool isLoop = false)
    {
        
        // Without an AudioSource this returns false and endAction is never stored or run.
        if (audioSource == null)
            return false;
        
        m_endAction = endAction;
        audioSource.clip = audioClip;
        audioSource.volume = volume;
        audioSource.loop = isLoop;
        audioSource.Play();

        if (isLoop == false)
        {
            // Restarting by name keeps a single timer when the object is replayed.
            StopCoroutine("AutoStopSound");
            StartCoroutine("AutoStopSound");
        }
        return true;
    }
    public bool PlaySound(string soundPath, Action endAction, float volume = 1.0f, bool isLoop = false)
    {
        AudioClip audioClip = ResourcesManager.LoadAsset<AudioClip>(soundPath);

        return PlaySound(audioClip, endAction, volume, isLoop);
    }

	private IEnumerator AutoStopSound()
	{
        // Waits out the remaining clip time and checks again, so a source still playing after the
        // wait keeps the loop going.
        while (audioSource.isPlaying == true)
        {
            yield return new WaitForSeconds(audioSource.clip.length - audioSource.time);
        }
        StopSound();
    }

	public void StopSound()
	{
		audioSource.Stop();

		if (m_endAction != null)
		{
			m_endAction();
            m_endAction = null;
        }
	}
}
