/*
 * Stand-in for the Windows Runtime's Windows.Foundation, Windows.System and
 * Windows.ApplicationModel types that the game names, built over .NET tasks and the program's
 * folder. Only the members that the game calls are here.
 */
using System;
using System.Threading.Tasks;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    public struct Size
    {
        public double Width, Height;

        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }
    }

    public struct Rect
    {
        public double Width, Height;
    }

    public struct Point
    {
        public double X, Y;
    }

    public enum AsyncStatus { Started, Completed, Canceled, Error }

    public interface IAsyncAction
    {
        void Cancel();
    }

    /// <summary>
    /// An operation that runs as a task; Status follows the task.
    /// </summary>
    public sealed class IAsyncOperation<T>
    {
        readonly Task<T> task;

        internal IAsyncOperation(Func<T> work)
        {
            task = Task.Run(work);
        }

        public AsyncStatus Status
        {
            get
            {
                if (task.IsCanceled) return AsyncStatus.Canceled;
                if (task.IsFaulted) return AsyncStatus.Error;
                return task.IsCompleted ? AsyncStatus.Completed : AsyncStatus.Started;
            }
        }

        public T GetResults()
        {
            return task.GetAwaiter().GetResult();
        }

        public Task<T> AsTask()
        {
            return task;
        }
    }
}

namespace Windows.Foundation.Metadata
{
    public enum MarshalingType { Agile }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MarshalingBehaviorAttribute : Attribute
    {
        public MarshalingBehaviorAttribute(MarshalingType type) { }
    }
}

namespace Windows.System
{
    /// <summary>
    /// Values are the Windows virtual-key codes, the same as System.Windows.Forms.Keys.
    /// </summary>
    public enum VirtualKey
    {
        Enter = 13,
        Escape = 27,
        Space = 32,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        J = 74,
    }
}

namespace Windows.System.Threading
{
    using Windows.Foundation;

    public delegate void WorkItemHandler(IAsyncAction operation);
    public enum WorkItemPriority { High }
    public enum WorkItemOptions { TimeSliced }

    public static class ThreadPool
    {
        /// <summary>
        /// Runs the handler on a thread of its own, since it may block for the program's life.
        /// </summary>
        public static IAsyncAction RunAsync(WorkItemHandler handler, WorkItemPriority priority, WorkItemOptions options)
        {
            var action = new WorkItem();
            Task.Factory.StartNew(() => handler(action), TaskCreationOptions.LongRunning);
            return action;
        }

        sealed class WorkItem : IAsyncAction
        {
            public void Cancel() { }
        }
    }
}

namespace Windows.ApplicationModel
{
    using Windows.Storage;

    /// <summary>
    /// The installed package is the program's own folder.
    /// </summary>
    public sealed class Package
    {
        public static Package Current { get; } = new Package();

        public StorageFolder InstalledLocation { get; } = new StorageFolder(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
    }
}
