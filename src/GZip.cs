/*
 * Compresses byte arrays into a stream or array in gzip format and back, optionally in chunks that
 * report progress through the static Status event. Both directions share the static FireEvents and
 * Chunk settings. When FireEvents is set, data moves through a loop of Chunk-sized writes or
 * reads, and before each step StatusEventHandler passes the totals to subscribers and pumps the
 * Windows message queue. Decompress takes its expected length from UncompressedLength, which reads
 * the gzip trailer and puts the stream position back, so it must run before the GZipStream starts
 * reading.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;

namespace WOL
{
    public class GZip
    {
        /// <summary>
        /// When true, Compress and Decompress work in Chunk-sized steps and raise Status before
        /// each one; when false, all data goes through in one call.
        /// </summary>
        public static bool FireEvents = false;
        /// <summary>
        /// Chunk size in bytes for the event loops; any value below 1 is used as 1 there.
        /// </summary>
        public static int Chunk = 4096;

        public delegate void StatusEvent(int total, int current, int progress, string text);
        /// <summary>
        /// Holds the Status subscribers so StatusEventHandler can invoke them directly.
        /// </summary>
        private static StatusEvent s = null;

        public static void Compress(Stream io, byte[] data)
        {
            // Null, unwritable, null or empty input returns without writing anything, so the
            // stream is left open.
            if (io == null) { return; }
            if (!io.CanWrite) { return; }
            if (data == null) { return; }
            if (data.Length == 0) { return; }
            GZipStream os = new GZipStream(io, CompressionMode.Compress);
            if (FireEvents)
            {
                int p = 0;
                int cl = Chunk;
                if (cl < 1) { cl = 1; }
                int tCl = 0;
                while (true)
                {
                    // The last pass takes whatever is left; if the length is a multiple of the
                    // chunk, one more pass writes 0 bytes and then stops, e.g. 8192 bytes with
                    // Chunk 4096 write 4096, 4096, 0.
                    if (p + cl > data.Length) { tCl = data.Length - p; } else { tCl = cl; }
                    StatusEventHandler(data.Length, p + tCl + 1, "GZIP compressing...");
                    os.Write(data, p, tCl);
                    p += tCl;
                    if (tCl < cl) { break; }
                }
            }
            else
            {
                os.Write(data, 0, data.Length);
            }
            // Closing the GZipStream writes the gzip trailer and also closes io.
            os.Close();
        }
        public static void Compress(byte[] data, ref byte[] target)
        {
            MemoryStream io = new MemoryStream();
            Compress(io, data);
            // MemoryStream.ToArray still works after io was closed; on null or empty data target
            // becomes an empty array.
            target = io.ToArray();
        }
        public static byte[] Decompress(Stream io)
        {
            if (io == null) { return new byte[] { } ; }
            if (!io.CanRead) { return new byte[] { }; }
            if (io.Length == io.Position + 1) { return new byte[] { }; }
            // Read before the GZipStream is made, since UncompressedLength seeks to the end and
            // then back to the current position.
            System.Int32 ol = UncompressedLength(io);
            GZipStream ius = new GZipStream(io, CompressionMode.Decompress);
            byte[] buffer;
            if (FireEvents)
            {
                MemoryStream obms = new MemoryStream();
                int p = 0;
                int cl = Chunk;
                if (cl < 1) { cl = 1; }
                buffer = new byte[cl];
                int tCl = 0;
                while (true)
                {
                    // Progress is reported before each read with the position the read will reach;
                    // ol is used only here, as the output grows in obms to its real length.
                    StatusEventHandler(ol, p + cl + 1, "GZIP decompressing...");
                    tCl = ius.Read(buffer, 0, cl);
                    obms.Write(buffer, 0, tCl);
                    p += tCl;
                    // A read may give less than a chunk before the end; only 0 marks the end.
                    if (tCl < 1) { break; }
                }
                ius.Close();
                obms.Close();
                return obms.ToArray();
            }
            else
            {
                // The result is exactly as long as the trailer value, so this path takes its size
                // from that value alone.
                buffer = new byte[ol];
                // A read may give less than asked for, so reading goes on until the buffer is full.
                int r = 0;
                int n;
                while (r < buffer.Length && (n = ius.Read(buffer, r, buffer.Length - r)) > 0) { r += n; }
                ius.Close();
                return buffer;
            }
        }
        public static byte[] Decompress(byte[] data)
        {
            return Decompress(new MemoryStream(data));
        }

        /// <summary>
        /// Reads the last 4 Bytes of a gzip stream. Thats the Information, how long the Stream was really.
        /// </summary>
        /// <param name="io"></param>
        /// <returns></returns>
        public static int UncompressedLength(Stream io)
        {
            if (io == null) { return 0; }
            if (!io.CanRead) { return 0; }
            // Streams shorter than 5 bytes give 0, as do null or unreadable streams.
            if (io.Length < 5) { return 0; }
            int p = (int)io.Position;
            io.Position = io.Length - 4;
            byte[] b = new byte[4];
            io.Read(b, 0, 4);
            io.Position = p;
            // BitConverter reads in machine byte order, which matches the gzip trailer's
            // little-endian length on little-endian machines.
            return BitConverter.ToInt32(b, 0);
        }
        /// <summary>
        /// Reads the last 4 Bytes of a gzip stream. Thats the Information, how long the Stream was really.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static int UncompressedLength(byte[] data)
        {
            if (data == null) { return 0; }
            if (data.Length < 5) { return 0; }
            return BitConverter.ToInt32(data, data.Length - 4);
        }

        /// <summary>
        /// Custom accessors store handlers in s.
        /// </summary>
        public static event StatusEvent Status
        {
            add { s += value; }
            remove { s -= value; }
        }
        private static void StatusEventHandler(int total, int current, string text)
        {
            if (s != null)
            {
                // Below 200 KiB no progress is shown: subscribers get one call of (-1, -1, -1, "")
                // on the first chunk only, where current is at most Chunk + 1.
                if (total < 200 * 1024)
                {
                    if (current <= Chunk + 1)
                    {
                    s(-1, -1, -1, "");
                }
                }
                else
                {
                if (current < 0) { current = 0; }
                if (current > total) { current = total; }
                // Percent is rounded up, e.g. current 4097 of total 409600 gives 1.0002 and so 2.
                s(total, current, (int)Math.Ceiling((double)current / total * 100.0), text);
            }
                // Lets the UI repaint between chunks; runs only when someone has subscribed.
                Application.DoEvents();
            }
        }

    }
}
