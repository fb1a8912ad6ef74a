/*
 * Shows SubRip subtitles on a label in step with an external playback clock. Parse turns the text
 * asset into a list of timed entries and must be called before anything appears. Start clears the
 * label and polls ShowSubtitles every 0.1 s. ShowSubtitles reads playPosition, keeps the current
 * entry while the time stays inside it, and clears the label once the time leaves it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

using LinqTools;

public class SrtSubtitles : MonoBehaviour
{
    class Subtitle
    {
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public string Text { get; set; }
    }

    public delegate double PlayPosition();

    public TextAsset subtitlesAsset;
    public UILabel label;
    public PlayPosition playPosition;

    /// <summary>
    /// Each match is a sequence-number line, then a "HH:MM:SS,mmm --&gt; HH:MM:SS,mmm" line, then
    /// text running lazily up to a blank line or the end of input.
    /// </summary>
    private static Regex unit = new Regex(@"(?<sequence>\d+)\r?\n(?<start>\d{2}\:\d{2}\:\d{2},\d{3}) --\> (?<end>\d{2}\:\d{2}\:\d{2},\d{3})\r?\n(?<text>[\s\S]*?(?:\r?\n\r?\n|\r?\n?$))",
        RegexOptions.ECMAScript);

    private List<Subtitle> subtitles = new List<Subtitle>();
    private Subtitle activeSubtitle;

    private TimeSpan currentTime;

    public void Start()
    {
        label.text = string.Empty;
        InvokeRepeating("ShowSubtitles", 0, 0.1f);
    }

    public void Parse()
    {
        subtitles.Clear();

        if(subtitlesAsset == null)
        {
            Debug.LogWarning("Subtitles Asset is null");
            return;
        }

        var matches = unit.Matches(subtitlesAsset.text);

        foreach (Match match in matches)
        {
            if (match.Success)
            {
                var subtitle = new Subtitle();
                // The comma becomes a dot so TimeSpan.Parse accepts it: "00:01:02,500" gives 1
                // minute 2.5 seconds.
                subtitle.StartTime = TimeSpan.Parse(match.Groups["start"].Value.Replace(',', '.'));
                subtitle.EndTime = TimeSpan.Parse(match.Groups["end"].Value.Replace(',', '.'));
                subtitle.Text = match.Groups["text"].Value;

                subtitles.Add(subtitle);
            }
        }
    }

    private void ShowSubtitles()
    {
        if(playPosition == null)
        {
            return;
        }

        if (subtitles.Count == 0)
        {
            return;
        }

        var time = playPosition();
        // A position of exactly -1 leaves the label untouched.
        if (time == -1.0)
        {
            return;
        }

        currentTime = TimeSpan.FromSeconds(time);

        if(activeSubtitle == null)
        {
            try
            {
                activeSubtitle = subtitles.First(subtitle => currentTime >= subtitle.StartTime && currentTime <= subtitle.EndTime);
            }
            catch(InvalidOperationException) // no subtitle found
            {
                return;
            }
        }

        if (currentTime >= activeSubtitle.StartTime && currentTime <= activeSubtitle.EndTime)
        {
            label.text = activeSubtitle.Text;
        }
        else
        {
            // No new entry is looked up here; the next poll, up to 0.1 s later, searches again.
            activeSubtitle = null;
            label.text = string.Empty;
        }
    }

    public void Clear()
    {
        subtitles.Clear();
        activeSubtitle = null;
        label.text = string.Empty;
    }
}
