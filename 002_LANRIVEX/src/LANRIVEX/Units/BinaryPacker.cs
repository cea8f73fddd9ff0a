/*
 * Serialises values into a growing byte array. Fixed-size numbers are written as BitConverter's
 * bytes in platform byte order, and counts and string lengths use the one- or two-byte PackVVal
 * format. Every Pack call appends at Count, and GetBuffer returns a copy of the bytes written so
 * far, so the packer can keep appending afterwards.
 */
using System;
using System.Text;

namespace LANRIVEX.Units {
  public class BinaryPacker
  {
    /// <summary>
    /// Capacity grows in multiples of this many bytes.
    /// </summary>
    private const int BUFFER_SIZING = 16;

    private int Count;
    private byte[] BinaryData;

    public BinaryPacker() {
      BinaryData = new byte[BUFFER_SIZING];
      Count = 0;
    }

    public byte[] GetBuffer() {
      // Copying exactly Count bytes leaves out the unused capacity at the end of BinaryData.
      byte[] out_data = new byte[Count];
      Buffer.BlockCopy (BinaryData, 0, out_data, 0, Count);
      return out_data;
    }

    private void PackData (byte[] value){PackData (value, value.Length);}
    private void PackData (byte[] value, int length){
      if (BinaryData.Length < Count + length) {
        // Rounds the needed size up to the next multiple of 16. Count 14 plus 4 bytes needs 18,
        // giving (18 + 15) / 16 * 16 = 32.
        int new_count = ((Count + length) + BUFFER_SIZING - 1) / BUFFER_SIZING*BUFFER_SIZING;
        byte[] newBinaryData = new byte[new_count];
        Buffer.BlockCopy (BinaryData, 0, newBinaryData, 0, Count);
        BinaryData = newBinaryData;
      }
      Buffer.BlockCopy (value, 0, BinaryData, Count, length);
      Count += length;
    }
    public void PackPID (UInt16 protocolID){ PackVVal(protocolID); }
    public void PackVVal(UInt16 value)
    {
      // Values up to 127 take one byte. Larger values have 128 subtracted; the first byte stores
      // their low 7 bits with the high bit set, and the second byte stores the remaining bits. For
      // 300, 172 gives bytes 172 (128 | 44) and 1, which decode as 44 + 1 * 128 + 128. Values from
      // 128 to 32895 fit exactly.
      if ( value <= 127 ) {
        PackU8 ((Byte)value);
      } else {
        value = (UInt16)(value - 128);
        PackU8 ((Byte)((UInt16)(128|(value & 127)) & 255));
        PackU8 ((Byte)((UInt16)(value >> 7) & 255));
      }
    }
    public void PackBool (bool value){ PackData (BitConverter.GetBytes (value), 1); }
    /// <summary>
    /// BitConverter has no byte overload, so the value is widened to Int16 and only its first byte
    /// is kept, which is the value itself on a little-endian platform. PackS8 does the same with
    /// the sign-extended short.
    /// </summary>
    public void PackU8 (Byte value){ PackData (BitConverter.GetBytes ((Int16)value), 1); }
    public void PackU16 (UInt16 value){ PackData (BitConverter.GetBytes (value)); }
    public void PackU32 (UInt32 value){ PackData (BitConverter.GetBytes (value)); }
    public void PackU64 (UInt64 value){ PackData (BitConverter.GetBytes (value)); }
    
    public void PackS8 (SByte value){ PackData (BitConverter.GetBytes ((Int16)value), 1); }
    public void PackS16 (Int16 value){ PackData (BitConverter.GetBytes (value)); }
    public void PackS32 (Int32 value){ PackData (BitConverter.GetBytes (value)); }
    public void PackS64 (Int64 value){ PackData (BitConverter.GetBytes (value)); }
    
    public void PackFloat (float value){ PackData (BitConverter.GetBytes (value)); }
    public void PackDouble (double value){ PackData (BitConverter.GetBytes (value)); }
    public void PackString (string value){
      // The prefix counts UTF-8 bytes, not characters, so "é" is written with length 2.
      byte[] valueBuffer = Encoding.UTF8.GetBytes(value);
      PackVVal((UInt16)valueBuffer.Length);
      PackData(valueBuffer);
    }
    
    public void PackArray (Byte[] values){
      // A null byte array is written as length 0, the same as an empty one.
      if (values == null) {
        PackVVal(0);
        return;
      }
      PackVVal((UInt16)values.Length);
      PackData(values);
    }
    
    public void PackArray (UInt16[] values){
      PackVVal((UInt16)values.Length);
      for(int i=0;i<values.Length;i++){ UInt16 value = values[i];
        PackData (BitConverter.GetBytes(value));
      }
    }
    
    public void PackArray (UInt32[] values){
      PackVVal((UInt16)values.Length);
      for(int i=0;i<values.Length;i++){ UInt32 value = values[i];
        PackData (BitConverter.GetBytes(value));
      }
    }
    
    public void PackArray (UInt64[] values){
      PackVVal((UInt16)values.Length);
      for(int i=0;i<values.Length;i++){ UInt64 value = values[i];
        PackData (BitConverter.GetBytes(value));
      }
    }
    
    public void PackArray (SByte[] values){
      PackVVal((UInt16)values.Length);
      for(int i=0;i<values.Length;i++){ SByte value = values[i];
        PackData (BitConverter.GetBytes((Int16)value));
      }
    }
    
    public void PackArray (Int16[] values){
      PackVVal((UInt16)values.Length);
      for(int i=0;i<values.Length;i++){ Int16 value = values[i];
        PackData (BitConverter.GetBytes(value));
      }
    }
    
    public void PackArray (Int32[] values){
      PackVVal((UInt16)values.Length);
      for(int i=0;i<values.Length;i++){ Int32 value = values[i];
        PackData (BitConverter.GetBytes(value));
      }
    }
    
    public void PackArray (Int64[] values){
      PackVVal((UInt16)values.Length);
      for(int i=0;i<values.Length;i++){ Int64 value = values[i];
        PackData (BitConverter.GetBytes(value));
      }
    }
    
    public void PackArray (float[] values){
      PackVVal((UInt16)values.Length);
      for(int i=0;i<values.Length;i++){ float value = values[i];
        PackData (BitConverter.GetBytes(value));
      }
    }
    
    public void PackArray (double[] values){
      PackVVal((UInt16)values.Length);
      for(int i=0;i<values.Length;i++){ double value = values[i];
        PackData (BitConverter.GetBytes(value));
      }
    }
    
    public void PackArray (string[] values){
      PackVVal((UInt16)values.Length);
      for(int i=0;i<values.Length;i++){ string value = values[i];
        PackString(value);
      }
    }
  }
}
