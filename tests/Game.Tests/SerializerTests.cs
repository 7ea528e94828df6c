/*
 * These are round-trip tests of DravatroSerializer<T>, whose static Write and Read work over a
 * BinaryWriter and a BinaryReader. RoundTrip writes a value to a memory stream, rewinds it and
 * reads it back. The tests cover the primitive types, string, Unity vectors, quaternion, matrix
 * and colours, and byte and int arrays. They also cover a class that serializes itself through
 * IDravatroSerializable, and the refusal of an unsupported type.
 */
using System;
using System.IO;
using RenvoTec;
using UnityEngine;
using Xunit;

public class SerializerTests
{
	static T RoundTrip<T>(T value)
	{
		MemoryStream stream = new MemoryStream();
		DravatroSerializer<T>.Write(new BinaryWriter(stream), value);
		// The stream is rewound here; without it, Read would start at the end of what was written.
		stream.Position = 0;
		// Read takes its target by ref, so it needs a variable even for value types.
		T read = default(T);
		return DravatroSerializer<T>.Read(new BinaryReader(stream), ref read);
	}

	[Fact]
	public void EachSupportedTypeReadsBackWhatWasWritten()
	{
		Assert.Equal((sbyte)-5, RoundTrip((sbyte)-5));
		Assert.Equal((byte)200, RoundTrip((byte)200));
		Assert.Equal('z', RoundTrip('z'));
		Assert.Equal((short)-300, RoundTrip((short)-300));
		Assert.Equal((ushort)60000, RoundTrip((ushort)60000));
		Assert.Equal(-70000, RoundTrip(-70000));
		Assert.Equal(4000000000u, RoundTrip(4000000000u));
		Assert.Equal(-5000000000L, RoundTrip(-5000000000L));
		Assert.Equal(ulong.MaxValue, RoundTrip(ulong.MaxValue));
		Assert.Equal(1.5f, RoundTrip(1.5f));
		Assert.Equal(2.25, RoundTrip(2.25));
		Assert.Equal(3.75m, RoundTrip(3.75m));
		Assert.True(RoundTrip(true));
		Assert.Equal("fish", RoundTrip("fish"));
		Assert.Equal(new Vector2(1, 2), RoundTrip(new Vector2(1, 2)));
		Assert.Equal(new Vector3(1, 2, 3), RoundTrip(new Vector3(1, 2, 3)));
		Assert.Equal(new Vector4(1, 2, 3, 4), RoundTrip(new Vector4(1, 2, 3, 4)));
		Quaternion q = Quaternion.Euler(10, 20, 30);
		Assert.Equal(q, RoundTrip(q));
		Matrix4x4 m = Matrix4x4.TRS(new Vector3(1, 2, 3), q, new Vector3(2, 2, 2));
		Assert.Equal(m, RoundTrip(m));
		Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 0.4f), RoundTrip(new Color(0.1f, 0.2f, 0.3f, 0.4f)));
		Color32 c = new Color32(1, 2, 3, 4);
		Color32 c2 = RoundTrip(c);
		// The two Color32 values are compared channel by channel.
		Assert.Equal(new[] { c.r, c.g, c.b, c.a }, new[] { c2.r, c2.g, c2.b, c2.a });
		Assert.Equal(new byte[] { 1, 2, 3 }, RoundTrip(new byte[] { 1, 2, 3 }));
		Assert.Equal(new[] { -1, 0, 7 }, RoundTrip(new[] { -1, 0, 7 }));
	}

	/// <summary>
	/// Writes and reads its one field itself when the serializer hands it the stream.
	/// </summary>
	class Score : IDravatroSerializable
	{
		public int Points;
		public void ToBinStream(BinaryWriter aBinWriter) { aBinWriter.Write(Points); }
		public void FromBinStream(BinaryReader aBinReader) { Points = aBinReader.ReadInt32(); }
	}

	[Fact]
	public void AClassThatSerializesItselfIsHandedTheStream()
	{
		MemoryStream stream = new MemoryStream();
		DravatroSerializer<Score>.Write(new BinaryWriter(stream), new Score { Points = 42 });
		stream.Position = 0;
		Score read = new Score();
		// Read fills the instance passed in by ref and returns that same object.
		Assert.Same(read, DravatroSerializer<Score>.Read(new BinaryReader(stream), ref read));
		Assert.Equal(42, read.Points);
	}

	[Fact]
	public void AnUnsupportedTypeIsRefused()
	{
		// The refusal comes from the static initialization for the type, so it surfaces as a
		// TypeInitializationException with a NotSupportedException inside.
		TypeInitializationException e = Assert.Throws<TypeInitializationException>(() => RoundTrip(DateTime.Now));
		Assert.IsType<NotSupportedException>(e.InnerException);
	}
}
