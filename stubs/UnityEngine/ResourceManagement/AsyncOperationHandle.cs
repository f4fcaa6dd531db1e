// Stand-in for UnityEngine.ResourceManagement.AsyncOperations (operation handles; plain headless engine, not Unity's code).
using System;
using System.Collections.Generic;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    // One load: runs its work in a frame after the one that started it, then raises Completed.
    internal class AsyncOp
    {
        static readonly List<AsyncOp> pending = new List<AsyncOp>();
        static bool hooked;
        readonly Func<object> work;
        readonly int startFrame;
        internal object result;
        internal AsyncOperationStatus status;
        internal Exception error;
        internal bool done, released;
        internal event Action completed;

        internal AsyncOp(Func<object> work)
        {
            this.work = work;
            startFrame = EngineHost.FrameCount;
            if (!hooked) { hooked = true; EngineHost.FrameWork += Tick; }
            pending.Add(this);
        }

        static void Tick()
        {
            foreach (var op in pending.ToArray())
                if (EngineHost.FrameCount > op.startFrame) { pending.Remove(op); op.Finish(); }
        }

        void Finish()
        {
            try { result = work(); status = result != null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed; }
            catch (Exception e) { error = e; status = AsyncOperationStatus.Failed; }
            if (status == AsyncOperationStatus.Failed) Debug.LogError("Addressables: " + (error != null ? error.Message : "load failed"));
            done = true;
            var c = completed; completed = null;
            try { c?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal void OnDone(Action a) { if (done) a(); else completed += a; }

        // Finishes the load now, in this frame.
        internal void Complete() { if (pending.Remove(this)) Finish(); }
    }

    public struct AsyncOperationHandle<TObject>
    {
        internal AsyncOp op;
        internal AsyncOperationHandle(AsyncOp op) { this.op = op; }
        public bool IsValid() { return op != null && !op.released; }
        AsyncOp Op { get { if (!IsValid()) throw new Exception("Attempting to use an invalid operation handle"); return op; } }
        public bool IsDone => !IsValid() || op.done;
        public AsyncOperationStatus Status => Op.done ? op.status : AsyncOperationStatus.None;
        public TObject Result => Op.result is TObject t ? t : default(TObject);
        /// <summary>
        /// Progress jumps straight from 0 to 1 here, while Addressables reports fractional progress
        /// during a load.
        /// </summary>
        public float PercentComplete => Op.done ? 1f : 0f;
        public TObject WaitForCompletion() { Op.Complete(); return Result; }
        /// <summary>
        /// Removing a handler does nothing here, unlike Addressables, where -= unsubscribes it.
        /// </summary>
        public event Action<AsyncOperationHandle<TObject>> Completed { add { var h = this; Op.OnDone(() => value(h)); } remove { } }
    }
}
