/*
 * Generic contract that writes a value to a stream and reads a value of that type back.
 */
using System.IO;

namespace Nortetec
{
	public interface ISerializer
	{
		void Serialize<T> (Stream stream, T data);
		
		T DeSerialize<T> (Stream stream);
	}
}
