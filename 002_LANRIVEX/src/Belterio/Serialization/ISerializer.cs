/*
 * Contract for turning an object into a byte array and back into a reference type.
 */
namespace Belterio.Serialization
{
	public interface ISerializer
	{
		byte[] Serialize(object obj);
		T Deserialize<T>(byte[] data) where T : class;
	}
}
