/*
 * Holds a friend's user id, online flag and room, which only this assembly or subclasses can set.
 * IsInRoom needs online plus a non-empty room, and ToString prints playing, on master or offline.
 */
using System;

namespace Photon.Realtime
{
    public class FriendInfo
    {
        [Obsolete("Use UserId.")]
        public string Name
        {
            get { return this.UserId; }
        }

        public string UserId { get; protected internal set; }

        public bool IsOnline { get; protected internal set; }

        public string Room { get; protected internal set; }

        public bool IsInRoom
        {
            get { return this.IsOnline && !string.IsNullOrEmpty(this.Room); }
        }

        public override string ToString()
        {
            return string.Format("{0}\t is: {1}", this.UserId, (this.IsOnline) ? ((IsInRoom) ? "playing" : "on master") : "offline");
        }
    }
}
