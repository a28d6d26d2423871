/*
 * Writes and reads a framed block at the start of a view stream from Ho, with each access placed
 * between C() and c(). WriteData clamps offset and count to the array, then writes a flag byte of
 * 1, a four-byte count and the payload. ReadState reads only the first byte and returns true when
 * it is 0. It returns false when Ho is null, when the view is empty, and straight after any
 * WriteData.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.MemoryMappedFiles;
using System.IO;
using StringTable;


public class SharedMemoryBuffer : MappedViewBase
{
    private const string vk = "SdMmfItem";

    public SharedMemoryBuffer(bool isSender, bool isMmfOwner, int size, int timeoutMs) : base(isSender, isMmfOwner, size, timeoutMs)
    {
    }

    public bool ReadState()
    {
        bool result = false;

        C(); // mutex lock
        if (Ho != null)
        {
            using (var stream = Ho.CreateViewStream())
            {
                if (stream.Length > 0) // mmf not empty
                {
                    BinaryReader reader = new BinaryReader(stream);
                    result = reader.ReadByte() == 0;
                }
            }
        }
        c(); // mutex release

        return result;
    }

    /// <summary>
    /// Example with a 10-byte array: offset 12 and count -1 become offset 9 and count 1, while
    /// offset -3 and count 20 become offset 0 and count 10.
    /// </summary>
    public void WriteData(byte[] data, int offset = 0, int count = -1)
    {
        if (data == null)
        {
            data = new byte[1];
            offset = 0;
            count = 1;
        }
        else
        {
            if (offset < 0)
            {
                offset = 0;
            }
            else if (offset > data.Length - 1)
            {
                // Math.Max keeps an empty array at offset 0. Count then becomes 0, giving a 5-byte
                // block with no payload.
                offset = Math.Max(data.Length - 1, 0);
            }

            if (count < 0 || count > data.Length - offset)
            {
                count = data.Length - offset;
            }
        }

        // A block larger than Hp is only logged. This check runs before C(), so the early return
        // leaves the C()/c() pair unbalanced at no point.
        int blockSize = count + 5; // one bool and byte count

        if (blockSize > Hp)
        {
            LogFacade.LogTrace(StringPool.GetString28());
            return;
        }


        C(); // mutex() lock
        if (Ho == null)
        {
            LogFacade.LogTrace(StringPool.GetString29(), StringPool.GetString30());
        }
        else
        {
            using (var stream = Ho.CreateViewStream())
            {

                // COMPOSE block
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(new byte[] { 1 }); // has data flag
                // BitConverter uses the machine's byte order, so the count must be decoded the
                // same way.
                writer.Write(BitConverter.GetBytes(count), 0, 4);
                writer.Write(data, offset, count);
            }

        }
        c(); // mutex release
    }

    protected override void ResetState()
    {

    }
}
