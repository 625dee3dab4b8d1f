/*
 * Tests for the sound code, run in the simulated host. SoundScene builds a scene with the effects
 * controller, a pepa character and a Talker, loads it and steps once. Each test registers clips
 * with Game.Clip, giving a name, an optional length and an optional language group. Time is moved
 * forward with Run, Step or RunUntil, and playback is checked through the host log, AudioSource
 * state and events. Static lists and events are cleared or unsubscribed so one test's state does
 * not leak into the next.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoundTests
{
    static void SoundScene()
    {
        Host.Scene("Sounds", () =>
        {
            Game.Make("Sounds").AddComponent<SoundEffectsController>();
            Game.Character("pepa", PlayerType.pepa);
            Game.Make("Talker").AddComponent<Talker>();
        });
        Host.LoadScene("Sounds");
        Host.Step();
    }

    [Fact]
    public void Sounds_LoadTheDeviceLanguageAndPlayTheMusicWhileItIsOn()
    {
        Game.Reset();
        // Two clips share one name: one has no language group and the other is in the Russian
        // group.
        Game.Clip("hp - 1 ");
        Game.Clip("hp - 1 ", 1, "Russian");
        Game.Clip("click", 1, "NonLanguage");
        Game.Clip("music", 10, "NonLanguage");
        // The list is static and would otherwise keep clips from earlier tests.
        SoundEffectsController.list_sound_effects.Clear();
        SoundScene();
        // Only the default-language line and the NonLanguage click end up in the list. The Russian
        // copy and the music clip are left out.
        Assert.Equal(new[] { "hp - 1 ", "click" }, SoundEffectsController.list_sound_effects.ConvertAll(c => c.name));

        AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop && !music.mute);
        Assert.Equal("music", music.clip.name);
        // Switching music off mutes the looping source only on the next frame.
        StaticParams.isMusic = false;
        Host.Step();
        Assert.True(music.mute);

        PlayerPrefs.SetInt("isMusic", 1);
        // Pressing Z removes the stored isMusic preference by the following frame.
        Host.Key(KeyCode.Z);
        Host.Step();
        Assert.False(PlayerPrefs.HasKey("isMusic"));
        Game.NoExceptions();
    }

    [Fact]
    public void DelayedPhrases_PlayOneAfterAnotherAndTalkDelayedWaitsForItsLine()
    {
        Game.Reset();
        SoundScene();
        Game.Clip("hp - 1 ", 1);
        Game.Clip("hp - 2 ", 2);
        PlayerController pepa = Object.FindObjectOfType<PlayerController>();

        // TalkDelayed starts the one-second line and reports true while it is in progress.
        Assert.True(pepa.TalkDelayed("hp - 1 "));
        SoundEffectsController.Play_By_Name_Delayed("hp - 2 ");
        // A delayed phrase requested while another line plays is held back rather than started.
        Assert.DoesNotContain("Playing: hp - 2 ", Host.Log);
        // At 0.9 seconds the line is still reported as playing. Within another 0.5 seconds it
        // ends, and only then does the held phrase play.
        Host.Run(0.9f);
        Assert.True(pepa.TalkDelayed("hp - 1 "));
        Assert.True(Host.RunUntil(() => !pepa.TalkDelayed("hp - 1 "), 0.5f));
        Assert.True(Game.Logged("Playing: hp - 2 "));
        // An unknown name returns 0 and plays nothing.
        Assert.Equal(0, SoundEffectsController.Play_By_Name_Delayed("no such line"));

        Host.Key(KeyCode.Q);
        Host.Step(3);
        // The log is cleared so the next check counts only the plays that follow.
        Host.Log.Clear();
        SoundEffectsController.Play_By_Name_Delayed("hp - 2 ");
        SoundTrack queued = SoundEffectsController.soundTrackNOW;
        int passes = 0;
        bool atEnd = false;
        queued.complete_action += (track, offset) => passes++;
        queued.destroy_action += (track, end, offset, clip) => atEnd = end;
        // A direct play during a held delayed phrase leaves that phrase to run once. Its
        // completion fires once and its destroy callback reports that it reached the end.
        SoundEffectsController.Play_By_Name("hp - 1 ");
        Host.Run(3);
        Assert.Single(Host.Log, l => l == "Playing: hp - 2 ");
        Assert.True(passes == 1 && atEnd);
        Game.NoExceptions();
    }

    [Fact]
    public void Talker_PlaysQueuedPhrasesInOrderWithStartedAndFinished()
    {
        Game.Reset();
        SoundScene();
        Game.Clip("hp - 1 ", 1);
        Game.Clip("hp - 2 ", 1);
        PlayerController pepa = Object.FindObjectOfType<PlayerController>();
        List<string> events = new List<string>();
        Talker.TalkEvent started = tp => events.Add("start " + tp.targetName);
        Talker.TalkEvent finished = tp => events.Add("end " + tp.targetName);
        Talker.OnTalkStarted += started;
        Talker.OnTalkFinished += finished;
        try
        {
            pepa.TalkQueue("hp - 1 ");
            pepa.TalkQueue("hp - 2 ");
            // The third call passes true. The expected events contain no second hp - 1 entry, and
            // silent, which has no clip, still produces a start and an end.
            pepa.TalkQueue("hp - 1 ", true);
            pepa.TalkQueue("silent");
            Assert.True(pepa.amITalkingSomethingNow);
            Assert.True(Host.RunUntil(() => events.Count == 6, 3));
            Assert.False(pepa.amITalkingSomethingNow);
            Assert.Equal(new[] { "start hp - 1 ", "end hp - 1 ", "start hp - 2 ", "end hp - 2 ", "start silent", "end silent" }, events);

            pepa.TalkQueue("hp - 1 ");
            pepa.TalkQueue("hp - 2 ");
            // Stopping and clearing the queue right after queueing ends hp - 1, and hp - 2 never
            // starts.
            Talker.instance.StopTalkingAndClearQueue();
            Host.Run(3);
            Assert.Equal("end hp - 1 ", events[events.Count - 1]);
        }
        finally
        {
            // The talk events are static, so the handlers are removed even when an assertion
            // fails.
            Talker.OnTalkStarted -= started;
            Talker.OnTalkFinished -= finished;
        }
        Game.NoExceptions();
    }

    [Fact]
    public void Effects_PlayOnceOrLoopUntilStopped()
    {
        Game.Reset();
        SoundScene();
        Game.Clip("rub", 0.5f);
        Game.Clip("click", 0.5f);
        SFX.Play("click");
        SFX.PlayLoop("rub");
        // Starting the same loop twice still leaves a single SoundTrack, while the half-second
        // click has finished within two seconds.
        SFX.PlayLoop("rub");
        Host.Run(2);
        Assert.False(SFX.IsSFXPlayingNow("click"));
        Assert.True(SFX.IsSFXPlayingNow("rub"));
        Assert.Single(Object.FindObjectsOfType<SoundTrack>());
        // The loop's track is gone one frame after StopLoop.
        SFX.StopLoop("rub");
        Host.Step();
        Assert.False(SFX.IsSFXPlayingNow("rub"));
        Assert.Empty(Object.FindObjectsOfType<SoundTrack>());

        // With sound disabled, Play does not start the effect.
        StaticParams.isSound = false;
        SFX.Play("click");
        Assert.False(SFX.IsSFXPlayingNow("click"));
        Game.NoExceptions();
    }

    [Fact]
    public void SoundSequenceScene_CountsItsLinesAsTheyEnd()
    {
        Game.Reset();
        Game.Clip("one", 1);
        Game.Clip("two", 1);
        Host.Scene("Sequence", () =>
        {
            Game.Make("Text1").AddComponent<Text>();
            Game.Make("Controller").AddComponent<Controller>();
        });
        Host.LoadScene("Sequence");
        Text text = GameObject.Find("Text1").GetComponent<Text>();
        List<string> seen = new List<string>();
        // Records each distinct text value over 200 frames, so the counter is expected to step
        // from 1 to 4.
        for (int i = 0; i < 200; i++)
        {
            Host.Step();
            if (seen.Count == 0 || seen[seen.Count - 1] != text.text) seen.Add(text.text);
        }
        Assert.Equal(new[] { "1", "2", "3", "4" }, seen);
        // The line two is logged before one.
        Assert.True(Host.Log.IndexOf("Playing: one") > Host.Log.IndexOf("Playing: two"));
        Game.NoExceptions();
    }
}
