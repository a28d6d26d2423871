using System;
using System.IO;
using System.Text;

namespace GalroLio.Common
{
    /// <summary>
    /// Writes the binary messages of the loopback and relay protocols (little-endian). A string is its
    /// UTF-8 bytes after a length prefix whose width the caller gives as typeof(byte|short|int); null is
    /// written as empty.
    /// </summary>
    public class MessageWriter
    {
        private readonly MemoryStream stream = new MemoryStream();
        private readonly BinaryWriter writer;

        public MessageWriter()
        {
            writer = new BinaryWriter(stream, Encoding.UTF8);
        }

        public void WriteBytes(byte[] value, Type prefix)
        {
            value = value ?? new byte[0];
            if (prefix == typeof(byte)) writer.Write(checked((byte)value.Length));
            else if (prefix == typeof(short)) writer.Write(checked((short)value.Length));
            else writer.Write(value.Length);
            writer.Write(value);
        }

        public void WriteString(string value, Type prefix) => WriteBytes(Encoding.UTF8.GetBytes(value ?? string.Empty), prefix);
        public void WriteBoolean(bool value) => writer.Write(value);
        public void WriteByte(byte value) => writer.Write(value);
        public void WriteInt16(short value) => writer.Write(value);
        public void WriteInt32(int value) => writer.Write(value);
        public void WriteInt64(long value) => writer.Write(value);
        public byte[] ToArray() { writer.Flush(); return stream.ToArray(); }
    }

    /// <summary>Reads what <see cref="MessageWriter"/> wrote.</summary>
    public class MessageReader
    {
        private readonly BinaryReader reader;
        private readonly long length;

        public MessageReader(byte[] buffer)
        {
            buffer = buffer ?? new byte[0];
            length = buffer.Length;
            reader = new BinaryReader(new MemoryStream(buffer), Encoding.UTF8);
        }

        public byte[] ReadBytes(Type prefix)
        {
            int count = prefix == typeof(byte) ? reader.ReadByte() : prefix == typeof(short) ? reader.ReadInt16() : reader.ReadInt32();
            byte[] value = reader.ReadBytes(count);
            if (value.Length != count)
                throw new EndOfStreamException();
            return value;
        }

        public string ReadString(Type prefix) => Encoding.UTF8.GetString(ReadBytes(prefix));
        public bool ReadBoolean() => reader.ReadBoolean();
        public byte ReadByte() => reader.ReadByte();
        public short ReadInt16() => reader.ReadInt16();
        public int ReadInt32() => reader.ReadInt32();
        public long ReadInt64() => reader.ReadInt64();

        /// <summary>Whether at least count more bytes are there.</summary>
        public bool HasMore(int count) => length - reader.BaseStream.Position >= count;
    }
}
