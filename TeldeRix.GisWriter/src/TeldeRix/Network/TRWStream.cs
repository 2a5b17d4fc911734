/*
 * Subclasses supply Seek, Read, Write, SetSize and line I/O; this base derives Position and Size
 * from Seek and adds fixed-width typed readers and writers. Every typed read or write passes
 * through ReadBuffer or WriteBuffer, which throw EReadError or EWriteError when fewer bytes move
 * than requested. Values are converted with BitConverter, so byte order follows the running
 * machine.
 */
using System;
using System.IO;
using System.Text;

namespace TeldeRix.Network;

public abstract class TRWStream : IDisposable
{
	/// <summary>Holds the text writer of an open output file.</summary>
	internal sealed class StreamState
	{
		internal Resources.TextLogWriter Writer;
	}

	internal StreamReader reader;

	internal bool ownsWrappedStream;

	internal bool ownsInnerStream;

	public TRWStream()
	{
	}

	/// <summary>
	/// Getting seeks zero bytes from the current spot to learn the offset; setting seeks absolutely
	/// from the start.
	/// </summary>
	public long Position
	{
		get
		{
			return SeekCurrent();
		}
		set
		{
			SeekSet(value);
		}
	}

	public long Size
	{
		get
		{
			return GetSize();
		}
		set
		{
			SetSize(value);
		}
	}

	private long SeekCurrent()
	{
		return Seek(0L, SeekOrigin.Current);
	}

	private void SeekSet(long ASetPos)
	{
		Seek(ASetPos, SeekOrigin.Begin);
	}

	private long GetSize()
	{
		// The saved position is restored after seeking to the end, so reading Size leaves the
		// stream where it was: at offset 10 in a 100-byte stream it returns 100 and returns to 10.
		long position = SeekCurrent();
		long result = Seek(0L, SeekOrigin.End);
		SeekSet(position);
		return result;
	}

	protected internal abstract string ReadLine();

	protected internal abstract void WriteLine(string Value);

	public abstract long Seek(long Offset, SeekOrigin Origin);

	public long Seek(long Offset, int Origin)
	{
		// The integer maps onto SeekOrigin: 0 is Begin, 1 Current, 2 End.
		return Seek(Offset, (SeekOrigin)Origin);
	}

	protected abstract void SetSize(long NewSize);

	/// <summary>
	/// The buffer is passed by reference, so an implementation may replace the array.
	/// </summary>
	public abstract int Read(ref byte[] Buffer, int Count);

	public void ReadBuffer(ref byte[] Buffer, int Count)
	{
		// A zero count never calls Read; any short read throws instead of returning partial data.
		if (Count != 0 && Read(ref Buffer, Count) != Count)
		{
			throw new EReadError(TRWBufferedStream.DecodeString(null, 7, 2024578806, 14L));
		}
	}

	public abstract int Write(byte[] Buffer, int Count);

	public void WriteBuffer(byte[] Buffer, int Count)
	{
		if (Count != 0 && Write(Buffer, Count) != Count)
		{
			throw new EWriteError(StringTable.DecodeString(null, 3, 1670735633));
		}
	}

	public long CopyFrom(TRWStream Source, long Count)
	{
		long size;
		// A zero count means copy the whole source, so it is rewound first; otherwise Count bytes
		// are taken from the source's current position.
		if (Count == 0L)
		{
			Source.Position = 0L;
			size = Source.Size;
		}
		else
		{
			size = Count;
		}
		// The whole copy is held in one array and the size is cast to int.
		byte[] array = new byte[(int)size];
		Source.ReadBuffer(ref array, (int)size);
		WriteBuffer(array, (int)size);
		return size;
	}

	public void WriteByte(byte AValue)
	{
		byte[] Buffer = new byte[1];
		Buffer[0] = AValue;
		WriteBuffer(Buffer, 1);
	}

	public void WriteUInt16(ushort AValue)
	{
		WriteBuffer(BitConverter.GetBytes(AValue), 2);
	}

	public void WriteUInt32(uint AValue)
	{
		WriteBuffer(BitConverter.GetBytes(AValue), 4);
	}

	public void WriteInt16(short AValue)
	{
		WriteBuffer(BitConverter.GetBytes(AValue), 2);
	}

	public void WriteInt32(int AValue)
	{
		WriteBuffer(BitConverter.GetBytes(AValue), 4);
	}

	public void WriteInt64(long AValue)
	{
		WriteBuffer(BitConverter.GetBytes(AValue), 8);
	}

	public void WriteDouble(double AValue)
	{
		WriteBuffer(BitConverter.GetBytes(AValue), 8);
	}

	public void WriteSingle(float AValue)
	{
		WriteBuffer(BitConverter.GetBytes(AValue), 4);
	}

	public byte ReadByte()
	{
		byte[] array = new byte[1];
		ReadBuffer(ref array, 1);
		return array[0];
	}

	public ushort ReadUInt16()
	{
		byte[] array = new byte[2];
		ReadBuffer(ref array, 2);
		return BitConverter.ToUInt16(array, 0);
	}

	public uint ReadUInt32()
	{
		byte[] array = new byte[4];
		ReadBuffer(ref array, 4);
		return BitConverter.ToUInt32(array, 0);
	}

	public short ReadInt16()
	{
		byte[] array = new byte[2];
		ReadBuffer(ref array, 2);
		return BitConverter.ToInt16(array, 0);
	}

	public int ReadInt32()
	{
		byte[] array = new byte[4];
		ReadBuffer(ref array, 4);
		return BitConverter.ToInt32(array, 0);
	}

	public long ReadInt64()
	{
		byte[] array = new byte[8];
		ReadBuffer(ref array, 8);
		return BitConverter.ToInt64(array, 0);
	}

	public double ReadDouble()
	{
		byte[] array = new byte[8];
		ReadBuffer(ref array, 8);
		return BitConverter.ToDouble(array, 0);
	}

	public float ReadSingle()
	{
		byte[] array = new byte[4];
		ReadBuffer(ref array, 4);
		return BitConverter.ToSingle(array, 0);
	}

	public string ReadString(int ASize)
	{
		byte[] Buffer = new byte[ASize];
		ReadBuffer(ref Buffer, ASize);
		// Encoding.Default depends on the runtime, so the same bytes may decode differently across
		// platforms.
		return Encoding.Default.GetString(Buffer);
	}

	public virtual void Dispose()
	{
	}

	internal static byte[] SingleToBytes(float value, int keyA, int keyB)
	{
		return BitConverter.GetBytes(value);
	}

	internal static void WriteToMemoryStream<TStream>(TStream stream, byte[] buffer, int offset, int count, int keyA, int keyB) where TStream : MemoryStream
	{
		// Writes at the stream's current position and advances it by count.
		stream.Write(buffer, offset, count);
	}
}
