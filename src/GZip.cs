/*
 * Compresses and decompresses byte arrays in memory with GZipStream.
 */
using System.IO;
using System.IO.Compression;

public class GZip
{
	public static byte[] Compress(byte[] data)
	{
		MemoryStream output = new MemoryStream();
		GZipStream gZipStream = new GZipStream(output, CompressionMode.Compress);
		gZipStream.Write(data, 0, data.Length);
		// Closing the stream flushes the GZip trailer, so ToArray returns a complete archive.
		gZipStream.Close();
		return output.ToArray();
	}

	public static byte[] Decompress(byte[] data)
	{
		MemoryStream output = new MemoryStream();

		GZipStream gZipStream = new GZipStream(new MemoryStream(data), CompressionMode.Decompress);

		byte[] buffer = new byte[40960];
		int only;
		// Reads up to 40960 bytes per pass until Read returns 0 at the end of the data.
		while ((only = gZipStream.Read(buffer, 0, buffer.Length)) != 0)
		{
			output.Write(buffer, 0, only);
		}
		gZipStream.Close();
		return output.ToArray();
	}
}
