// The start: Unity is the host that calls the scripts, so this does the host's part. It builds
// the scene that the game's scene would hold, runs the frames and takes taps typed on standard
// input, one a line; after each it prints what the phone shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

// Any command-line argument equal to "random" selects random play for the music; otherwise it
// plays in normal mode.
var phone = new Phone(args.Contains("random") ? MusicPlayerMode.RandomPlay : MusicPlayerMode.NormalPlay);
// One Step runs the first frame, in which Engine.Frame calls Awake, then Start, then Update on
// every live component, so the first Show reads widgets those calls have already set.
phone.Run(Phone.Step);
Console.Write(phone.Show());
// Reads one tap per line until ReadLine returns null at the end of input.
for (string line; (line = Console.ReadLine()) != null;)
{
    // Only FormatException (a bad or missing number, as in "open" or "wait x") and
    // IndexOutOfRangeException (as in "open 3" with three contacts) are caught; any other
    // exception ends the program.
    try
    {
        phone.Tap(line);
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("Can't read the tap: " + line);
    }
    // Show runs after a failed tap too, but no frame does, because Tap's Run is skipped by the
    // exception.
    Console.Write(phone.Show());
}

public class Phone
{
    /// <summary>
    /// Seconds per frame: Run turns a wait into frames, so "wait 30" runs 300 frames.
    /// </summary>
    public const float Step = 0.1f;

    public readonly Main main;
    public readonly SMSManager sms;
    public readonly SoundPlayer sound;
    public readonly MusicPlayer music;
    public readonly ToggleImage soundButton;
    public readonly OpenUrl rateButton;
    /// <summary>
    /// The contact whose chat the last "open" entered; null after "close". Show lists this
    /// contact's grid.
    /// </summary>
    public SMSItem openItem;

    /// <summary>Builds the scene; its first frame runs with the first Run.</summary>
    public Phone(MusicPlayerMode mode)
    {
        // Drops every object left from an earlier Phone except those marked kept, so each Phone
        // starts from a fresh scene.
        Engine.NewScene();
        main = Add<Main>("Main");
        // Only the home screen starts active, so the first Show lists just "home".
        main.homeScreenContainer = new GameObject("home");
        main.contactsContainer = Hidden("contacts");
        main.smsContainer = Hidden("SMS list");
        main.chatContainer = Hidden("chat");
        main.clockLabel = Add<UILabel>("clock");
        // With canSMS true, SMSManager.Update counts the contacts' timers down from the first
        // frame onward.
        main.canSMS = true;
        Add<CallManager>("CallManager");

        sms = Add<SMSManager>("SMSManager");
        // The enum values come back as 0, 1, 2, so position in each array equals (int)a, which
        // chatIcons[(int)a] and GetGridByAbonent rely on.
        var abonents = (Abonent[])Enum.GetValues(typeof(Abonent));
        sms.chatIcons = abonents.Select(a => new Sprite { name = a + " icon" }).ToArray();
        sms.chatGrids = abonents.Select(a => Add<UIGrid>(a + " chat")).ToArray();
        sms.chatTitle = Add<UI2DSprite>("chat title");
        var bubble = Add<SMS>("bubble");
        // The label and sprite sit on the bubble's own object, so Instantiate points each clone's
        // fields at the clone's own components and not at the prefab's.
        bubble.messageLabel = bubble.gameObject.AddComponent<UILabel>();
        bubble.bgSprite = bubble.gameObject.AddComponent<UI2DSprite>();
        bubble.userBubble = new Sprite { name = "user bubble" };
        bubble.aiBubble = new Sprite { name = "AI bubble" };
        // Taken out of Engine.objects, so the prefab gets no frames and only its clones appear in
        // grids.
        sms.smsPrefab = Engine.Asset(bubble.gameObject);
        sms.smsItems = abonents.Select(a =>
        {
            var item = Add<SMSItem>(a.ToString());
            item.itemName = a;
            item.chatTitleSprite = sms.chatIcons[(int)a];
            return item;
        }).ToArray();

        sound = Add<SoundPlayer>("sounds");
        sound.oneShotSoundsSource = sound.GetComponent<AudioSource>();
        sound.loopSoundSource = Add<AudioSource>("loop sound");
        music = Add<MusicPlayer>("music");
        // Files under Resources/Sounds are loaded in path order; a missing folder gives an empty
        // playlist, and a file that is not .wav makes Cast throw, because LoadAll returns it as a
        // plain Object.
        music.playlist = Resources.LoadAll("Sounds").Cast<AudioClip>().ToArray();
        music.musicPlayerMode = mode;
        // The three sources that the sound button mutes and unmutes together.
        sound.sources = new[] { sound.oneShotSoundsSource, sound.loopSoundSource, music.GetComponent<AudioSource>() };

        soundButton = Add<ToggleImage>("sound button");
        soundButton.button = soundButton.gameObject.AddComponent<UIButton>();
        soundButton.trueSpriteName = "sound_on";
        soundButton.falseSpriteName = "sound_off";
        rateButton = Add<OpenUrl>("rate button");
        rateButton.andoidURL = "market://details?id=com.example.toyphone";
        rateButton.iosURL = "itms-apps://itunes.apple.com/app/id0";
        Add<AdMob>("AdMob");
    }

    /// <summary>
    /// The new GameObject registers itself in Engine.objects, so the component gets Awake, Start
    /// and Update from the next frame.
    /// </summary>
    private static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    private static GameObject Hidden(string name)
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    public void Run(float seconds)
    {
        // Rounding, not truncating, so a ratio that lands just under a whole number still runs
        // that many frames; zero or negative seconds run none.
        for (int frame = (int)Math.Round(seconds / Step); frame > 0; frame--)
        {
            Engine.Frame(Step);
        }
    }

    /// <summary>One typed tap, then its frame; `wait S` runs S seconds of frames.</summary>
    public void Tap(string line)
    {
        // Empty entries are dropped, so extra spaces do no harm; an empty line has no first word
        // and falls to the default case, which still runs a frame.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The second word, or "" if there is none; any further words are ignored.
        string name = words.Length > 1 ? words[1] : "";
        // Every tap except wait runs a single frame.
        float seconds = Step;
        switch (words.FirstOrDefault())
        {
            case "contacts": main.ToggleContacts(); break;
            case "sms": main.ToggleSMS(); break;
            case "open":
                // The index is parsed before any screen changes, so a bad number leaves the
                // screens as they were.
                openItem = sms.smsItems[int.Parse(name)];
                main.ToggleSMSChat();
                openItem.OpenChat();
                break;
            case "close":
                main.ToggleSMSChat();
                // A close with no open chat still toggles the screens; ?. skips CloseChat when
                // openItem is null.
                openItem?.CloseChat();
                openItem = null;
                break;
            // InvariantCulture makes "0.5" parse with a dot on any machine.
            case "wait": seconds = float.Parse(name, CultureInfo.InvariantCulture); break;
            case "play": sound.PlaySound(name); break;
            case "loop": sound.PlayLoopSound(new AudioClip { name = name }); break;
            case "stop": sound.StopLoopSound(); break;
            case "sound":
                // OnClick goes to each component on the button object; mute then reads the new
                // State, so this order matters.
                soundButton.gameObject.SendMessage("OnClick");
                sound.MuteSounds(!soundButton.State);
                break;
            case "rate": rateButton.gameObject.SendMessage("OnClick"); break;
            case "ad": main.ShowBanner(); break;
            default: Console.WriteLine("Unknown tap: " + line); break;
        }
        Run(seconds);
    }

    /// <summary>The clock, the active screen, the SMS list or the open chat, the sound button.</summary>
    public string Show()
    {
        // This order sets the order of the screen names in the first line.
        var screens = new[] { main.homeScreenContainer, main.contactsContainer, main.smsContainer, main.chatContainer };
        var shown = new StringBuilder($"[{main.clockLabel.text}] {string.Join(", ", screens.Where(s => s.activeSelf).Select(s => s.name))}"
            + $" | sound button: {soundButton.button.normalSprite}\n");
        if (main.smsContainer.activeSelf)
        {
            foreach (var item in sms.smsItems)
            {
                shown.Append($"  {(int)item.itemName} {item.itemName}: {item.bgSMS} unread\n");
            }
        }
        // Object's implicit bool is false for null or destroyed, so a destroyed item shows no
        // chat.
        if (main.chatContainer.activeSelf && openItem)
        {
            shown.Append($"  title: {sms.chatTitle.sprite2D.name}\n");
            // A transform yields its children in the order they were added, so the oldest message
            // comes first.
            foreach (var row in sms.GetGridByAbonent(openItem.itemName).transform)
            {
                var message = row.GetComponent<SMS>();
                shown.Append($"  {message.messageLabel.alignment}, {message.bgSprite.sprite2D.name}: {message.messageLabel.text}\n");
            }
        }
        return shown.ToString();
    }
}
