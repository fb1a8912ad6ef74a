// Stands in for Master Audio (MasterAudio, PlaylistController, PlaySoundResult): keeps volumes and playlist state, plays nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlaySoundResult { }

public class MasterAudio : MonoBehaviour
{
    public static float MasterVolumeLevel = 1f;
    public static float PlaylistMasterVolume = 1f;

    public static PlaySoundResult PlaySound(string sType) { return new PlaySoundResult(); }

    public static void ChangePlaylistByName(string playlistControllerName, string playlistName, bool start)
    {
        PlaylistController pc = PlaylistController.InstanceByName(playlistControllerName);
        pc.currentPlaylist = playlistName;
        if (start) pc.StartPlaylist(playlistName);
    }

    public static void PauseAllPlaylists() { PlaylistController.all.ForEach(pc => pc.PausePlaylist()); }
    public static void ResumeAllPlaylists() { PlaylistController.all.ForEach(pc => pc.ResumePlaylist()); }
}

public class PlaylistController : MonoBehaviour
{
    internal static readonly List<PlaylistController> all = new List<PlaylistController>();
    internal string currentPlaylist;
    public bool isPlaying, isPaused;
    public float PlaylistVolume = 1f;
    float fadeTarget, fadeSpeed;
    Action fadeDone;

    // The audio prefab's controller of that name; made on first use (the scene would hold it).
    public static PlaylistController InstanceByName(string playlistControllerName)
    {
        all.RemoveAll(pc => pc == null);
        PlaylistController found = all.Find(pc => pc.name == playlistControllerName);
        // Master Audio itself logs an error and returns null for a name it doesn't know, but this
        // stub never returns null.
        return found ?? new GameObject(playlistControllerName).AddComponent<PlaylistController>();
    }

    void Awake() { all.Add(this); }

    public void StartPlaylist(string playlistName) { currentPlaylist = playlistName; isPlaying = true; isPaused = false; }
    public void PausePlaylist() { if (isPlaying) isPaused = true; }

    public bool ResumePlaylist()
    {
        if (currentPlaylist == null || !isPlaying) return false;
        isPaused = false;
        return true;
    }

    public void FadeToVolume(float targetVolume, float fadeTime, Action completionCallback)
    {
        fadeTarget = targetVolume;
        fadeSpeed = fadeTime > 0f ? Mathf.Abs(targetVolume - PlaylistVolume) / fadeTime : float.MaxValue;
        fadeDone = completionCallback ?? delegate { };
    }

    void Update()
    {
        if (fadeDone == null) return;
        PlaylistVolume = Mathf.MoveTowards(PlaylistVolume, fadeTarget, fadeSpeed * Time.deltaTime);
        if (PlaylistVolume != fadeTarget) return;
        Action done = fadeDone;
        fadeDone = null;
        done();
    }
}
