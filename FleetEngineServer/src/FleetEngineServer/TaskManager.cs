/*
 * Wraps the native FleetEngineCore library through P/Invoke. It covers logging setup, task manager
 * start-up and teardown, network loading with a progress callback, and per-task start, stop,
 * status and result calls. Most native functions return a success flag and pass an error text back
 * through an out parameter. The public wrappers turn a false flag into an exception carrying that
 * text and otherwise return the out value. Each of the five task wrappers increments a shared
 * counter with Interlocked, so AccessCount gives a running total of those calls across threads.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace FleetEngineServer
{
    class TaskManager
    {
        /// <summary>
        /// The delegate passed to LoadNetworks must stay reachable for as long as native code may
        /// call it, because the marshaler keeps it alive only for the duration of the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void NetworkLoadProgressEvent(int aNetworkIndex, int aMaxNetworkIndex, int aNetworkProgress);

        /// <summary>
        /// CharSet.Unicode sends strings as UTF-16, and the I1 return reads a one-byte native bool.
        /// </summary>
        [DllImport("FleetEngineCore.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        static public extern bool InitLog(bool aService, string aApplicationName, out string aErrorMessage);

        [DllImport("FleetEngineCore.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        static public extern void LogMessage(string aMessage);

        [DllImport("FleetEngineCore.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        static public extern bool InitializeTaskManager(int aMaxNumberOfTasks, int aMaxIdleTime, int aAffinityMask, out string aErrorMessage);

        [DllImport("FleetEngineCore.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        static public extern bool LoadNetworks(NetworkLoadProgressEvent aProgressEvent, out string aErrorMessage);

        [DllImport("FleetEngineCore.dll", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        static public extern bool FinalizeTaskManager();

        /// <summary>
        /// These private imports share names with the public wrappers below; overload resolution
        /// picks them by their extra out parameters.
        /// </summary>
        [DllImport("FleetEngineCore.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        static private extern bool StartTask(string aXML, out string aTaskId, out string aErrorMessage);

        [DllImport("FleetEngineCore.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        static public extern bool StopTask(string aTaskId, out string aErrorMessage);

        /// <summary>
        /// The [Out] out StatusInfo is copied by value from native memory, so StatusInfo's managed
        /// layout has to match the native structure.
        /// </summary>
        [DllImport("FleetEngineCore.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        static private extern bool GetStatus(string aTaskId, [Out] out StatusInfo aStatus, out string aErrorMessage);

        [DllImport("FleetEngineCore.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        static private extern bool GetResult(string aTaskId, out string aXML, out string aErrorMessage);

        /// <summary>
        /// Returns a pointer to a native array and its element count, which ExtractArray copies
        /// into managed structures.
        /// </summary>
        [DllImport("FleetEngineCore.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        static private extern bool GetStatusAll(out IntPtr aStatuses, out Int32 aSize, out string aErrorMessage);

        [DllImport("FleetEngineCore.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        static private extern bool StopAllTasks(out string aErrorMessage);

        /// <summary>
        /// The increment comes first in each wrapper, so calls count whether or not the native call
        /// succeeds.
        /// </summary>
        private static int _AccessCount = 0;

        public static int AccessCount { get { return _AccessCount; } }

        public static void LogInfo(string aMessage)
        {
            // Both level tags are padded to the same width, so INFO and ERROR lines align.
            LogMessage("INFO     : " + aMessage);
        }

        public static void LogError(string aMessage)
        {
            LogMessage("ERROR    : " + aMessage);
        }

        public static string StartTask(string aXML)
        {
            Interlocked.Increment(ref _AccessCount);
            string aTaskId;
            string aErrorMessage;
            if (!StartTask(aXML, out aTaskId, out aErrorMessage))
            {
                // A task id is never returned on failure; callers get an Exception whose message
                // joins a fixed prefix and the native text.
                throw new Exception("Error while executing StartTask. " + aErrorMessage);
            }
            return aTaskId;
        }

        public static bool StopTask(string aTaskId)
        {
            Interlocked.Increment(ref _AccessCount);
            string aErrorMessage;
            // When this returns, the value is always true, because a false result throws first.
            bool aResult = StopTask(aTaskId, out aErrorMessage);
            if (!aResult)
            {
                throw new Exception("Error while executing StopTask. " + (aErrorMessage != null ? aErrorMessage : ""));
            }
            return aResult;
        }

        public static StatusInfo GetStatus(string aTaskId)
        {
            Interlocked.Increment(ref _AccessCount);
            StatusInfo aStatus;
            string aErrorMessage;
            if (!GetStatus(aTaskId, out aStatus, out aErrorMessage))
            {
                throw new Exception("Error while executing GetStatus. " + aErrorMessage);
            }
            return aStatus;
        }

        /// <summary>
        /// Copies size structures laid end to end, advancing by Marshal.SizeOf(T) each time. With a
        /// 24-byte T and a size of 3, it reads at ptr, ptr+24 and ptr+48. A size of 0 gives an
        /// empty array without reading ptr.
        /// </summary>
        static T[] ExtractArray<T>(IntPtr ptr, int size)
        {
            var arr = new T[size];
            for (int i = 0; i < size; ++i)
            {
                arr[i] = (T)Marshal.PtrToStructure(ptr, typeof(T));
                // The pointer sum goes through ToInt32 or ToInt64 to match the process bitness;
                // any other pointer size throws.
                if (IntPtr.Size == 4)
                {
                    ptr = new IntPtr(ptr.ToInt32() + Marshal.SizeOf(typeof(T)));
                }
                else if (IntPtr.Size == 8)
                {
                    ptr = new IntPtr(ptr.ToInt64() + Marshal.SizeOf(typeof(T)));
                }
                else
                {
                    throw new Exception("Unexpected pointer size");
                }
            }
            return arr;
        }

        public static StatusInfo[] GetStatusAll()
        {
            Interlocked.Increment(ref _AccessCount);
            IntPtr aPtr;
            Int32 aSize;
            string aErrorMessage;
            if (!GetStatusAll(out aPtr, out aSize, out aErrorMessage))
            {
                throw new Exception("Error while executing GetStatusAll. " + aErrorMessage);
            }
            return ExtractArray<StatusInfo>(aPtr, aSize);
        }

        public static string GetResult(string aTaskId)
        {
            Interlocked.Increment(ref _AccessCount);
            string aXML;
            string aErrorMessage;
            if (!GetResult(aTaskId, out aXML, out aErrorMessage))
            {
                throw new Exception("Error while executing GetResult. " + aErrorMessage);
            }
            return aXML;
        }
    }
}
