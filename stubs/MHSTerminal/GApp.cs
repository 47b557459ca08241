// Stand-in for the MHSTerminal application shell (GApp, GEnv, Win32), written for this project.
// RadioNetworkEditor's Main calls GApp.Run(args) first and then runs its own MainForm,
// so Run only sets up the shell state (the named global mutex) and returns at once.
// No terminal sessions exist here, so closing, saving and terminating have nothing to do.
using System;
using System.Collections.Generic;
using System.Threading;

namespace MHSTerminal
{
    public static class GApp
    {
        /// <summary>Handle of the named global mutex created by Run; released by Win32.CloseHandle.</summary>
        public static IntPtr _globalMutex;
        /// <summary>When true, the caller skips SaveEnvironment.</summary>
        public static bool _closeWithoutSave;
        public static readonly GlobalCommandTarget GlobalCommandTarget = new GlobalCommandTarget();

        /// <summary>Creates the global mutex and returns; it starts no message loop.</summary>
        public static void Run(string[] args)
        {
            if (_globalMutex != IntPtr.Zero) return;
            bool createdNew;
            var mutex = new Mutex(false, "MHSTerminalGlobalMutex", out createdNew);
            _globalMutex = Win32.Register(mutex);
        }

        /// <summary>The shell keeps no settings of its own, so there is nothing to write.</summary>
        public static void SaveEnvironment() { }
    }

    public class GlobalCommandTarget
    {
        /// <summary>Closes all terminal sessions; the stand-in never opens any.</summary>
        public void CloseAll() { }
    }

    public static class GEnv
    {
        /// <summary>Ends the terminal environment; the stand-in holds no connections or threads.</summary>
        public static void Terminate() { }
    }

    public static class Win32
    {
        static readonly Dictionary<IntPtr, WaitHandle> handles = new Dictionary<IntPtr, WaitHandle>();

        internal static IntPtr Register(WaitHandle h)
        {
            IntPtr p = h.SafeWaitHandle.DangerousGetHandle();
            lock (handles) handles[p] = h;
            return p;
        }

        /// <summary>Closes a handle obtained from this shell (the global mutex).</summary>
        public static bool CloseHandle(IntPtr handle)
        {
            WaitHandle h;
            lock (handles)
            {
                if (!handles.TryGetValue(handle, out h)) return false;
                handles.Remove(handle);
            }
            h.Dispose();
            if (handle == GApp._globalMutex) GApp._globalMutex = IntPtr.Zero;
            return true;
        }
    }
}
