/*
 * Plays at most one ambient loop out of the AudioSources found under this object. An override
 * atmosphere, when not None, wins over the active one. Either property setter re-evaluates the
 * choice: the matching source plays and the others pause. A master volume scales each source's
 * authored volume. Awake fills the arrays, so volume must not be set before it runs.
 */
using UnityEngine;

public class AtmoManager : MonoBehaviour
{ 
    private AudioSource[] allAtmoSources;
    /// <summary>
    /// Authored volumes captured in Awake, so the master volume scales them rather than overwriting
    /// them: an authored 0.6 at master 0.5 plays at 0.3.
    /// </summary>
    private float[] allAtmoVolumes;

    public AudioSource inside; 
    public AudioSource outside;
    public AudioSource night;
    public AudioSource birds;

    /// <summary>
    /// Type whose source was last switched on; UpdateAtmo only touches playback when the chosen
    /// type differs from it.
    /// </summary>
    private AtmoType loadedAtmo = AtmoType.None;
    private AtmoType _overrideAtmo = AtmoType.None;
    private AtmoType _activeAtmo = AtmoType.None;
    private float _volume = 1f;

    public AtmoType overrideAtmo { get { return _overrideAtmo; } set { _overrideAtmo = value; UpdateAtmo(); } }
    public AtmoType activeAtmo { get { return _activeAtmo; } set { _activeAtmo = value; UpdateAtmo(); } }
    public float volume
    {
        get
        {
            return _volume;
        }
        set
        {
            _volume = value;
            for (var i = 0; i < allAtmoSources.Length; i++)
            {
                allAtmoSources[i].volume = volume * allAtmoVolumes[i];
            }
        }
    }

    private void Awake()
    { 
        allAtmoSources = GetComponentsInChildren<AudioSource>();
        allAtmoVolumes = new float[allAtmoSources.Length];
        for (var i = 0; i < allAtmoVolumes.Length; i++)
        {
            allAtmoVolumes[i] = allAtmoSources[i].volume;
        }
    }
     
    private void UpdateAtmo()
    { 
        AtmoType currentAtmo;
        // None means no override, so the active atmosphere is used.
        if (overrideAtmo == AtmoType.None)
        {
            currentAtmo = activeAtmo; 
        }
        else
        {
            currentAtmo = overrideAtmo;
        }
        
        if (currentAtmo != loadedAtmo)
        {
            var loadedSource = GetSource(currentAtmo);
            // For None, or for an unassigned field, GetSource returns null, so no source matches
            // and every source is paused.
            for (var i = 0; i < allAtmoSources.Length; i++)
            {
                SetPlaying(allAtmoSources[i], allAtmoSources[i] == loadedSource);
            }
            loadedAtmo = currentAtmo;
        }
    }

    private AudioSource GetSource(AtmoType type)
    {
        switch (type)
        {
            case AtmoType.Inside: 
                return inside;   
            case AtmoType.Outside:
                return outside; 
            case AtmoType.Night:
                return night; 
            case AtmoType.Birds:
                return birds; 
        }

        return null;
    }

    private void SetPlaying(AudioSource source, bool playing)
    {
        // Unity's null check skips unassigned or destroyed sources.
        if (!source)
        {
            return;
        }
        if (source.isPlaying && !playing)
        {
            source.Pause();
        }
        if (!source.isPlaying && playing)
        {
            source.Play();
        }
    }
}
