/*
 * Contract for types that write and read themselves with the game's binary writer and reader.
 */
namespace BrataRen.MergeDragons{
	public interface IBinarySerialization {
		void Write(GGBinaryWriter w);
		void Read(GGBinaryReader r);
	}
}
