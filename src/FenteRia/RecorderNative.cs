/*
 * Unmanaged-memory helpers for a recorder: a FIFO of fixed-size items passed from a filling side
 * to a consuming side, a history that keeps the newest N items, a writer for .bsi clip files, and
 * a meter of this process's CPU share. Each struct is allocated with AllocHGlobal by its static
 * Create, used through its pointer, and must be released by its Destroy or Close. A FIFO producer
 * calls InPtr, fills the item, then InDone. Its consumer calls OutPtr, uses the item, then
 * OutDone. The waiting count is the only field both sides write. Frames reach a clip through
 * WriteFrame, which appends a time stamp and the pixels after the header and palette that Create
 * wrote.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace FenteRia
{
    /// <summary>
    /// FIFO of equal-size image items in unmanaged memory between the grab loop and the display loop.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct C_BV_CyUSB_ImageStreamRingBuffer
    {
        /// <summary>
        /// Number of slots; every index wraps modulo this value, so it must be above zero.
        /// </summary>
        public Int32 m_i32ItemCount;
        public Int32 m_i32ItemSize;
        public Int32 m_i32OutIndex;
        /// <summary>
        /// Both sides touch this count, so it is read with Volatile and changed with Interlocked.
        /// m_i32InIndex is moved only by InDone and m_i32OutIndex only by OutDone.
        /// </summary>
        public Int32 m_i32FullCount;       // items waiting
        public Int32 m_i32InIndex;
        public Byte* m_pBuffer;

        public static C_BV_CyUSB_ImageStreamRingBuffer* Create(Int32 i32ItemCount, Int32 i32ItemSize)
        {
            C_BV_CyUSB_ImageStreamRingBuffer* p = (C_BV_CyUSB_ImageStreamRingBuffer*)Marshal.AllocHGlobal(sizeof(C_BV_CyUSB_ImageStreamRingBuffer));
            p->m_i32ItemCount = i32ItemCount;
            p->m_i32ItemSize = i32ItemSize;
            p->m_i32OutIndex = 0;
            p->m_i32FullCount = 0;
            p->m_i32InIndex = 0;
            // The size is multiplied as Int64 so that, for example, 1000 items of 4,000,000 bytes
            // (4,000,000,000) does not wrap Int32 before the allocation.
            p->m_pBuffer = (Byte*)Marshal.AllocHGlobal((IntPtr)((Int64)i32ItemCount * i32ItemSize));
            return p;
        }
        public static void Destroy(C_BV_CyUSB_ImageStreamRingBuffer* p)
        {
            // The item block is freed first because its pointer is read from the struct freed
            // next.
            Marshal.FreeHGlobal((IntPtr)p->m_pBuffer);
            Marshal.FreeHGlobal((IntPtr)p);
        }

        /// <summary>the item to fill next, null when all are waiting</summary>
        public Byte* InPtr()
        {
            // When the count reaches ItemCount every slot is waiting; the caller gets null and
            // must not call InDone.
            if (Volatile.Read(ref m_i32FullCount) >= m_i32ItemCount)
            {
                return null;
            }
            return m_pBuffer + (Int64)m_i32InIndex * m_i32ItemSize;
        }
        /// <summary>the item InPtr gave is filled</summary>
        public void InDone()
        {
            // The index moves before the count is raised, so the slot becomes waiting only as the
            // last step. For example, with 3 items, in index 2 wraps to 0.
            m_i32InIndex = (m_i32InIndex + 1) % m_i32ItemCount;
            Interlocked.Increment(ref m_i32FullCount);
        }
        /// <summary>the oldest item waiting, null when none</summary>
        public Byte* OutPtr()
        {
            // At count 0, OutPtr returns null and the consumer has nothing to read.
            if (Volatile.Read(ref m_i32FullCount) <= 0)
            {
                return null;
            }
            return m_pBuffer + (Int64)m_i32OutIndex * m_i32ItemSize;
        }
        /// <summary>the oldest item is used up</summary>
        public void OutDone()
        {
            // On an empty FIFO this does nothing, so an extra call cannot move the out index past
            // the in index.
            if (Volatile.Read(ref m_i32FullCount) > 0)
            {
                m_i32OutIndex = (m_i32OutIndex + 1) % m_i32ItemCount;
                Interlocked.Decrement(ref m_i32FullCount);
            }
        }
    }

    /// <summary>the recording history: the last m_i32ItemCount items, the oldest overwritten first</summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct C_MtLargeMemRingBuffer
    {
        public Int32 m_i32ItemCount;
        public Int32 m_i32ItemSize;
        public Int32 m_i32InIndex;
        public Int32 m_i32FullCount;
        public Byte* m_pBuffer;

        public static C_MtLargeMemRingBuffer* Create(Int32 i32ItemCount, Int32 i32ItemSize)
        {
            C_MtLargeMemRingBuffer* p = (C_MtLargeMemRingBuffer*)Marshal.AllocHGlobal(sizeof(C_MtLargeMemRingBuffer));
            p->m_i32ItemCount = i32ItemCount;
            p->m_i32ItemSize = i32ItemSize;
            p->m_i32InIndex = 0;
            p->m_i32FullCount = 0;
            p->m_pBuffer = (Byte*)Marshal.AllocHGlobal((IntPtr)((Int64)i32ItemCount * i32ItemSize));
            return p;
        }
        public static void Destroy(C_MtLargeMemRingBuffer* p)
        {
            Marshal.FreeHGlobal((IntPtr)p->m_pBuffer);
            Marshal.FreeHGlobal((IntPtr)p);
        }

        /// <summary>
        /// Copies one whole item into the slot at InIndex; once the history is full, that slot
        /// holds the oldest item, which is overwritten.
        /// </summary>
        public void Push(Byte* pItem)
        {
            Buffer.MemoryCopy(pItem, m_pBuffer + (Int64)m_i32InIndex * m_i32ItemSize, m_i32ItemSize, m_i32ItemSize);
            m_i32InIndex = (m_i32InIndex + 1) % m_i32ItemCount;
            // The count stops at ItemCount, so GetItem's oldest position is right both while
            // filling and after wrapping.
            if (m_i32FullCount < m_i32ItemCount)
            {
                m_i32FullCount++;
            }
        }
        /// <summary>the i-th oldest item kept</summary>
        public Byte* GetItem(Int32 i32Index)
        {
            // With 4 slots, in index 1 and count 4, the oldest is (1-4+4)%4 = 1. With in index 2
            // and count 2, it is 0. Adding ItemCount keeps the left side from going negative.
            Int32 i32Oldest = (m_i32InIndex - m_i32FullCount + m_i32ItemCount) % m_i32ItemCount;
            return m_pBuffer + (Int64)((i32Oldest + i32Index) % m_i32ItemCount) * m_i32ItemSize;
        }
    }

    /// <summary>
    /// writer of a .bsi clip: a header of width, height, colour id, palette count, frame rate (double),
    /// frame count and a reserved int; the palette (B, G, R, 0 each); then per frame its time stamp (ulong,
    /// micro second) and its pixels
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct C_RawImageVideoFile
    {
        /// <summary>
        /// A GCHandle keeps the FileStream reachable from this struct in unmanaged memory; Close
        /// frees it.
        /// </summary>
        public IntPtr m_hFile;             // GCHandle of the FileStream
        public Int32 m_i32ImageSize;       // bytes of the pixels of one frame

        public static C_RawImageVideoFile* Create(String strFile, Int32 i32Width, Int32 i32Height, UInt32 u32ColorID,
                                                  UInt32 u32PaletteCount, Double dFrameRate, Int32 i32FrameCount)
        {
            FileStream file = new FileStream(strFile, FileMode.Create, FileAccess.Write);
            BinaryWriter writer = new BinaryWriter(file);
            writer.Write(i32Width);
            writer.Write(i32Height);
            writer.Write(u32ColorID);
            writer.Write(u32PaletteCount);
            writer.Write(dFrameRate);
            writer.Write(i32FrameCount);
            // The reserved Int32 brings the header to 4×4+8+4+4 = 32 bytes, the size the reader
            // skips.
            writer.Write((Int32)0);
            for (UInt32 i = 0; i < u32PaletteCount; i++)
            {
                // A grey ramp from 0 to 255. With 16 entries, level = i×255/15 = i×17. With one
                // entry, Math.Max keeps the divisor at 1 and the level is 0.
                Byte level = (Byte)(i * 255 / Math.Max(1, u32PaletteCount - 1));
                writer.Write(new Byte[] { level, level, level, 0 });
            }
            // Pushes the header through the writer to the file before WriteFrame writes to the
            // FileStream directly.
            writer.Flush();

            C_RawImageVideoFile* p = (C_RawImageVideoFile*)Marshal.AllocHGlobal(sizeof(C_RawImageVideoFile));
            p->m_hFile = GCHandle.ToIntPtr(GCHandle.Alloc(file));
            // Colour id 0 gives one byte per pixel and any other id three; for example, 640×480
            // colour gives 921,600 bytes.
            p->m_i32ImageSize = i32Width * i32Height * ((0 == u32ColorID) ? 1 : 3);
            return p;
        }
        public void WriteFrame(Byte* pImage, UInt64 u64TimeStamp)
        {
            FileStream file = (FileStream)GCHandle.FromIntPtr(m_hFile).Target;
            // BitConverter uses the machine byte order, the same order the reader decodes with.
            Byte[] stamp = BitConverter.GetBytes(u64TimeStamp);
            file.Write(stamp, 0, stamp.Length);
            // Copies exactly m_i32ImageSize bytes starting at pImage.
            using (UnmanagedMemoryStream image = new UnmanagedMemoryStream(pImage, m_i32ImageSize))
            {
                image.CopyTo(file);
            }
        }
        public static void Close(C_RawImageVideoFile* p)
        {
            // Disposing the stream writes out and closes the file; the handle and then the struct
            // are freed, so p must not be used afterwards.
            GCHandle handle = GCHandle.FromIntPtr(p->m_hFile);
            ((FileStream)handle.Target).Dispose();
            handle.Free();
            Marshal.FreeHGlobal((IntPtr)p);
        }
    }

    /// <summary>the share of all processors this process used between two calls of GetUsage</summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct CpuUsage
    {
        public Int64 m_i64LastWallTicks;
        public Int64 m_i64LastCpuTicks;

        public static CpuUsage* Create()
        {
            CpuUsage* p = (CpuUsage*)Marshal.AllocHGlobal(sizeof(CpuUsage));
            // Create records the starting point, so the first GetUsage measures from creation.
            p->m_i64LastWallTicks = DateTime.UtcNow.Ticks;
            p->m_i64LastCpuTicks = Process.GetCurrentProcess().TotalProcessorTime.Ticks;
            return p;
        }
        public static void Destroy(CpuUsage* p)
        {
            Marshal.FreeHGlobal((IntPtr)p);
        }

        /// <summary>percent, 0..100</summary>
        public Int32 GetUsage()
        {
            Int64 i64Wall = DateTime.UtcNow.Ticks;
            Int64 i64Cpu = Process.GetCurrentProcess().TotalProcessorTime.Ticks;
            // Wall time is multiplied by the processor count, giving 100 at all cores busy. One
            // second on 4 processors, with one second of CPU time, gives 1×100/4 = 25.
            Int64 i64WallDiff = (i64Wall - m_i64LastWallTicks) * Environment.ProcessorCount;
            Int32 i32Usage = (0 < i64WallDiff) ? (Int32)((i64Cpu - m_i64LastCpuTicks) * 100 / i64WallDiff) : 0;
            m_i64LastWallTicks = i64Wall;
            m_i64LastCpuTicks = i64Cpu;
            // Clamped to 0..100; the current readings become the base of the next call.
            return Math.Max(0, Math.Min(100, i32Usage));
        }
    }

    /// <summary>Win32 functions</summary>
    public static class NativeMethods
    {
        /// <summary>
        /// PostMessageW queues the message and returns without waiting; a nonzero result means it
        /// was queued.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern Int32 PostMessageW(IntPtr hWnd, UInt32 Msg, UInt32 wParam, Int32 lParam);
    }
}
