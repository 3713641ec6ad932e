using System;
using System.IO;
using System.Security.Cryptography;

  /// <summary>
  /// Вспомогательные методы для вычисления хешей.
  /// </summary>
  internal static class PathHelper
  {
    /// <summary>
    /// Делает строку Base64 пригодной для адреса.
    /// </summary>
    private static string MakeUrlSafe(string value)
    {
      // An MD5 digest is 16 bytes, which is 24 Base64 characters before these replacements. '+'
      // and '/' are swapped so the token can sit in a path or query.
      return value.Replace('+', '-').Replace('/', '_').Replace(StringResolver.GetString(1490418368), string.Empty);
    }

    /// <summary>
    /// Вычисляет токен для адреса по строке.
    /// </summary>
    public static string ComputeUrlToken(string value)
    {
      if (value == null)
      {
        return null;
      }
      return MakeUrlSafe(ComputeMd5Base64(value));
    }

    /// <summary>
    /// Вычисляет токен для адреса по набору байт.
    /// </summary>
    public static string ComputeUrlToken(byte[] data)
    {
      if (data == null)
      {
        return null;
      }
      return MakeUrlSafe(ComputeMd5Base64(data));
    }

    /// <summary>
    /// Вычисляет токен для адреса по потоку.
    /// </summary>
    public static string ComputeUrlToken(Stream stream)
    {
      if (stream == null)
      {
        return null;
      }
      return MakeUrlSafe(ComputeMd5Base64(stream));
    }

    /// <summary>
    /// Вычисляет MD5 строки в виде Base64.
    /// </summary>
    public static string ComputeMd5Base64(string value)
    {
      if (value == null)
      {
        return null;
      }
      // The text is hashed as UTF-16 little-endian, so the same text hashed as UTF-8 gives a
      // different token.
      return ComputeMd5Base64(System.Text.Encoding.Unicode.GetBytes(value));
    }

    /// <summary>
    /// Вычисляет MD5 набора байт в виде Base64.
    /// </summary>
    public static string ComputeMd5Base64(byte[] data)
    {
      if (data == null)
      {
        return null;
      }
      return Convert.ToBase64String(new MD5CryptoServiceProvider().ComputeHash(data));
    }

    /// <summary>
    /// Вычисляет MD5 потока в виде Base64.
    /// </summary>
    public static string ComputeMd5Base64(Stream stream)
    {
      if (stream == null)
      {
        return null;
      }
      // Hashing reads from the stream's current position to its end, and the position is left at
      // the end.
      return Convert.ToBase64String(new MD5CryptoServiceProvider().ComputeHash(stream));
    }
  }
