/*
 * Holds the music settings and a single persistent player that adds a looping AudioSource in
 * Awake. Init sets that source's volume, so it needs Awake to have run first.
 */
using UnityEngine;

public class MusicPlayerInitData
{
    public float Volume = 1f;
}

/// <summary>
/// Loops one music track from Resources/Music; while Muted nothing starts unless forced.
/// </summary>
public class MusicPlayer : MonoBehaviourSingletonPersistent<MusicPlayer>
{
    public bool Muted { get; set; }

    private AudioSource m_Source;

    public override void Awake()
    {
        base.Awake();
        m_Source = gameObject.AddComponent<AudioSource>();
        m_Source.loop = true;
    }

    public void Init(MusicPlayerInitData initData)
    {
        m_Source.volume = initData.Volume;
    }

    public void PlayMusic(string id, bool force = false)
    {
        if (Muted && !force) return;

        AudioClip clip = Resources.Load<AudioClip>("Music/" + id);
        // A call for the clip already playing leaves it running instead of restarting it. A forced
        // call still plays while Muted.
        if (m_Source.isPlaying && m_Source.clip == clip) return;

        m_Source.clip = clip;
        m_Source.Play();
    }

    public void Stop()
    {
        m_Source.Stop();
    }
}
