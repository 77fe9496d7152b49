// Stand-in for the Futile 2D renderer (FSoundManager): plain replacement; sounds are looked up but never heard.
using System.Collections.Generic;
using UnityEngine;

public class FSoundManager
{
    static bool _isMuted;
    static readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();

    public static bool isMuted { get { return _isMuted; } set { _isMuted = value; } }

    public static void PlaySound(string resourceName)
    {
        PlaySound(resourceName, 1f);
    }

    public static void PlaySound(string resourceName, float volume)
    {
        if (_isMuted || string.IsNullOrEmpty(resourceName)) return;
        if (!_clips.ContainsKey(resourceName)) _clips[resourceName] = Resources.Load("Audio/" + resourceName) as AudioClip;
    }

    internal static void ResetState()
    {
        _isMuted = false;
        _clips.Clear();
    }
}
