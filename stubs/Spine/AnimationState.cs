// Stand-in for the Spine runtime (spine-csharp 2.x, skeletal animation player, plain stand-in): the animation
// state machine - tracks of TrackEntry, SetAnimation/AddAnimation queueing, End/Event callbacks at the state and
// entry level with the 2.x delegate shapes. Fields that are `internal` in spine-csharp 2.x are public here
// because the game compiles in another assembly.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationStateData
    {
        public SkeletonData skeletonData;
        public AnimationStateData(SkeletonData skeletonData) { this.skeletonData = skeletonData; }
    }

    public class TrackEntry
    {
        public TrackEntry next;
        public Animation animation;
        public bool loop;
        public float time, endTime, mix = 1;
        internal float delay, lastTime = -1;
        internal bool ended; // End is reported once per entry

        public event AnimationState.StartEndDelegate End;
        public event AnimationState.EventDelegate Event;

        internal void OnEnd(AnimationState state, int index) { if (End != null) End(state, index); }
        internal void OnEvent(AnimationState state, int index, Event e) { if (Event != null) Event(state, index, e); }
    }

    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

        public event StartEndDelegate End;
        public event EventDelegate Event;

        readonly AnimationStateData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        readonly List<Event> fired = new List<Event>();

        public AnimationState(AnimationStateData data)
        {
            if (data == null) throw new ArgumentNullException("data");
            this.data = data;
        }

        public AnimationStateData Data { get { return data; } }

        // Advances every track by delta seconds (Spine's Update followed by Apply): queued entries start when the
        // current one has played past their delay, a finished non-looping entry with nothing queued is cleared
        // (End), and key events crossed since the last update fire (entry first, then state).
        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null) continue;
                current.time += delta;

                TrackEntry next = current.next;
                if (next != null)
                {
                    next.time = current.lastTime - next.delay;
                    if (next.time >= 0) SetCurrent(i, next);
                }
                else if (!current.loop && current.lastTime >= current.endTime)
                    ClearTrack(i);

                current = i < tracks.Count ? tracks[i] : null;
                if (current == null) continue;
                float time = current.time;
                if (!current.loop && time > current.endTime) time = current.endTime;
                fired.Clear();
                current.animation.CollectEvents(current.lastTime, time, current.loop, fired);
                current.lastTime = current.time;
                foreach (Event e in fired.ToArray())
                {
                    current.OnEvent(this, i, e);
                    if (Event != null) Event(this, i, e);
                }
            }
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
            tracks.Clear();
        }

        void ClearTrack(int trackIndex)
        {
            if (trackIndex >= tracks.Count) return;
            TrackEntry current = tracks[trackIndex];
            if (current == null) return;
            FireEnd(current, trackIndex);
            if (trackIndex < tracks.Count && tracks[trackIndex] == current) tracks[trackIndex] = null;
        }

        void FireEnd(TrackEntry entry, int index)
        {
            if (entry.ended) return;
            entry.ended = true;
            entry.OnEnd(this, index);
            if (End != null) End(this, index);
        }

        TrackEntry ExpandToIndex(int index)
        {
            while (tracks.Count <= index) tracks.Add(null);
            return tracks[index];
        }

        void SetCurrent(int index, TrackEntry entry)
        {
            TrackEntry current = ExpandToIndex(index);
            if (current != null) FireEnd(current, index); // the handlers still see it as current
            tracks[index] = entry;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = NewEntry(animationName, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        // Queued after the last entry of the track; delay <= 0 means at the end of that entry (plus delay).
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = NewEntry(animationName, loop);
            TrackEntry last = ExpandToIndex(trackIndex);
            if (last != null)
            {
                while (last.next != null) last = last.next;
                last.next = entry;
            }
            else
                tracks[trackIndex] = entry;
            if (delay <= 0) delay = last != null ? delay + last.endTime : 0;
            entry.delay = delay;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        TrackEntry NewEntry(string animationName, bool loop)
        {
            Animation animation = data.skeletonData.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
            return new TrackEntry { animation = animation, loop = loop, endTime = animation.duration };
        }
    }
}
