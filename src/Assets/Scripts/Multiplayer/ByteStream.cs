/*
 * Packs values into a byte array and reads them back. The empty constructor makes a stream for
 * writing and the array constructor one for reading, and only the matching half of the methods
 * works. Deserialize calls must come in the same order and types as the Serialize calls.
 */
using UnityEngine;
using System.IO;

public class ByteStream {
	MemoryStream stream;
	BinaryWriter writer;
	BinaryReader reader;
	
	/// <summary>
	/// Returns a new copy of all bytes written so far.
	/// </summary>
	public byte[] Bytes {
		get { return stream.ToArray(); }
	}
	
	public ByteStream() {
		stream = new MemoryStream();
		writer = new BinaryWriter(stream);
	}
	
	public ByteStream(byte[] bytes) {
		stream = new MemoryStream(bytes);
		reader = new BinaryReader(stream);
	}
	
	public void Serialize(int value) {
		writer.Write(value);
	}
	
	public void Serialize(float value) {
		writer.Write(value);
	}
	
	public void Serialize(string value) {
		writer.Write(value);
	}
	
	/// <summary>
	/// Sent as three floats of Euler angles in degrees (12 bytes), which Deserialize(ref
	/// Quaternion) reads back in x, y, z order.
	/// </summary>
	public void Serialize(Quaternion value) {
		Vector3 angles = value.eulerAngles;
		writer.Write(angles.x);
		writer.Write(angles.y);
		writer.Write(angles.z);
	}
	
	public void Deserialize(ref int value) {
		value = reader.ReadInt32();
	}
	
	public void Deserialize(ref float value) {
		value = reader.ReadSingle();
	}
	
	public void Deserialize(ref string value) {
		value = reader.ReadString();
	}
	
	public void Deserialize(ref Quaternion value) {
		value = Quaternion.Euler(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
	}
}
