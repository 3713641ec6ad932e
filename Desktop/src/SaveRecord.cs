/*
 * Stores one record's fields plus a byte payload. Save writes them after a format version with
 * BinaryWriter, and Load reads them back in the same order, returning null on a version mismatch.
 * Static helpers map floats to single bytes on a base-12 log curve and map bytes back to floats.
 */
using System;
using System.IO;

public sealed partial class SaveRecord
{
	private int id;
	private int revision;
	private string name;
	private string label;
	private int level;
	private float scale;
	
	private byte[] payload;
	
	public SaveRecord(int id, int revision, string name, string label, int level, float scale, byte[] payload)
	{
		SetId(id);
		SetRevision(revision);
		SetName(name);
		SetLabel(label);
		SetLevel(level);
		SetScale(scale);
		SetPayload(payload);
	}
	
	public static int FormatVersion = 1;
	
	public int GetId()
	{
		return id;
	}
	private void SetId(int value)
	{
		id = value;
		return;
	}
	
	public int GetRevision()
	{
		return revision;
	}
	private void SetRevision(int value)
	{
		revision = value;
		return;
	}
	
	public string GetName()
	{
		return name;
	}
	private void SetName(string value)
	{
		name = value;
		return;
	}
	
	public string GetLabel()
	{
		return label;
	}
	private void SetLabel(string value)
	{
		label = value;
		return;
	}
	
	public int GetLevel()
	{
		return level;
	}
	private void SetLevel(int value)
	{
		level = value;
		return;
	}
	
	public float GetScale()
	{
		return scale;
	}
	private void SetScale(float value)
	{
		scale = value;
		return;
	}
	
	public byte[] GetPayload()
	{
		return payload;
	}
	private void SetPayload(byte[] value)
	{
		payload = value;
		return;
	}
	
	public void Save(BinaryWriter writer)
	{
		// Field order here must match Load exactly. The payload length is written before the bytes
		// so Load knows how many to read.
		writer.Write(FormatVersion);
		writer.Write(GetId());
		writer.Write(GetRevision());
		writer.Write(GetName());
		writer.Write(GetLabel());
		writer.Write(GetLevel());
		writer.Write(GetScale());
		writer.Write(GetPayload().Length);
		
		SavePayload(writer);
		
		return;
	}
	
	public void SavePayload(BinaryWriter writer)
	{
		writer.Write(GetPayload());
		
		return;
	}
	
	public static SaveRecord Load(BinaryReader reader)
	{
		if (reader.ReadInt32() != FormatVersion)
		{
			return null;
		}
		
		var id = reader.ReadInt32();
		var revision = reader.ReadInt32();
		var name = reader.ReadString();
		var label = reader.ReadString();
		var level = reader.ReadInt32();
		var scale = reader.ReadSingle();
		var length = reader.ReadInt32();
		// ReadBytes returns fewer bytes than length at end of stream, so a truncated payload comes
		// back short instead of throwing.
		var payload = reader.ReadBytes(length);
		
		var record = new SaveRecord();
		
		record.SetId(id);
		record.SetRevision(revision);
		record.SetName(name);
		record.SetLabel(label);
		record.SetLevel(level);
		record.SetScale(scale);
		record.SetPayload(payload);
		
		return record;
	}
	
	public static float[] ReadCurve(BinaryReader reader, int count, float maximum)
	{
		float[] values = new float[count];
		
		var i = 0;
		
		while (i < count)
		{
			values[i] = DecodeByte(reader.ReadByte(), maximum);
			i++;
		}
		
		return values;
	}
	
	private static float HalfLog10(float value)
	{
		var factor = 0.5f;
		
		var result = factor * (float)Math.Log10((double)value);
		
		return result;
	}
	
	/// <summary>
	/// Takes the square root, divides by maximum, then maps v to log(1 + 11v) / log(12). With
	/// maximum 2, value 4 gives v = 1, which maps to 1 and then byte 255; value 0 gives byte 0. The
	/// result is clamped to 0..255 before the truncating cast.
	/// </summary>
	public static byte EncodeByte(float value, float maximum)
	{
		value = (float)Math.Sqrt((double)value);
		value /= maximum;
		
		var logBase = 12d;
		
		var encoded = (float)(Math.Log(1 - (1 - logBase) * value) / Math.Log(logBase));
		
		return (byte)Math.Min(255f, Math.Max(encoded * 255f, 0f));
	}
	
	public static float DecodeByte(byte value, float maximum)
	{
		var normalized = value / 255f;
		
		var logBase = 12d;
		
		// Computes (12^n - 1) / 11 for n = byte / 255, clamps it to 0..1 and scales by maximum:
		// byte 255 gives maximum and byte 0 gives 0.
		var decoded = Math.Min(Math.Max((float)(-(Math.Exp(normalized * Math.Log(logBase)) - 1d) / (1d - logBase)), 0f), 1f) * maximum;
		
		return decoded;
	}
}
