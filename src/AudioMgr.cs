using UnityEngine;

public class AudioMgr : SingletonBase<AudioMgr>
{
    /// <summary>
    /// Plays the clip from a one-shot source at the position, removed when the clip ends.
    /// </summary>
    public void PlaySfx(Vector3 position, AudioClip clip)
    {
        GameObject sfx = new GameObject("Sfx");
        sfx.transform.position = position;
        AudioSource source = sfx.AddComponent<AudioSource>();
        source.clip = clip;
        source.Play();
        Destroy(sfx, clip.length);
    }
}
