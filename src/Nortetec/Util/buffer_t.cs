/*
 * A cursor over a shared byte array: it holds a reference to the array plus an offset, and both
 * the indexer and the readers work relative to that offset. The instance readers consume bytes
 * big-endian and advance the offset, while the static readers only peek at the current position.
 * The + operator yields a new cursor on the same array, whereas Add and ++ move the cursor itself.
 * Comparison and subtraction only make sense between cursors over the same array; otherwise they
 * log an error and return false or 0.
 */
using UnityEngine;
using System;
namespace Nortetec.Util {
	internal class buffer_t {
		public	byte[]	buffer;
		public	int		bufferIndex = 0;
		public buffer_t() {
		}
		
		public buffer_t(uint len) {
			buffer = new byte[len];
		}
		
		public buffer_t(byte[] data) {
			this.buffer = data;
		}
		
		/// <summary>
		/// Shares the array rather than copying it, so writes through either cursor are visible to
		/// both.
		/// </summary>
		public buffer_t(buffer_t data) {
			this.buffer = data.buffer;
			this.bufferIndex = data.bufferIndex;
		}
		
		/// <summary>
		/// Bytes left after the cursor; goes negative once bufferIndex passes the end.
		/// </summary>
		public int size { get { return this.buffer.Length - this.bufferIndex; } }
		
		public byte this [int i] {
			get { return this.buffer [i + this.bufferIndex]; }
			set { this.buffer [i + this.bufferIndex] = value; }
		}
		
		public void Set(buffer_t b) {
			this.buffer  	 = b.buffer;
			this.bufferIndex = b.bufferIndex;
		}
		
		public void Set(byte[] b) {
			this.buffer  	 = b;
			this.bufferIndex = 0;
		}
		
		/// <summary>
		/// Mutates this cursor and returns it for chaining, unlike operator +.
		/// </summary>
		public buffer_t Add(uint len) {
			this.bufferIndex += (int)len;
			return this;
		}
		
		public byte read8() {
			return this.buffer [this.bufferIndex ++];
		}
	
		public ushort readBE16() {
			// Consumes two bytes: 0x12 then 0x34 gives 0x1234 and bufferIndex grows by 2.
			return (ushort)((this.buffer [this.bufferIndex++] << 8) |  this.buffer [this.bufferIndex++]);
		}
	
		public uint readBE32() {
			return (uint)((this.buffer [this.bufferIndex++] << 24)
					   |  (this.buffer [this.bufferIndex++] << 16)
					   |  (this.buffer [this.bufferIndex++] << 8)
					   |  (this.buffer [this.bufferIndex++]));
		}
		
		public static byte readPixel (uint bit_depth, buffer_t data, int offset) {
			if (bit_depth == 8) return (byte)(data.buffer [data.bufferIndex + offset]);
			else {//Convert 16 bits to 8 bits
				var value = (int)((data.buffer [data.bufferIndex + offset] << 8)
									 | data.buffer [data.bufferIndex + offset + 1]);
				// Scales 0–65535 down to 0–255: 65535 gives 16744320 >> 16 = 255, and 257 gives
				// 98430 >> 16 = 1.
				return (byte)((value * 255 + 32895) >> 16);
			}
		}

		public static ushort readBE16(buffer_t data) {
			// Peeks without advancing bufferIndex, unlike the instance readBE16.
			return (ushort)((data.buffer [data.bufferIndex] << 8) +  data.buffer [data.bufferIndex + 1]);
		}
	
		public static uint readBE32(buffer_t data) {
			int i = data.bufferIndex;
			return (uint)((((UInt32)data.buffer [i]) << 24)
					   |  (((UInt32)data.buffer [i + 1]) << 16)
					   |  (((UInt32)data.buffer [i + 2]) << 8)
					   |  (((UInt32)data.buffer [i + 3])));
		}

		
		public static buffer_t operator + (buffer_t b, uint len) {
			var newB = new buffer_t(b);
			// The sum is cast back to int, so a len too large for int range lands negative and
			// triggers the throw below.
			newB.bufferIndex = (int)(b.bufferIndex + len);
			if (newB.bufferIndex < 0) throw new UnityException();
			return newB;
		}
		
		/// <summary>
		/// Increments the same object in place, so every reference to this cursor moves.
		/// </summary>
		public static buffer_t operator ++ (buffer_t b) {
			b.bufferIndex ++;
			return b;
		}
		
		public static bool operator < (buffer_t b1, buffer_t b2) { 
			if (b1.buffer != b2.buffer) {
				Debug.LogError("Cant compare different buffers");
				return false;
			}
			return b1.bufferIndex < b2.bufferIndex; 
		}  
		
		public static bool operator > (buffer_t b1, buffer_t b2) { 
			if (b1.buffer != b2.buffer) {
				Debug.LogError("Cant compare different buffers");
				return false;
			}
			return b1.bufferIndex > b2.bufferIndex; 
		}  
		
		public static bool operator == (buffer_t b1, buffer_t b2) { 
			if ((object)b1 == null && (object)b2 == null) return true;
			if ((object)b1 == null || (object)b2 == null) return false;
			// Equality means the same array instance and the same offset, not equal contents.
			return (b1.buffer == b2.buffer) && (b1.bufferIndex == b2.bufferIndex); 
		}  
		
		public static bool operator != (buffer_t b1, buffer_t b2) { 
			return !(b1 == b2);
		}  		
		
		public static int operator - (buffer_t b, buffer_t b2) { 
			if (b.buffer != b2.buffer) {
				Debug.LogError("Cant calculate diff with different buffers");
				return 0;
			}
			// Byte distance between two positions in the same array.
			return (int)(b.bufferIndex - b2.bufferIndex); 
		}
	}		
}
