/*
 * Hash algorithm choices (SHA1, SHA256, XxHash128), numbered from zero.
 */
namespace DuplicateSearcher.Enums
{
	public enum HashAlg
	{
		SHA1 = 0,
		SHA256 = 1,
		XxHash128 = 2
	}
}
