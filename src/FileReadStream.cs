/*
 * Reads values from a BinaryReader in the order they were written; each array reads an int count
 * and then that many elements, and each vector reads its components as x, y, then z.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// Binary reader for what FileWriteStream wrote.
/// </summary>
public class FileReadStream {

	public BinaryReader br;

	public FileReadStream(BinaryReader br) {
		this.br = br;
	}

	public byte readByte() {
		return br.ReadByte();
	}

	public bool readBool() {
		return br.ReadBoolean();
	}

	public int readInt() {
		return br.ReadInt32();
	}

	public float readFloat() {
		return br.ReadSingle();
	}

	public string readString() {
		return br.ReadString();
	}

	public Vector2 readVector2() {
		// The x component is read into a local first so the components come off the stream in x, y
		// order.
		float x = br.ReadSingle();
		return new Vector2(x, br.ReadSingle());
	}

	public Vector3 readVector3() {
		float x = br.ReadSingle();
		float y = br.ReadSingle();
		return new Vector3(x, y, br.ReadSingle());
	}

	public int[] readIntArray() {
		// A negative count read here throws when the array is allocated.
		int[] a = new int[br.ReadInt32()];
		for (int i = 0; i < a.Length; i++) {
			a[i] = br.ReadInt32();
		}
		return a;
	}

	public Vector2[] readVector2Array() {
		Vector2[] a = new Vector2[br.ReadInt32()];
		for (int i = 0; i < a.Length; i++) {
			a[i] = readVector2();
		}
		return a;
	}

	public Vector3[] readVector3Array() {
		Vector3[] a = new Vector3[br.ReadInt32()];
		for (int i = 0; i < a.Length; i++) {
			a[i] = readVector3();
		}
		return a;
	}

	public void close() {
		br.Close();
	}
}
