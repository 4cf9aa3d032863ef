/// <summary>
/// Rebuilds a string by XOR-ing each character's two bytes with a seed-based key that rises per
/// byte, then swapping them.
/// </summary>
internal class Module
{
  internal static string Decode(string value, int seed)
  {
    char[] chars = value.ToCharArray();
    int key = 501889705 + seed;
    for (int index = 0; index < chars.Length; index++)
    {
      int ch = chars[index];
      byte low = unchecked((byte) ((ch & 0xFF) ^ key++));
      byte high = unchecked((byte) ((ch >> 8) ^ key++));
      // The low-byte result becomes the high byte.
      chars[index] = unchecked((char) ((low << 8) | high));
    }
    return string.Intern(new string(chars));
  }
}
