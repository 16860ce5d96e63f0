/*
 * Plays the _musicTracks clips in order on one AudioSource and wraps back to the first clip after
 * the last. Two paths advance the track. Update moves on in any frame where the source is not
 * playing. CheckTrackEnd also does so; it is scheduled for the clip's length and then re-polls
 * once a second.
 */
using UnityEngine;


public class MusicPleer : MonoBehaviour
{
    private int currentTrack = 0;
    [SerializeField] private AudioClip[] _musicTracks;
    [SerializeField] private AudioSource audioSource;

    void Start()
    {
        audioSource.clip = _musicTracks[currentTrack];
        audioSource.Play();
        Invoke("CheckTrackEnd", _musicTracks[currentTrack].length);
    }

    void Update()
    {
        // Any stop or pause of the source, not only a clip ending, skips to the next track.
        if (!audioSource.isPlaying)
        {
            NextTrack();
        }
    }

    void CheckTrackEnd()
    {
        if (!audioSource.isPlaying)
        {
            NextTrack();
        }
        else
        {
            Invoke("CheckTrackEnd", 1f);
        }
    }
    void NextTrack()
    {
        // Wraps the index: with 3 tracks, track 2 is followed by track 0.
        currentTrack = (currentTrack + 1) % _musicTracks.Length;
        audioSource.clip = _musicTracks[currentTrack];
        audioSource.Play();
        Invoke("CheckTrackEnd", _musicTracks[currentTrack].length);
    }
}
