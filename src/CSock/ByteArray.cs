using System;
using System.Collections.Generic;
using System.Text;

public class ByteArray : List<byte>
{
	/// <summary>可用資料的實際長度。</summary>
	private int m_iAvailable;
	/// <summary>上一次讀取, 寫入, 跳過所到的位置。</summary>
	private int m_iPosition;


	/// <summary>指定一個空的 ByteArray。</summary>
	public ByteArray ()
	{
		this.position = 0;	
	}


	/// <summary>指定一個包含初始 byte 陣列的 ByteArray。</summary>
	public ByteArray (List<byte> initBt)
	{
		if (initBt == null)
			return;

		this.AddRange (initBt);
		this.position = 0;
	}


	/// <summary>指定一個包含初始 byte 陣列的 ByteArray。</summary>
	public ByteArray (byte[] initBt)
	{
		if (initBt == null)
			return;

		this.AddRange (initBt);
		this.position = 0;
	}


	/// <summary>指定一個包含另一個 ByteArray 部份資料的 ByteArray。</summary>
	public ByteArray (ByteArray bts, int pos, int length)
	{
		this.writeBytes (bts, pos, length);
		this.position = 0;
	}


	/// <summary>取得或設定這個 ByteArray 讀取, 寫入或跳過位置。</summary>
	public int position
	{
		get {
			return m_iPosition;
		}
		set {
			if (this.Count == 0) {
				m_iPosition = 0;
			}
			else if (value < 0) {
				m_iPosition = 0;
			}
			else if (value > this.Count) {
				m_iPosition = this.Count;
			}
			else {
				m_iPosition = value;
			}
			
			m_iAvailable = this.Count - m_iPosition;
		}
	}


	/// <summary>取得這個 ByteArray 可讀取, 寫入或跳過的剩餘數目。</summary>
	public int available
	{
		get { return m_iAvailable; }
	}





	/// <summary>全部清除資料</summary>
	public void removeAllObject()
	{
		this.Clear();
		this.position = 0;
	}



	/// <summary> 寫入單一 byte 到這個 ByteArray 中。</summary>
	public void writeByte (byte bt)
	{
		this.Add (bt);
		this.position = this.Count;
	}


	/// <summary>寫入單一 byte 到這個 ByteArray 中。</summary>
	public void writeByte (int bt)
	{
		this.Add ((byte)bt);
		this.position = this.Count;
	}


	/// <summary>寫入一個 ByteArray 中所有的資料到這個 ByteArray 中。</summary>
	public void writeBytes (ByteArray bts)
	{
		this.AddRange (bts);
		this.position = this.Count;
	}


	/// <summary>寫入一個 ByteArray 中部份的資料到這個 ByteArray 中。</summary>
	public void writeBytes (ByteArray bts, int pos)
	{
		int length = bts.Count - pos;
		byte[] t_btsX = new byte[length];
		Array.Copy (bts.ToArray(), pos, t_btsX, 0, length);
		this.AddRange (t_btsX);
		this.position = this.Count;
	}


	/// <summary>寫入一個 ByteArray 中部份的資料到這個 ByteArray 中。</summary>
	/// <param name="bts">要讀取或寫入的 ByteArray。</param>
	/// <param name="pos">從 0 開始讀取 ByteArray 的位置值。</param>
	/// <param name="length">要讀取或寫入的 ByteArray 長度。</param>
	public void writeBytes (ByteArray bts, int pos, int length)
	{
		byte[] t_btsX = new byte[length];
		Array.Copy (bts.ToArray(), pos, t_btsX, 0, length);
		this.AddRange (t_btsX);
		this.position = this.Count;
	}


	/// <summary>寫入一個 byte 陣列中所有的資料到這個 ByteArray 中。</summary>
	public void writeBytes (byte[] bts)
	{
		this.AddRange (bts);
		this.position = this.Count;
	}


	/// <summary>寫入一個 byte 陣列中部份的資料到這個 ByteArray 中。</summary>
	public void writeBytes (byte[] bts, int pos)
	{
		int length = bts.Length - pos;
		byte[] t_btsX = new byte[length];
		Array.Copy (bts, pos, t_btsX, 0, length);
		this.AddRange (t_btsX);
		this.position = this.Count;
	}


	/// <summary>寫入一個 byte 陣列中部份的資料到這個 ByteArray 中。</summary>
	/// <param name="bts">要讀取或寫入的 byte 陣列。</param>
	/// <param name="pos">從 0 開始讀取 byte 陣列的位置值。</param>
	/// <param name="length">要讀取或寫入的 byte 陣列長度。</param>
	public void writeBytes (byte[] bts, int pos, int length)
	{
		byte[] t_btsX = new byte[length];
		Array.Copy (bts, pos, t_btsX, 0, length);
		this.AddRange (t_btsX);
		this.position = this.Count;
	}



	/// <summary>寫入一個布林值到這個 ByteArray 中。</summary>
	public void writeBool (bool bValue)
	{
		if (bValue == true) {
			this.Add ((byte)0xff);
		}
		else {
			this.Add ((byte)0x00);
		}
		this.position = this.Count;
	}


	/// <summary>寫入一個 String 到這個 ByteArray 中。</summary>
	public void writeS (string str)
	{
		this.writeBytes (System.Text.Encoding.Unicode.GetBytes (str));
	}


	/// <summary>寫入一個 32 位元整數到這個 ByteArray 中。</summary>
	public void writeI (Int32 value)
	{
		this.writeBytes (System.BitConverter.GetBytes (value));
	}
	/// <summary>指定位元長度，寫入一個 32 位元整數到這個 ByteArray 中。</summary>
	public void writeI (int value, int count)
	{
		this.writeBytes (writeInt (value, count));
	}


	/// <summary>寫入一個 64 位元整數到這個 ByteArray 中。</summary>
	public void writeL (Int64 value)
	{
		this.writeBytes (System.BitConverter.GetBytes (value));
	}
	/// <summary>指定位元長度，寫入一個 64 位元整數到這個 ByteArray 中。</summary>
	public void writeL (Int64 value, int count)
	{
		this.writeBytes (writeLong (value, count));
	}




	/// <summary>從這個 ByteArray 讀取下一個 byte 使用無正負號值。</summary>
	public byte readUnsignedByte ()
	{
		if (m_iAvailable > 0) {
			byte bt = this[m_iPosition];
			this.position++;
			return bt;
		}
		else {
			return 0;
		}
	}


	/// <summary>從這個 ByteArray 讀取下一個布林值。</summary>
	public bool readBool ()
	{
		byte bt = readUnsignedByte ();
		if (bt == 0xff)
			return true;
		else
			return false;
	}


	/// <summary>從這個 ByteArray 讀取下一個 16 位元整數值。</summary>
	public int readShort ()
	{
		byte[] t_btsX = new byte[2];
		Array.Copy (this.ToArray(), this.position, t_btsX, 0, 2);
		this.position += 2;

		Int16 value = BitConverter.ToInt16 (t_btsX, 0);
		return value;
	}


	/// <summary>從這個 ByteArray 讀取下一個 32 位元整數值。</summary>
	public int readInt ()
	{
		return readInt (this);
	}
	/// <summary>指定位元長度，從這個 ByteArray 讀取下一個 32 位元整數值。</summary>
	public int readInt (int count)
	{
		return readInt (this, count);
	}
	/// <summary>指定位元長度，從這個 ByteArray 讀取下一個 32 位元無正負號整數值。</summary>
	public uint readUInt (int count)
	{
		return readUInt (this, count);
	}

	/// <summary>從這個 ByteArray 讀取下一個 64 位元整數值。</summary>
	public long readLong ()
	{
		return readLong (this);
	}
	/// <summary>指定位元長度，從這個 ByteArray 讀取下一個 64 位元整數值。</summary>
	public long readLong (int count)
	{
		return readLong (this, count);
	}
	/// <summary>指定位元長度，從這個 ByteArray 讀取下一個 64 位元無正負號整數值。</summary>
	public ulong readULong (int count)
	{
		return readULong (this, count);
	}


	/// <summary>從這個 ByteArray 讀取下一個字串。</summary>
	public string readString ()
	{
		return readString (this);
	}
	/// <summary>指定位元長度，從這個 ByteArray 讀取下一個字串。</summary>
	public string readString (int iLength)
	{
		return readString (this, iLength);
	}


	/// <summary>從這個 ByteArray 讀取下一個字串長度。</summary>
	public string readStringByLength ()
	{
		if (this.available < 2)
			return string.Empty;

		int length = readInt (this, 2);

		if (length == 0)
			return string.Empty;

		return readString (this, length);
	}





	/// <summary>從這個 ByteArray 讀取下一個 32 位元整數值。</summary>
	public static int readInt (ByteArray bt)
	{
		byte[] t_btsX = new byte[4];
		Array.Copy (bt.ToArray(), bt.position, t_btsX, 0, 4);
		bt.position += 4;

		Int32 value = BitConverter.ToInt32 (t_btsX, 0);
		return value;
	}
	/// <summary>指定位元長度，從這個 ByteArray 讀取下一個 32 位元整數值或 32 位元無正負號整數值。</summary>
	public static int readInt (ByteArray bt, int count)
	{
		return (int)readUInt (bt, count);
	}
	/// <summary>指定位元長度，從這個 ByteArray 讀取下一個 32 位元整數值或 32 位元無正負號整數值。</summary>
	public static uint readUInt (ByteArray bt, int count)
	{
		uint iResult = 0;
		for (; count > 0; count--) {
			iResult <<= 8;
			iResult += bt.readUnsignedByte();
		}
		return iResult;
	}


	/// <summary>從這個 ByteArray 讀取下一個 64 位元整數值。</summary>
	public static long readLong (ByteArray bt)
	{
		byte[] t_btsX = new byte[8];
		Array.Copy (bt.ToArray (), bt.position, t_btsX, 0, 8);
		bt.position += 8;

		Int64 value = BitConverter.ToInt64 (t_btsX, 0);
		return value;
	}
	/// <summary>指定位元長度，從這個 ByteArray 讀取下一個 64 位元整數值或 64 位元無正負號整數值。</summary>
	public static long readLong (ByteArray bt, int count)
	{
		return (long)readULong (bt, count);
	}
	/// <summary>指定位元長度，從這個 ByteArray 讀取下一個 64 位元整數值或 64 位元無正負號整數值。</summary>
	public static ulong readULong (ByteArray bt, int count)
	{
		ulong iResult = 0;
		for (; count > 0; count--) {
			iResult <<= 8;
			iResult += bt.readUnsignedByte ();
		}
		return iResult;
	}


	/// <summary> 從這個 ByteArray 讀取下一個字串。</summary>
	public static string readString (ByteArray bt)
	{
		return readString (bt, 0);
	}
	/// <summary>指定位元長度，從這個 ByteArray 讀取下一個字串。</summary>
	public static string readString (ByteArray bt, int iLength)
	{
		int length = iLength;
		if (length == 0)
			length = bt.Count - bt.position;

		byte[] t_btsX = new byte[length];
		Array.Copy (bt.ToArray(), bt.position, t_btsX, 0, length);
		bt.position += length;

		string str = System.Text.Encoding.Unicode.GetString(t_btsX);
		return str;
	}


	/// <summary>轉換與 String 相等的 byte 陣列。</summary>
	public static ByteArray writeUTF8String (string str)
	{
		return new ByteArray ( System.Text.Encoding.UTF8.GetBytes (str));
	}
	/// <summary>轉換與 String 相等的 byte 陣列。</summary>
	public static ByteArray writeString (string str)
	{
		return new ByteArray ( System.Text.Encoding.Unicode.GetBytes (str));
	}


	/// <summary>轉換一個整數值變為 byte 陣列。</summary>
	public static ByteArray writeInt (int value)
	{
		byte[] t_btsX = System.BitConverter.GetBytes (value);
		ByteArray bt = new ByteArray ();
		bt.writeBytes (t_btsX);
		return bt;
	}
	/// <summary>指定位元長度，反轉一個整數值或無正負號整數值變為 byte 陣列。</summary>
	public static ByteArray writeInt (int value, int count)
	{
		ByteArray outBuff = new ByteArray ();
		outBuff.position = 0;
		int val = value;
		for (; count > 0; count--) {
			outBuff.writeByte ((byte)(val & 0xFF));
			val >>= 8;
		}

		ByteArray outBytes = new ByteArray ();
		outBytes.position = 0;
		for (int i = (outBuff.Count - 1); i >= 0; i--) {
			outBytes.writeByte (outBuff[i]);
		}

		return outBytes;
	}


	/// <summary>轉換一個整數值變為 byte 陣列。</summary>
	public static ByteArray writeLong (Int64 value)
	{
		byte[] t_btsX = System.BitConverter.GetBytes (value);
		ByteArray bt = new ByteArray ();
		bt.writeBytes (t_btsX);
		return bt;
	}
	/// <summary>指定位元長度，反轉一個整數值或無正負號整數值變為 byte 陣列。</summary>
	public static ByteArray writeLong (Int64 value, int count)
	{
		ByteArray outBuff = new ByteArray ();
		outBuff.position = 0;
		Int64 val = value;
		for (; count > 0; count--) {
			outBuff.writeByte ((byte)(val & 0xFF));
			val >>= 8;
		}

		ByteArray outBytes = new ByteArray ();
		outBytes.position = 0;
		for (int i = (outBuff.Count - 1); i >= 0; i--) {
			outBytes.writeByte (outBuff[i]);
		}

		return outBytes;
	}
}
