using System.Collections.Generic;
using UnityEngine;

public class SoundEffectsPlayerInitData
{
    public Dictionary<string, float> Volumes = new Dictionary<string, float>();

    public void AddChangedVolumes(params KeyValuePair<string, float>[] volumes)
    {
        foreach (KeyValuePair<string, float> volume in volumes)
        {
            Volumes[volume.Key] = volume.Value;
        }
    }
}

/// <summary>
/// Plays the sound effects from Resources/Sounds, each on a free AudioSource, at the volume given at
/// Init (full volume otherwise) and a pitch picked in the range asked for.
/// </summary>
public class SoundEffectsPlayer : MonoBehaviourSingletonPersistent<SoundEffectsPlayer>
{
    public bool Enabled = true;

    private Dictionary<string, float> m_Volumes = new Dictionary<string, float>();
    private List<AudioSource> m_Sources = new List<AudioSource>();

    public void Init(SoundEffectsPlayerInitData initData)
    {
        m_Volumes = initData.Volumes;
    }

    /// <summary>
    /// With skipIfPlaying, a clip that is still playing is not started again.
    /// </summary>
    public void Play(string id, bool loop, bool skipIfPlaying = false, float minPitch = 1f, float maxPitch = 1.1f)
    {
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + id);
        if (skipIfPlaying && m_Sources.Exists(s => s.isPlaying && s.clip == clip)) return;

        PlaySpecificPitch(id, Random.Range(minPitch, maxPitch), loop);
    }

    public void PlaySpecificPitch(string id, float pitch, bool loop)
    {
        if (!Enabled) return;

        AudioSource source = m_Sources.Find(s => !s.isPlaying);
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            m_Sources.Add(source);
        }

        float volume;
        source.clip = Resources.Load<AudioClip>("Sounds/" + id);
        source.volume = m_Volumes.TryGetValue(id, out volume) ? volume : 1f;
        source.pitch = pitch;
        source.loop = loop;
        source.Play();
    }

    public void Mute()
    {
        Enabled = false;
        foreach (AudioSource source in m_Sources)
        {
            source.Stop();
        }
    }

    public void Unmute()
    {
        Enabled = true;
    }
}
