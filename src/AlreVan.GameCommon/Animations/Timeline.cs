using System.Collections.Generic;

namespace AlreVan.GameCommon.Animations
{
    /// <summary>
    /// A sequence of timelines (animations or other Timelines) that play one after the other:
    /// each child starts when the one before it has finished, and the Timeline completes when
    /// its last child has.
    /// </summary>
    public class Timeline : ITimeline
    {
        /// <summary>
        /// Children play in the order they were added.
        /// </summary>
        private List<ITimeline> children = new List<ITimeline>();

        /// <summary>
        /// Appends a timeline to the end of the sequence.
        /// </summary>
        public void Add(ITimeline Child)
        {
            children.Add(Child);
        }

        /// <summary>
        /// Every call makes fresh child instances, so two instances of one Timeline never share
        /// playback state. With no children, the instance finishes on its first seek.
        /// </summary>
        public ITimelineInstance CreateInstance()
        {
            List<ITimelineInstance> instances = new List<ITimelineInstance>(children.Count);
            for (int i = 0; i < children.Count; i++)
            {
                instances.Add(children[i].CreateInstance());
            }
            return new TimelineInstance(instances);
        }
    }
}
