// Stand-in for the LZMA SDK's helper (SevenZipHelper): Compress and Decompress in the helper's
// format (the 5 LZMA property bytes, the uncompressed size as 8 bytes little-endian, then the LZMA
// stream), the coding itself handed on to the SharpCompress package. Bytes after the stream are
// ignored; input that does not decode to the announced size throws.
using System;
using System.Buffers.Binary;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
	public static class SevenZipHelper
	{
		const int HeaderSize = 13;

		public static byte[] Compress(byte[] inputBytes)
		{
			MemoryStream output = new MemoryStream();
			output.Write(new byte[HeaderSize], 0, HeaderSize);
			byte[] properties;
			using (LzmaStream encoder = new LzmaStream(new LzmaEncoderProperties(), false, output))
			{
				properties = encoder.Properties;
				encoder.Write(inputBytes, 0, inputBytes.Length);
			}
			byte[] result = output.ToArray();
			Array.Copy(properties, result, 5);
			BinaryPrimitives.WriteInt64LittleEndian(new Span<byte>(result, 5, 8), inputBytes.Length);
			return result;
		}

		public static byte[] Decompress(byte[] inputBytes)
		{
			if (inputBytes.Length < HeaderSize) throw new InvalidDataException("LZMA data too short for its header");
			byte[] properties = new byte[5];
			Array.Copy(inputBytes, properties, 5);
			long size = BinaryPrimitives.ReadInt64LittleEndian(new ReadOnlySpan<byte>(inputBytes, 5, 8));
			if (size < 0 || size > int.MaxValue) throw new InvalidDataException("LZMA data announces a wrong size: " + size);
			byte[] result = new byte[size];
			MemoryStream input = new MemoryStream(inputBytes, HeaderSize, inputBytes.Length - HeaderSize);
			using (LzmaStream decoder = new LzmaStream(properties, input, -1, size))
			{
				int read = 0, n;
				while (read < size && (n = decoder.Read(result, read, (int)size - read)) > 0) read += n;
				if (read < size) throw new InvalidDataException("LZMA data ends after " + read + " of " + size + " bytes");
			}
			return result;
		}
	}
}
