using UnityEngine;

/// <summary>
/// Plays the playlist in order or at random, starting the next track whenever the AudioSource
/// stops.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
    public static MusicPlayer Instance;

    public bool dontDestroy = false;
    public AudioClip[] playlist;
    public MusicPlayerMode musicPlayerMode = MusicPlayerMode.NormalPlay;
    private AudioSource audioSource;
    private bool canPlay = true;

    private int lastTrackID;
    // Use this for randomplay
    private int randomTrackID;

    private void Awake()
    {
        // With dontDestroy, the first instance keeps Instance and persists across scene loads, and
        // any later copy destroys its own GameObject.
        if (dontDestroy)
        {
            if (Instance != null)
            {
                Destroy(this.gameObject);
                return;
            }
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
            return;
        }
        Instance = this;
    }

    void Start()
    {
        this.audioSource = GetComponent<AudioSource>();
        // Detached to the scene root so it no longer follows its former parent's transform.
        transform.parent = null;
        // An empty playlist stops Update from indexing into it.
        if (this.isEmpty())
        {
            this.canPlay = false;
        }
    }

    void Update()
    {
        if (this.canPlay)
        {
            switch (this.musicPlayerMode)
            {
                case MusicPlayerMode.NormalPlay:
                    this.NormalPlay();
                    return;
                case MusicPlayerMode.RandomPlay:
                    this.RandomPlay();
                    return;
                default:
                    return;
            }
        }
    }

    // Randomly play songs without repeat
    private void RandomPlay()
    {
        // A new candidate is drawn every frame, and only the one held when the source stops gets
        // played.
        this.randomTrackID = Random.Range(0, this.playlist.Length);
        if (this.randomTrackID == this.lastTrackID)
        {
            this.randomTrackID = Random.Range(0, this.playlist.Length);
        }
        if (!this.audioSource.isPlaying)
        {
            this.lastTrackID = this.randomTrackID;
            this.PlayNewTrack(this.randomTrackID);
        }
    }

    // Play songs in order
    private void NormalPlay()
    {
        if (!this.audioSource.isPlaying)
        {
            // lastTrackID starts at 0, so with 3 tracks the order is 1, 2, 0, 1 and so on.
            this.lastTrackID++;
            if (this.lastTrackID == this.playlist.Length)
            {
                this.lastTrackID = 0;
            }
            this.PlayNewTrack(this.lastTrackID);
        }
    }

    /// <summary>
    /// Plays new track by id
    /// </summary>
    /// <param name="trackID">Track ID</param>
    private void PlayNewTrack(int trackID)
    {
        this.audioSource.clip = this.playlist[trackID];
        this.audioSource.Play();
    }

    /// <summary>
    /// Stops played music track
    /// </summary>
    private void StopPlay()
    {
        // Muting keeps the clip running, so isPlaying stays true and Update does not advance to
        // another track.
        this.audioSource.mute = true;
    }

    /// <summary>
    /// Starts music playback
    /// </summary>
    private void StartPlay()
    {
        this.audioSource.mute = false;
    }

    /// <summary>
    /// Checks if playlist empty
    /// </summary>
    /// <returns>Return true if empty</returns>
    private bool isEmpty()
    {
        if (this.playlist.Length > 0)
        {
            return false;
        }
        return true;
    }
}
