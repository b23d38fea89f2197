// Stand-in for the engine's side of the framed pipe protocol the client libraries speak
// (002/src/IPC.cs, 009, 012): every frame is a 4-byte little-endian length and the payload;
// arguments are Int32/UInt32 (4 bytes), Boolean (1 byte), Double (8 bytes), String (Int32 count
// of UTF-16 code units, then the UTF-16LE bytes) and byte[] (Int32 length, then the bytes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EngineStandIn
{
    internal static class Wire
    {
        /// <summary>Reads one frame; null when the client closed the pipe.</summary>
        public static byte[] ReadFrame(Stream s)
        {
            byte[] len = new byte[4];
            if (!ReadFully(s, len, 4)) return null;
            int n = BitConverter.ToInt32(len, 0);
            if (n < 0) return null;
            byte[] payload = new byte[n];
            if (!ReadFully(s, payload, n)) return null;
            return payload;
        }

        public static void WriteFrame(Stream s, byte[] payload)
        {
            byte[] frame = new byte[payload.Length + 4];
            BitConverter.GetBytes(payload.Length).CopyTo(frame, 0);
            payload.CopyTo(frame, 4);
            s.Write(frame, 0, frame.Length);
            s.Flush();
        }

        public static bool ReadFully(Stream s, byte[] buf, int count)
        {
            int off = 0;
            while (off < count)
            {
                int r = s.Read(buf, off, count - off);
                if (r <= 0) return false;
                off += r;
            }
            return true;
        }
    }

    /// <summary>Reads the arguments of a received frame in the order the client sent them.</summary>
    internal sealed class WireReader
    {
        private readonly byte[] buf;
        public int Offset;

        public WireReader(byte[] frame, int offset = 0) { buf = frame; Offset = offset; }

        public int Remaining { get { return buf.Length - Offset; } }
        public byte[] Frame { get { return buf; } }

        public int Int32() { int v = BitConverter.ToInt32(buf, Offset); Offset += 4; return v; }
        public uint UInt32() { uint v = BitConverter.ToUInt32(buf, Offset); Offset += 4; return v; }
        public bool Bool() { bool v = buf[Offset] != 0; Offset += 1; return v; }
        public double Double() { double v = BitConverter.ToDouble(buf, Offset); Offset += 8; return v; }

        public string String()
        {
            int n = Int32();
            if (n <= 0) return string.Empty;
            string v = Encoding.Unicode.GetString(buf, Offset, n * 2);
            Offset += n * 2;
            return v;
        }

        public byte[] Bytes()
        {
            int n = Int32();
            if (n <= 0) return new byte[0];
            byte[] v = new byte[n];
            Buffer.BlockCopy(buf, Offset, v, 0, n);
            Offset += n;
            return v;
        }

        /// <summary>The unread rest of the frame (an argument kept as raw bytes).</summary>
        public byte[] Rest()
        {
            byte[] v = new byte[Remaining];
            Buffer.BlockCopy(buf, Offset, v, 0, v.Length);
            Offset = buf.Length;
            return v;
        }
    }

    /// <summary>Builds a frame payload in the client's encoding.</summary>
    internal sealed class WireWriter
    {
        private readonly List<byte> buf = new List<byte>();

        public WireWriter Int32(int v) { buf.AddRange(BitConverter.GetBytes(v)); return this; }
        public WireWriter UInt32(uint v) { buf.AddRange(BitConverter.GetBytes(v)); return this; }
        public WireWriter Bool(bool v) { buf.Add(v ? (byte)1 : (byte)0); return this; }
        public WireWriter Double(double v) { buf.AddRange(BitConverter.GetBytes(v)); return this; }

        public WireWriter String(string v)
        {
            v = v ?? string.Empty;
            Int32(v.Length);
            buf.AddRange(Encoding.Unicode.GetBytes(v));
            return this;
        }

        public WireWriter Bytes(byte[] v)
        {
            v = v ?? new byte[0];
            Int32(v.Length);
            buf.AddRange(v);
            return this;
        }

        /// <summary>Appends raw bytes as they are (a stored argument sent back unchanged).</summary>
        public WireWriter Raw(byte[] v) { buf.AddRange(v); return this; }

        public byte[] ToArray() { return buf.ToArray(); }

        public void SendOn(Stream s) { Wire.WriteFrame(s, buf.ToArray()); }
    }
}
