/*
 * Extension checks that classify a byte as an ASCII lowercase letter, uppercase letter or decimal
 * digit by comparing it against the inclusive code ranges for a–z, A–Z and 0–9.
 */
namespace AboutBox
{
  internal static class ByteClassifier
  {
    public static bool IsLetter(this byte value) => value.IsLowerCaseLetter() || value.IsUpperCaseLetter();

    public static bool IsLowerCaseLetter(this byte value) => 97 <= value && value <= 122;

    public static bool IsUpperCaseLetter(this byte value) => 65 <= value && value <= 90;

    public static bool IsDigit(this byte value) => 48 <= value && value <= 57;
  }
}
