/*
 * A singleton that switches background music between named playlist controllers. It crossfades
 * when a different controller was already playing and otherwise hands the change straight to
 * MasterAudio.
 */
using UnityEngine;

public class PlaylistSwitcher : MonoBehaviour {
    private string currentPlaylistControllerName;

    private static PlaylistSwitcher instance;

    public static PlaylistSwitcher Get {
        get { return instance; }
    }

    void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            Debug.LogWarning(string.Format("Duplicated singleton: {0} on: {1}", instance, this));
            Destroy(gameObject);
        }
    }


    public void ChangeTo(string playlistName) {
        // For example, the playlist name "Battle" targets the controller named
        // "BattlePlaylistController".
        string dstPlaylistControllerName = string.Format("{0}PlaylistController", playlistName);
        // On the first call, or when the controller is the same, there is no crossfade, only a
        // direct playlist change.
        if (!(string.IsNullOrEmpty(currentPlaylistControllerName)
            || currentPlaylistControllerName == dstPlaylistControllerName)) {
            Change(
                PlaylistController.InstanceByName(this.currentPlaylistControllerName),
                PlaylistController.InstanceByName(dstPlaylistControllerName),
                playlistName
            );
        } else {
            MasterAudio.ChangePlaylistByName(dstPlaylistControllerName, playlistName, true);
        }

        this.currentPlaylistControllerName = dstPlaylistControllerName;
    }

    private void Change(PlaylistController src, PlaylistController dst, string playlistName) {
        // The source fades to silence over half a second and pauses only once the fade ends.
        // Meanwhile the destination starts at zero volume, resumes or else starts the playlist,
        // and fades up over the same half second.
        src.FadeToVolume(0f, 0.5f, () => { src.PausePlaylist(); });

        dst.PlaylistVolume = 0f;
        if (!dst.ResumePlaylist()) {
            dst.StartPlaylist(playlistName);
        }
        dst.FadeToVolume(1f, 0.5f, null);
    }
}
