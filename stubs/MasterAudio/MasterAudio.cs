// Stand-in for the Master Audio package (there is no sound device, and no audio files): it logs
// what would play. The playlist's audio source has no clip loaded.
using UnityEngine;

public class MasterAudio : MonoBehaviour
{
    public static void PlaySound(string soundGroupName, string variationName = null)
    {
        Debug.Log("sound: " + soundGroupName);
    }

    public static void ChangePlaylistByName(string playlistName, bool playFirstClip = true)
    {
        Debug.Log("playlist: " + playlistName);
    }
}

public class PlaylistController : MonoBehaviour
{
    public static AudioSource activeAudio = new AudioSource();
}
