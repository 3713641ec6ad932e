/*
 * Internal enum naming four hash algorithms with explicit, non-contiguous numeric values.
 */
namespace RalsaRo.Util {
  internal enum OtpAlgorithm {
    SHA1 = 1, SHA256 = 2, SHA512 = 3, MD5 = 10,
  }
}
