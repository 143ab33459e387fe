namespace AboutBox
{
  internal static class ByteClassifier
  {
    public static bool IsLetter(this byte value) => value.IsLowerCaseLetter() || value.IsUpperCaseLetter();

    public static bool IsLowerCaseLetter(this byte value) => (byte) 97 <= value && value <= (byte) 122;

    public static bool IsUpperCaseLetter(this byte value) => (byte) 65 <= value && value <= (byte) 90;

    public static bool IsDigit(this byte c) => (byte) 48 <= c && c <= (byte) 57;
  }
}
