/*
 * Three chunk modes are numbered 0 to 2, with TagCount as the default value.
 */
namespace OSIsoft.PI.Net
{
	public enum BulkChunkMode
	{
		TagCount,
		TagEventCount,
		ChunkEventCount
	}
}
