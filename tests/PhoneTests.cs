/*
 * Drives a Phone through taps and frames and checks the state that results. Start builds a phone
 * and runs its first frame, Output captures everything written to the console during an action,
 * and Bubbles reads one contact's chat grid. The tests share static state (Engine.objects, the
 * Instance fields, AudioListener.volume, Application.platform), so they run one at a time and put
 * changed globals back in finally blocks. Each new Phone begins a new scene that keeps only
 * objects marked kept.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in and the scripts' Instance fields are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PhoneTests
{
    private static Phone Start(MusicPlayerMode mode = MusicPlayerMode.NormalPlay)
    {
        var phone = new Phone(mode);
        phone.Run(Phone.Step);
        return phone;
    }

    /// <summary>
    /// Console.Out is put back even when the action throws, because the sound lines and warnings
    /// are written to the console.
    /// </summary>
    private static string Output(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    private static SMS[] Bubbles(Phone phone, int item) =>
        phone.sms.chatGrids[item].transform.Select(row => row.GetComponent<SMS>()).ToArray();

    [Fact]
    public void ClockShowsTheTime()
    {
        // The minute can change while Start runs, so the time from before or after is accepted.
        string before = DateTime.Now.ToString("HH:mm");
        var phone = Start();
        Assert.Contains(phone.main.clockLabel.text, new[] { before, DateTime.Now.ToString("HH:mm") });
    }

    [Fact]
    public void ScreensSwapWithHomeAndList()
    {
        var phone = Start();
        var main = phone.main;
        phone.Tap("contacts");
        Assert.True(main.contactsContainer.activeSelf && !main.homeScreenContainer.activeSelf);
        phone.Tap("contacts");
        phone.Tap("sms");
        Assert.True(main.smsContainer.activeSelf && !main.homeScreenContainer.activeSelf && !main.contactsContainer.activeSelf);
        phone.Tap("open 1");
        Assert.True(main.chatContainer.activeSelf && !main.smsContainer.activeSelf);
        phone.Tap("close");
        Assert.True(main.smsContainer.activeSelf && !main.chatContainer.activeSelf);
    }

    [Fact]
    public void ContactsSendGibberishWhileSMSIsOn()
    {
        var phone = Start();
        // Thirty seconds means 300 frames with canSMS on; with no chat open, each contact's unread
        // count must equal its bubble count.
        phone.Tap("wait 30");
        foreach (var item in phone.sms.smsItems)
        {
            var bubbles = Bubbles(phone, (int)item.itemName);
            Assert.NotEmpty(bubbles);
            Assert.Equal(bubbles.Length, item.bgSMS);
            foreach (var bubble in bubbles)
            {
                string text = bubble.messageLabel.text;
                // The only accepted texts are "?", "!?" or an even length from 4 to 20.
                Assert.True(text == "?" || text == "!?" || text.Length % 2 == 0 && text.Length >= 4 && text.Length <= 20, text);
                Assert.Equal(NGUIText.Alignment.Left, bubble.messageLabel.alignment);
                Assert.Same(bubble.aiBubble, bubble.bgSprite.sprite2D);
            }
        }
        // With canSMS false, SMSManager.Update no longer advances the timers, so sixty more
        // seconds must add nothing.
        phone.main.canSMS = false;
        int count = phone.sms.smsItems.Sum(item => item.bgSMS);
        phone.Tap("wait 60");
        Assert.Equal(count, phone.sms.smsItems.Sum(item => item.bgSMS));
    }

    [Fact]
    public void AnOpenChatShowsItsMessagesUncounted()
    {
        var phone = Start();
        // Index 2 is Friend in the enum's order.
        var item = phone.sms.smsItems[2];
        phone.Tap("sms");
        phone.Tap("wait 30");
        phone.Tap("open 2");
        // Opening clears the count and sets the title to the contact's icon; new messages then
        // fill the grid uncounted until close.
        Assert.Equal(0, item.bgSMS);
        Assert.Same(item.chatTitleSprite, phone.sms.chatTitle.sprite2D);
        int shown = Bubbles(phone, 2).Length;
        phone.Tap("wait 30");
        Assert.Equal(0, item.bgSMS);
        Assert.True(Bubbles(phone, 2).Length > shown);
        phone.Tap("close");
        phone.Tap("wait 30");
        Assert.True(item.bgSMS > 0);
    }

    [Fact]
    public void BubbleSideAndSpriteShowTheSender()
    {
        var phone = Start();
        phone.main.canSMS = false;
        var grid = phone.sms.chatGrids[0];
        phone.sms.InstantiateMessage(grid, "hi", Abonent.Mom);
        phone.sms.InstantiateMessage(grid, "yo", Abonent.Mom);
        // TakeLast(2) picks out the two bubbles just added after whatever the first frame put in
        // the grid.
        var bubbles = Bubbles(phone, 0).TakeLast(2).ToArray();
        Assert.Equal(new[] { "hi", "yo" }, bubbles.Select(b => b.messageLabel.text));
        bubbles[1].SetUserBubble();
        Assert.Equal(NGUIText.Alignment.Right, bubbles[1].messageLabel.alignment);
        Assert.Same(bubbles[1].userBubble, bubbles[1].bgSprite.sprite2D);
        // Only the second bubble changes, because Instantiate gave each clone its own label and
        // sprite.
        Assert.Equal(NGUIText.Alignment.Left, bubbles[0].messageLabel.alignment);
    }

    [Fact]
    public void SoundEffectsPlayKnownClipsOneAtATime()
    {
        var phone = Start();
        var source = phone.sound.oneShotSoundsSource;
        Assert.Contains("plays click", Output(() => phone.sound.PlaySound("click")));
        Assert.True(source.isPlaying);
        // A second sound while the first still plays prints nothing; after 2.1 seconds, or 21
        // frames, the source is expected to be idle.
        Assert.Equal("", Output(() => phone.sound.PlaySound("message")));
        phone.Run(2.1f);
        Assert.False(source.isPlaying);
        // An unknown name, an empty name and a null clip each print a line starting with "Warning"
        // and start nothing.
        foreach (var wrong in new Action[] { () => phone.sound.PlaySound("nothing"), () => phone.sound.PlaySound(""), () => phone.sound.PlaySound((AudioClip)null) })
        {
            Assert.StartsWith("Warning", Output(wrong));
            Assert.False(source.isPlaying);
        }
        Assert.Contains("plays message", Output(() => phone.sound.PlaySound(new AudioClip { name = "message" })));
    }

    [Fact]
    public void LoopSoundLoopsUntilStopped()
    {
        var phone = Start();
        var source = phone.sound.loopSoundSource;
        phone.Tap("loop ringtone");
        // A second loop leaves the first clip playing; the source still holds "ringtone".
        phone.Tap("loop click");
        phone.Tap("wait 10");
        Assert.True(source.isPlaying && source.loop);
        Assert.Equal("ringtone", source.clip.name);
        phone.Tap("stop");
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void SoundButtonFlipsItsSpriteAndMutes()
    {
        var phone = Start();
        phone.Tap("sound");
        Assert.Equal("sound_off", phone.soundButton.button.normalSprite);
        Assert.All(phone.sound.sources, source => Assert.True(source.mute));
        phone.Tap("sound");
        Assert.Equal("sound_on", phone.soundButton.button.normalSprite);
        Assert.All(phone.sound.sources, source => Assert.False(source.mute));
        // A volume of 0 at startup makes a new phone's button show sound_off.
        AudioListener.volume = 0;
        try
        {
            Assert.Equal("sound_off", Start().soundButton.button.normalSprite);
        }
        finally
        {
            AudioListener.volume = 1;
        }
    }

    [Fact]
    public void MusicPlaysThePlaylist()
    {
        var phone = Start();
        var source = phone.music.GetComponent<AudioSource>();
        var played = new[] { Array.IndexOf(phone.music.playlist, source.clip) }.ToList();
        while (played.Count < 4)
        {
            phone.Run(Phone.Step);
            int track = Array.IndexOf(phone.music.playlist, source.clip);
            if (track != played.Last())
            {
                played.Add(track);
            }
        }
        // Each change of track is recorded; the expected order wraps from index 2 back to 0.
        Assert.Equal(new[] { 1, 2, 0, 1 }, played);

        phone = Start(MusicPlayerMode.RandomPlay);
        source = phone.music.GetComponent<AudioSource>();
        phone.Run(10);
        Assert.True(source.isPlaying);
        Assert.Contains(source.clip, phone.music.playlist);

        // A player with an empty playlist must stay silent, a second player marked dontDestroy
        // must end destroyed, and Instance must be the empty one.
        var empty = new GameObject("empty").AddComponent<MusicPlayer>();
        empty.playlist = new AudioClip[0];
        var copy = new GameObject("copy").AddComponent<MusicPlayer>();
        copy.dontDestroy = true;
        phone.Run(1);
        Assert.False(empty.GetComponent<AudioSource>().isPlaying);
        Assert.False(copy.gameObject);
        Assert.Same(empty, MusicPlayer.Instance);

        MusicPlayer.Instance = null;
        var kept = new GameObject("kept").AddComponent<MusicPlayer>();
        kept.dontDestroy = true;
        kept.playlist = phone.music.playlist;
        phone.Run(Phone.Step);
        // Only objects marked kept survive NewScene; the kept player is expected to still be
        // playing five seconds later.
        Engine.NewScene();
        phone.Run(5);
        Assert.True(kept.GetComponent<AudioSource>().isPlaying);
        // Destroying it stops later tests, whose scenes still keep it, from giving it frames.
        UnityEngine.Object.Destroy(kept.gameObject);
    }

    [Fact]
    public void RateButtonOpensTheStore()
    {
        var phone = Start();
        Assert.Contains(phone.rateButton.andoidURL, Output(() => phone.Tap("rate")));
        Application.platform = RuntimePlatform.IPhonePlayer;
        try
        {
            Assert.Contains(phone.rateButton.iosURL, Output(() => phone.Tap("rate")));
        }
        finally
        {
            Application.platform = RuntimePlatform.LinuxPlayer;
        }
    }

    [Fact]
    public void AdShowsOnlyWithAnAdMob()
    {
        var phone = Start();
        Assert.Contains("interstitial", Output(() => phone.Tap("ad")));
        // AdMob.Instance still refers to the object, but it tests false once destroyed; the test
        // expects no interstitial then.
        UnityEngine.Object.Destroy(AdMob.Instance.gameObject);
        Assert.DoesNotContain("interstitial", Output(() => phone.Tap("ad")));
    }
}
