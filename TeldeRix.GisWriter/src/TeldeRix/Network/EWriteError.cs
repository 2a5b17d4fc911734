/*
 * Defines the exception that TRWStream.WriteBuffer raises when fewer bytes are written than
 * requested, with the standard constructors forwarding to EFilerError, plus small static helpers
 * wrapping rounding, absolute value, reader disposal and character search.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace TeldeRix.Network;

public class EWriteError : EFilerError
{
	public EWriteError()
	{
	}

	public EWriteError(string message)
		: base(message)
	{
	}

	public EWriteError(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	public EWriteError(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}

	internal static double ComputeRounded(double value, short keyA, short keyB)
	{
		// Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
		return Math.Round(value);
	}

	internal static void DisposeReader<TReader>(TReader reader, short keyA, int keyB) where TReader : TextReader
	{
		reader.Dispose();
	}

	internal static double ComputeAbsolute(double value, char keyA, int keyB)
	{
		return Math.Abs(value);
	}

	internal static int FindCharIndex<TText>(TText text, char value, char keyA, char keyB) where TText : class
	{
		// The text must really be a string or the cast throws; returns -1 when the character is
		// absent.
		return ((string)(object)text).IndexOf(value);
	}
}
