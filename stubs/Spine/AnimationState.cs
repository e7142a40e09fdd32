// Stand-in for the Spine runtime (namespace Spine): the animation state of a skeleton, with no bones and no drawing.
// The skeleton exports are absent, so an animation is known by its name alone: it lasts Animation.DefaultDuration and
// carries the events that its export has and the game's handlers wait for (Animation.ExportEvents).
using System;
using System.Collections.Generic;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);
    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class EventData
    {
        public string Name { get; }

        public EventData(string name)
        {
            Name = name;
        }
    }

    public class Event
    {
        public readonly EventData data;
        public readonly float time;

        public Event(float time, EventData data)
        {
            this.time = time;
            this.data = data;
        }

        public EventData Data => data;
    }

    public class Animation
    {
        public const float DefaultDuration = 1f;

        // The events of the absent exports, by animation name; a key ending in '_' matches names that start with it.
        // Each comes at the middle of its animation.
        public static readonly Dictionary<string, string[]> ExportEvents = new Dictionary<string, string[]>
        {
            { "open_1", new[] { "set_data_1" } },
            { "open_11", new[] { "set_data_11" } },
            { "enhance_success", new[] { "set_data_enhance" } },
            { "enhance_failure", new[] { "set_data_enhance" } },
            { "compose_", new[] { "set_data_compose" } },
        };

        public string Name { get; }
        public float Duration { get; set; }
        public readonly List<Event> events = new List<Event>();

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        internal static Animation FromExport(string name)
        {
            var animation = new Animation(name, DefaultDuration);
            foreach (var pair in ExportEvents)
            {
                bool match = pair.Key.EndsWith("_") ? name.StartsWith(pair.Key, StringComparison.Ordinal) : name == pair.Key;
                if (!match)
                    continue;
                foreach (var eventName in pair.Value)
                    animation.events.Add(new Event(DefaultDuration / 2, new EventData(eventName)));
            }
            return animation;
        }
    }

    public class TrackEntry
    {
        public Animation Animation { get; }
        public int TrackIndex { get; }
        public bool Loop { get; set; }
        public float Delay { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1f;
        public TrackEntry Next { get; internal set; }

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }
    }

    public class AnimationState
    {
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        public float TimeScale { get; set; } = 1f;

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        // Replaces what the track plays, with its queue.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(trackIndex, Animation.FromExport(animationName), loop);
            while (tracks.Count <= trackIndex)
                tracks.Add(null);
            tracks[trackIndex] = entry;
            return entry;
        }

        // Queues an animation: it starts when the one before it completes a pass, once delay seconds of that one have run.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null)
            {
                var first = SetAnimation(trackIndex, animationName, loop);
                first.Delay = delay;
                first.TrackTime = -Math.Max(delay, 0f);
                return first;
            }
            while (last.Next != null)
                last = last.Next;
            var entry = new TrackEntry(trackIndex, Animation.FromExport(animationName), loop) { Delay = delay };
            last.Next = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < tracks.Count)
                tracks[trackIndex] = null;
        }

        // Advances every track, firing the events and completions passed; a handler may change the track meanwhile.
        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                var entry = tracks[i];
                if (entry == null)
                    continue;
                float start = entry.TrackTime;
                float end = start + delta * TimeScale * entry.TimeScale;
                entry.TrackTime = end;
                float duration = entry.Animation.Duration;
                if (end <= 0 || duration <= 0)
                    continue;
                int lastPass = entry.Loop ? (int)(end / duration) : 0;
                for (int pass = Math.Max(0, (int)(start / duration)); pass <= lastPass; pass++)
                {
                    foreach (var e in entry.Animation.events)
                    {
                        float at = pass * duration + e.time;
                        if (at > start && at <= end)
                        {
                            Event?.Invoke(entry, e);
                            if (!IsCurrent(i, entry))
                                goto nextTrack;
                        }
                    }
                    float completeAt = (pass + 1) * duration;
                    if (completeAt > start && completeAt <= end)
                    {
                        Complete?.Invoke(entry);
                        if (!IsCurrent(i, entry))
                            goto nextTrack;
                    }
                }
                if (entry.Next != null && end >= duration && end >= entry.Next.Delay)
                    tracks[i] = entry.Next;
                nextTrack:;
            }
        }

        bool IsCurrent(int trackIndex, TrackEntry entry)
        {
            return trackIndex < tracks.Count && tracks[trackIndex] == entry;
        }
    }
}
