// Stand-in for Unity's coroutine types (UnityEngine): Coroutine, yield instructions, AsyncOperation, ResourceRequest.
using System.Collections;

namespace UnityEngine
{
    // Anything yielded that has this waits until isDone (WWW, AsyncOperation, ...).
    internal interface IDoneWaitable { bool isDone { get; } }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;       // what the routine last yielded
        internal float waitUntil;      // WaitForSeconds due time
        internal int yieldFrame;       // frame of the last yield (yield null resumes on a later frame)
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction, IDoneWaitable
    {
        public bool isDone { get; internal set; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }
}
