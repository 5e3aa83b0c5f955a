using UnityEngine;
using System.IO;

/// <summary>
/// Binary writer for save games and data packs. Arrays are written as their length followed by
/// the elements; FileReadStream reads the same layout.
/// </summary>
public class FileWriteStream {

	public BinaryWriter bw;
	// set when writing to memory (FileMgr.getSaveGameStream); stays readable after close
	public MemoryStream ms;

	public FileWriteStream(BinaryWriter bw) : this(bw, null) {}

	public FileWriteStream(BinaryWriter bw, MemoryStream ms) {
		this.bw = bw;
		this.ms = ms;
	}

	public void writeByte(byte b) {
		bw.Write(b);
	}

	public void writeBool(bool b) {
		bw.Write(b);
	}

	public void writeInt(int n) {
		bw.Write(n);
	}

	public void writeFloat(float f) {
		bw.Write(f);
	}

	public void writeString(string s) {
		bw.Write(s);
	}

	public void writeVector2(Vector2 v) {
		bw.Write(v.x);
		bw.Write(v.y);
	}

	public void writeVector3(Vector3 v) {
		bw.Write(v.x);
		bw.Write(v.y);
		bw.Write(v.z);
	}

	public void writeIntArray(int[] a) {
		bw.Write(a.Length);
		for (int i = 0; i < a.Length; i++) {
			bw.Write(a[i]);
		}
	}

	public void writeVector2Array(Vector2[] a) {
		bw.Write(a.Length);
		for (int i = 0; i < a.Length; i++) {
			writeVector2(a[i]);
		}
	}

	public void writeVector3Array(Vector3[] a) {
		bw.Write(a.Length);
		for (int i = 0; i < a.Length; i++) {
			writeVector3(a[i]);
		}
	}

	public void close() {
		bw.Close();
	}
}
