// Stand-in for the Spine runtime (spine-csharp 2.x, skeletal animation data, plain stand-in): skeleton data and
// pose for blank placeholder art. Every animation asked for exists (1 second long, one key event named "event"
// at 0.5 s); every skin, slot, attachment and bone asked for exists (bones at the skeleton origin). What the game
// sets (skin, attachments, colour, flip) is kept.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        internal readonly EventData eventData = new EventData("event");

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) throw new ArgumentNullException("animationName");
            Animation animation;
            if (!animations.TryGetValue(animationName, out animation))
                animations[animationName] = animation = new Animation(animationName, 1f, 0.5f, new Event(eventData));
            return animation;
        }
    }

    public class Animation
    {
        public string name;
        public float duration;
        readonly float eventTime;
        readonly Event keyEvent;

        internal Animation(string name, float duration, float eventTime, Event keyEvent)
        {
            this.name = name; this.duration = duration; this.eventTime = eventTime; this.keyEvent = keyEvent;
        }

        // Key events in (lastTime, time] (spine's EventTimeline), wrapping once for a looping animation.
        internal void CollectEvents(float lastTime, float time, bool loop, List<Event> fired)
        {
            if (loop && duration != 0)
            {
                time %= duration;
                if (lastTime > 0) lastTime %= duration;
                if (lastTime > time)
                {
                    if (lastTime < eventTime) fired.Add(keyEvent);
                    lastTime = -1;
                }
            }
            if (lastTime < eventTime && eventTime <= time) fired.Add(keyEvent);
        }
    }

    public class EventData
    {
        public string Name { get; private set; }
        public EventData(string name) { Name = name; }
    }

    public class Event
    {
        public EventData Data { get; private set; }
        public int Int { get; set; }
        public Event(EventData data) { Data = data; }
    }

    public class Skin
    {
        public string Name { get; private set; }
        public Skin(string name) { Name = name; }
    }

    public class Attachment
    {
        public string Name { get; private set; }
        public Attachment(string name) { Name = name; }
    }

    public class Slot
    {
        public Attachment Attachment { get; set; }
    }

    public class Bone
    {
        readonly Skeleton skeleton;
        internal float x, y; // setup pose relative to the root (the placeholder has all bones at the origin)
        internal Bone(Skeleton skeleton) { this.skeleton = skeleton; }
        public float WorldX { get { return skeleton.FlipX ? -x : x; } }
        public float WorldY { get { return y; } }
    }

    public class Skeleton
    {
        internal readonly SkeletonData data;
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();
        readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        public float r = 1, g = 1, b = 1, a = 1;

        public Skeleton(SkeletonData data)
        {
            if (data == null) throw new ArgumentNullException("data");
            this.data = data;
        }

        public float R { get { return r; } set { r = value; } }
        public float G { get { return g; } set { g = value; } }
        public float B { get { return b; } set { b = value; } }
        public float A { get { return a; } set { a = value; } }
        public bool FlipX { get; set; }
        public Skin Skin { get; private set; }

        /// <summary>
        /// Any name gives a new Skin here, whereas spine-csharp throws an ArgumentException when
        /// the skeleton data has no skin of that name.
        /// </summary>
        public void SetSkin(string skinName)
        {
            if (skinName == null) throw new ArgumentNullException("skinName");
            Skin = new Skin(skinName);
        }

        /// <summary>
        /// For a name the skeleton lacks, spine-csharp's FindSlot and FindBone return null, where
        /// this stub adds a new one.
        /// </summary>
        public Slot FindSlot(string slotName)
        {
            if (slotName == null) throw new ArgumentNullException("slotName");
            Slot slot;
            if (!slots.TryGetValue(slotName, out slot)) slots[slotName] = slot = new Slot();
            return slot;
        }

        /// <summary>
        /// spine-csharp throws when no slot or attachment of the given name exists; this stub never
        /// does and stores a new Attachment for any names.
        /// </summary>
        public void SetAttachment(string slotName, string attachmentName)
        {
            FindSlot(slotName).Attachment = attachmentName == null ? null : new Attachment(attachmentName);
        }

        public Bone FindBone(string boneName)
        {
            if (boneName == null) throw new ArgumentNullException("boneName");
            Bone bone;
            if (!bones.TryGetValue(boneName, out bone)) bones[boneName] = bone = new Bone(this);
            return bone;
        }
    }
}
