// Stand-in for java.nio.ByteBuffer as Xamarin.Android binds it (Java.Nio.ByteBuffer): the byte buffers that
// PlatformSpec moves pixels through between Bitmap and Texture2D. A direct buffer is native memory whose address
// GetDirectBufferAddress gives; a wrapped buffer reads and writes the wrapped array. Only the members PlatformSpec calls.
using System;
using System.Runtime.InteropServices;

namespace Java.Nio
{
    /// <summary>
    /// A byte buffer with Java's position, limit and capacity: relative reads and writes start at the position and move it.
    /// </summary>
    public class ByteBuffer : IDisposable
    {
        #region Fields

        private IntPtr address;
        private byte[] array;
        private int capacity;
        private int position;
        private int limit;

        #endregion

        #region Creation

        private ByteBuffer(IntPtr address, byte[] array, int capacity)
        {
            this.address = address;
            this.array = array;
            this.capacity = capacity;
            this.limit = capacity;
        }

        /// <summary>
        /// A direct buffer of capacity bytes in native memory, all zero, position 0, limit = capacity.
        /// </summary>
        public static ByteBuffer AllocateDirect(int capacity)
        {
            IntPtr memory = Marshal.AllocHGlobal(Math.Max(capacity, 1));
            unsafe
            {
                new Span<byte>((void*)memory, capacity).Clear();
            }
            return new ByteBuffer(memory, null, capacity);
        }

        /// <summary>
        /// A buffer over the array itself (not a copy): writes through the buffer change the array.
        /// </summary>
        public static ByteBuffer Wrap(byte[] array)
        {
            return new ByteBuffer(IntPtr.Zero, array, array.Length);
        }

        #endregion

        #region Position and limit

        public int Capacity()
        {
            return capacity;
        }

        /// <summary>
        /// Sets the position, which must lie between 0 and the limit.
        /// </summary>
        public ByteBuffer Position(int newPosition)
        {
            if (newPosition < 0 || newPosition > limit)
                throw new ArgumentException("newPosition > limit: (" + newPosition + " > " + limit + ")");
            position = newPosition;
            return this;
        }

        /// <summary>
        /// Position back to 0; the limit stays.
        /// </summary>
        public ByteBuffer Rewind()
        {
            position = 0;
            return this;
        }

        /// <summary>
        /// The limit becomes the position and the position 0, so what was written can be read.
        /// </summary>
        public ByteBuffer Flip()
        {
            limit = position;
            position = 0;
            return this;
        }

        internal int Remaining
        {
            get { return limit - position; }
        }

        #endregion

        #region Reads and writes

        /// <summary>
        /// Copies every remaining byte of src into this buffer at its position; both positions move on.
        /// </summary>
        public ByteBuffer Put(ByteBuffer src)
        {
            int count = src.Remaining;
            if (count > Remaining)
                throw new InvalidOperationException("BufferOverflowException");
            src.Span(src.position, count).CopyTo(Span(position, count));
            src.position += count;
            position += count;
            return this;
        }

        /// <summary>
        /// Copies length bytes from the position into dst at offset; the position moves on.
        /// </summary>
        public ByteBuffer Get(byte[] dst, int offset, int length)
        {
            if (length > Remaining)
                throw new InvalidOperationException("BufferUnderflowException");
            Span(position, length).CopyTo(new Span<byte>(dst, offset, length));
            position += length;
            return this;
        }

        /// <summary>
        /// Writes the bytes at the position and moves it on (Bitmap.CopyPixelsToBuffer).
        /// </summary>
        internal void PutBytes(ReadOnlySpan<byte> bytes)
        {
            if (bytes.Length > Remaining)
                throw new InvalidOperationException("Buffer not large enough for pixels");
            bytes.CopyTo(Span(position, bytes.Length));
            position += bytes.Length;
        }

        /// <summary>
        /// Reads bytes from the position into dst and moves it on (Bitmap.CopyPixelsFromBuffer).
        /// </summary>
        internal void GetBytes(Span<byte> dst)
        {
            if (dst.Length > Remaining)
                throw new InvalidOperationException("Buffer not large enough for pixels");
            Span(position, dst.Length).CopyTo(dst);
            position += dst.Length;
        }

        private Span<byte> Span(int start, int length)
        {
            if (array != null)
                return new Span<byte>(array, start, length);
            if (address == IntPtr.Zero)
                throw new ObjectDisposedException("ByteBuffer");
            unsafe
            {
                return new Span<byte>((byte*)address + start, length);
            }
        }

        /// <summary>
        /// The address of a direct buffer's memory; IntPtr.Zero for a wrapped array.
        /// </summary>
        public IntPtr GetDirectBufferAddress()
        {
            return address;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Frees a direct buffer's memory (the garbage collector does it otherwise, as Java's does).
        /// </summary>
        public void Dispose()
        {
            Free();
            GC.SuppressFinalize(this);
        }

        ~ByteBuffer()
        {
            Free();
        }

        private void Free()
        {
            if (address != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(address);
                address = IntPtr.Zero;
            }
        }

        #endregion
    }
}
