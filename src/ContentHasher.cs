using System;
using System.IO;
using System.IO.Hashing;
using System.Security.Cryptography;
using DuplicateSearcher.Enums;

/// <summary>
/// Hashes file content with the profile's HashAlg, reading ChunkSize KB at a time. With HashMode No only three
/// chunks (start, middle, end) of a larger file are hashed: such a match is partial.
/// </summary>
public sealed class ContentHasher
{
	private readonly HashAlg algorithm;

	private readonly int chunk;

	private readonly bool sampled;

	public ContentHasher(SearchProfile profile)
	{
		algorithm = profile.HashAlgorithm;
		// ChunkSize is in KB, clamped to 4..65536. E.g. 0 gives 4096 bytes, 128 gives 131072
		// bytes.
		chunk = Math.Max(4, Math.Min(profile.ChunkSize, 64 * 1024)) * 1024;
		sampled = profile.HashMode == AutoBool.No;
	}

	/// <summary>Only samples of a file this large are hashed.</summary>
	public bool IsSampled(long size)
	{
		// Only files larger than three chunks, so the three samples never overlap. With 64 KB
		// chunks that means files over 192 KB.
		return sampled && size > 3L * chunk;
	}

	/// <summary>The content's hash (Base64); stops early when cancelled says so.</summary>
	public string Hash(string path, Func<bool> cancelled)
	{
		using (FileStream stream = Open(path))
		{
			byte[] buffer = new byte[chunk];
			if (algorithm == HashAlg.XxHash128)
			{
				XxHash128 hash = new XxHash128();
				// XxHash128 takes the data span by span.
				Feed(stream, buffer, cancelled, (data, count) => hash.Append(new ReadOnlySpan<byte>(data, 0, count)));
				return Convert.ToBase64String(hash.GetCurrentHash());
			}
			// Every algorithm other than XxHash128 and SHA256 hashes with SHA1.
			using (HashAlgorithm hash = algorithm == HashAlg.SHA256 ? (HashAlgorithm)SHA256.Create() : SHA1.Create())
			{
				Feed(stream, buffer, cancelled, (data, count) => hash.TransformBlock(data, 0, count, null, 0));
				// The empty final block closes the hash after all data was fed.
				hash.TransformFinalBlock(buffer, 0, 0);
				return Convert.ToBase64String(hash.Hash);
			}
		}
	}

	/// <summary>Byte by byte: the two files hold the same content.</summary>
	public bool SameContent(string first, string second, Func<bool> cancelled)
	{
		using (FileStream streamA = Open(first))
		using (FileStream streamB = Open(second))
		{
			if (streamA.Length != streamB.Length)
			{
				return false;
			}
			byte[] bufferA = new byte[chunk];
			byte[] bufferB = new byte[chunk];
			// A cancelled compare reports the files as different.
			while (!cancelled())
			{
				// ReadFully fills both buffers as far as possible despite short reads, so unequal
				// counts mean one file ended first.
				int countA = ReadFully(streamA, bufferA);
				int countB = ReadFully(streamB, bufferB);
				if (countA != countB)
				{
					return false;
				}
				if (countA == 0)
				{
					return true;
				}
				for (int i = 0; i < countA; i++)
				{
					if (bufferA[i] != bufferB[i])
					{
						return false;
					}
				}
			}
			return false;
		}
	}

	private void Feed(FileStream stream, byte[] buffer, Func<bool> cancelled, Action<byte[], int> add)
	{
		long length = stream.Length;
		if (IsSampled(length))
		{
			// The first, middle and last chunk. The middle offset is (length - chunk) / 2.
			// Cancellation is not checked here.
			foreach (long offset in new long[] { 0L, (length - buffer.Length) / 2, length - buffer.Length })
			{
				stream.Position = offset;
				add(buffer, ReadFully(stream, buffer));
			}
			return;
		}
		int count;
		// If cancelled, the hash covers only the data read so far.
		while (!cancelled() && (count = stream.Read(buffer, 0, buffer.Length)) > 0)
		{
			add(buffer, count);
		}
	}

	private FileStream Open(string path)
	{
		// Sharing read, write and delete lets files held open by other programs be read.
		return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete, chunk, FileOptions.SequentialScan);
	}

	private static int ReadFully(Stream stream, byte[] buffer)
	{
		int total = 0;
		int count;
		while (total < buffer.Length && (count = stream.Read(buffer, total, buffer.Length - total)) > 0)
		{
			total += count;
		}
		return total;
	}
}
