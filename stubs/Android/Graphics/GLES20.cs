// Stand-in for android.opengl.GLES20 as Xamarin.Android binds it (Android.Opengl.GLES20): the GL queries PlatformSpec
// makes to learn the GPU. They call the real OpenGL of the game's context (libGL.so.1, which SDL2 opens for the
// DesktopGL window too), so they answer on the game thread, where that context is current.
// Only the members PlatformSpec calls.
using System;
using System.Runtime.InteropServices;

namespace Android.Opengl
{
    public static class GLES20
    {
        public const int GlVendor = 0x1F00;
        public const int GlRenderer = 0x1F01;
        public const int GlMaxTextureSize = 0x0D33;

        [DllImport("libGL.so.1", EntryPoint = "glGetString")]
        private static extern IntPtr NativeGetString(int name);

        [DllImport("libGL.so.1", EntryPoint = "glGetIntegerv")]
        private static extern unsafe void NativeGetIntegerv(int pname, int* data);

        /// <summary>
        /// The GL string (such as the renderer's name); null when no GL context is current on this thread.
        /// </summary>
        public static string GlGetString(int name)
        {
            return Marshal.PtrToStringAnsi(NativeGetString(name));
        }

        /// <summary>
        /// Writes the value(s) of pname into parameters from offset on.
        /// </summary>
        public static unsafe void GlGetIntegerv(int pname, int[] parameters, int offset)
        {
            fixed (int* target = &parameters[offset])
            {
                NativeGetIntegerv(pname, target);
            }
        }
    }
}
