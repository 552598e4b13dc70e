/*
 * Exercises sound playback. SoundDefinition.Play hands out pooled SoundInstance objects, picks
 * clips by select mode and throttles plays by a minimum delay. SoundSource plays its definition on
 * its owner with fades, and AtmoManager chooses which looping atmosphere source plays. The static
 * SoundDefinitionPlayer.isAudioEnabled gates plays, so each test switches it on first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests
{
    /// <summary>
    /// Audio is switched on here because the flag is static and an earlier test can leave it off.
    /// </summary>
    static GameObject StartWithSound()
    {
        var game = TestGame.Start();
        game.AddComponent<SoundInstanceManager>();
        game.AddComponent<VirtualAudioListener>();
        SoundDefinitionPlayer.isAudioEnabled = true;
        return game;
    }

    /// <summary>
    /// Clips are mono at 44100 Hz with seconds * 44100 samples, so each lasts exactly the given
    /// seconds.
    /// </summary>
    static SoundDefinition Definition(int clips, float seconds)
    {
        var definition = ScriptableObject.CreateInstance<SoundDefinition>();
        for (int i = 0; i < clips; i++) definition.clips.Add(AudioClip.Create("clip" + i, (int)(seconds * 44100), 1, 44100, false));
        return definition;
    }

    [Fact]
    public void Job21_ASoundSourcePlaysOnItsOwnerFadingInAndFadesOutWhenSwitchedOff()
    {
        StartWithSound();
        var definition = Definition(1, 5f);
        definition.fadeInTime = definition.fadeOutTime = 0.5f;
        var owner = new GameObject("Owner");
        owner.transform.position = new Vector3(10, 2, 0);
        // The owner stays inactive while the source is configured, so playing starts only on
        // activation, with definition and volume already set.
        owner.SetActive(false);
        var source = owner.AddComponent<SoundSource>();
        source.soundDefinition = definition;
        source.startVolume = 0.8f;
        owner.SetActive(true);
        var sound = Object.FindObjectOfType<SoundInstance>();

        Assert.True(sound.audioSource.isPlaying);
        // Fade-in starts at 0; 40 frames (about 0.67 s) exceed the 0.5 s fade, so the volume has
        // reached the start volume 0.8.
        Assert.Equal(0f, sound.audioSource.volume);
        TestGame.Steps(40);
        Assert.Equal(0.8f, sound.audioSource.volume, 3);
        owner.transform.position = new Vector3(12, 3, 0);
        Host.Step();
        Assert.Equal(owner.transform.position, sound.transform.position);

        // Switching the owner off fades out: after 15 frames (0.25 s) the volume is part way down,
        // and by 35 frames (about 0.58 s) the instance has been deactivated.
        owner.SetActive(false);
        TestGame.Steps(15);
        Assert.InRange(sound.audioSource.volume, 0.1f, 0.7f);
        TestGame.Steps(20);
        Assert.False(sound.gameObject.activeSelf);
    }

    [Fact]
    public void Rule_ASoundStaysWhereItWasPlayedEndsWithItsClipAtItsPitchAndItsObjectIsReused()
    {
        var owner = StartWithSound();
        var definition = Definition(1, 0.5f);
        // The test expects the 0.5 s clip to end between 12 frames (0.2 s) and 18 frames (0.3 s),
        // as it does when played at pitch 2.
        definition.maxPitch = 2f;
        owner.transform.position = new Vector3(3, 4, 0);
        var sound = definition.Play(owner);
        // Moving the owner after Play must not move the sound, which keeps the position it was
        // played at.
        owner.transform.position = Vector3.zero;

        TestGame.Steps(12);
        Assert.True(sound.gameObject.activeSelf);
        Assert.Equal(new Vector3(3, 4, 0), sound.transform.position);
        TestGame.Steps(6);
        Assert.False(sound.gameObject.activeSelf);
        // Once the finished instance is inactive, the next Play hands the same object out again.
        Assert.Same(sound, definition.Play(owner));
    }

    [Fact]
    public void Rule_ASourceSwitchedOffAfterItsSoundEndedStopsNoOtherAndThePoolHandsEachOutOnce()
    {
        StartWithSound();
        var definition = Definition(1, 0.5f);
        var owner = new GameObject("Owner");
        owner.SetActive(false);
        owner.AddComponent<SoundSource>().soundDefinition = definition;
        owner.SetActive(true);
        // After 40 frames the source's 0.5 s sound has ended, so its instance can go to Other;
        // switching the owner off afterwards must not stop that sound.
        TestGame.Steps(40);
        var other = definition.Play(new GameObject("Other"));
        owner.SetActive(false);
        Assert.True(other.audioSource.isPlaying);
        // Two plays in a row, both still running, must get different instances.
        Assert.NotSame(definition.Play(owner), definition.Play(owner));
    }

    [Fact]
    public void Rule_RandomPlaysEachClipOnceBeforeRepeatingAndInOrderCycles()
    {
        var owner = StartWithSound();
        var random = Definition(4, 1f);
        // Eight random plays of four clips: each run of four uses every clip once.
        var played = Enumerable.Range(0, 8).Select(i => random.Play(owner).audioSource.clip).ToList();
        Assert.Equal(4, played.Take(4).Distinct().Count());
        Assert.Equal(4, played.Skip(4).Distinct().Count());

        var inOrder = Definition(3, 1f);
        inOrder.selectMode = SoundDefinition.SelectMode.InOrder;
        var clips = inOrder.clips;
        // InOrder plays the clips in list order and wraps back to the first.
        Assert.Equal(new[] { clips[0], clips[1], clips[2], clips[0] }, Enumerable.Range(0, 4).Select(i => inOrder.Play(owner).audioSource.clip));
    }

    [Fact]
    public void Rule_PlaysWithinTheMinimumDelayAreSpreadOverItThenRefused()
    {
        var owner = StartWithSound();
        var definition = Definition(1, 0.25f);
        // With a 1 s minimum delay and 2 plays per delay step, three plays in a row are accepted
        // and the fourth is refused.
        definition.minTimeDelay = 1f;
        definition.playCountBetweenMinTimeDelaySteps = 2;
        var plays = Enumerable.Range(0, 3).Select(i => definition.Play(owner)).ToArray();
        Assert.Null(definition.Play(owner));

        // The accepted plays are spread over the delay. After 30 frames (0.5 s) only the first
        // 0.25 s play has ended, and after 61 frames in all (just over 1 s) only the third still
        // runs. From then on plays are accepted again.
        TestGame.Steps(30);
        Assert.Equal(new[] { false, true, true }, plays.Select(p => p.gameObject.activeSelf));
        TestGame.Steps(31);
        Assert.Equal(new[] { false, false, true }, plays.Select(p => p.gameObject.activeSelf));
        Assert.NotNull(definition.Play(owner));
        Assert.NotNull(definition.Play(owner));

        // With audio disabled Play returns null; the flag is set back on because it is static.
        SoundDefinitionPlayer.isAudioEnabled = false;
        Assert.Null(definition.Play(owner));
        SoundDefinitionPlayer.isAudioEnabled = true;
    }

    /// <summary>
    /// A looping one-second clip on its own child AudioSource, one per atmosphere.
    /// </summary>
    static AudioSource Atmo(GameObject parent, string name)
    {
        var source = TestGame.Child(parent, name).AddComponent<AudioSource>();
        source.clip = AudioClip.Create(name, 44100, 1, 44100, false);
        source.loop = true;
        return source;
    }

    [Theory]
    [InlineData(AtmoType.None, AtmoType.Outside)]
    [InlineData(AtmoType.Birds, AtmoType.Birds)]
    [InlineData(AtmoType.Upside, AtmoType.None)]
    public void Rule_TheAtmoOverrideWinsOverTheActiveOneNoneFallsBackAndUpsideSilences(AtmoType overrideAtmo, AtmoType heard)
    {
        TestGame.Start();
        var atmo = new GameObject("AtmoManager");
        var sources = new[] { Atmo(atmo, "Inside"), Atmo(atmo, "Outside"), Atmo(atmo, "Night"), Atmo(atmo, "Birds") };
        var manager = atmo.AddComponent<AtmoManager>();
        manager.inside = sources[0];
        manager.outside = sources[1];
        manager.night = sources[2];
        manager.birds = sources[3];

        // The Night override must win even though the active atmosphere changes to Outside after
        // it is set.
        manager.activeAtmo = AtmoType.Inside;
        manager.overrideAtmo = AtmoType.Night;
        manager.activeAtmo = AtmoType.Outside;
        Assert.Equal(new[] { false, false, true, false }, sources.Select(s => s.isPlaying));
        manager.overrideAtmo = overrideAtmo;
        // The check compares index i with the enum value, so the array order Inside, Outside,
        // Night, Birds must match AtmoType's values, and None must match none of them.
        Assert.Equal(Enumerable.Range(0, 4).Select(i => i == (int)heard), sources.Select(s => s.isPlaying));
    }
}
