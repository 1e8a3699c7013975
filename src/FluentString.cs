/*
 * Wraps a string in a value type that never exposes null: a missing text reads as empty, and most
 * queries and transforms forward to the matching System.String member on Value. Transforming
 * members such as padding, trimming, replacing and case changes return a new FluentString built
 * through FromString, so an instance is never changed in place and calls can be chained. The
 * DataContract and XmlText attributes let the text round-trip through data-contract and XML
 * serialization as element content. Comparison, equality and hashing all go through Value, so a
 * null text and an empty text behave as the same value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[DataContract(Namespace = "")]
public struct FluentString : IEquatable<FluentString>, IEquatable<string>, IComparable<FluentString>, IComparable<string>
{
  /// <summary>
  /// Backing text. It can be null when the struct comes from default or is an array element,
  /// because those skip the constructors. Members therefore read it through Value or test it with
  /// IsNullOrEmpty.
  /// </summary>
  string text;
  /// <summary>
  /// Built anew on each read rather than cached. FromString turns null into empty, so the result
  /// always holds a non-null empty text.
  /// </summary>
  public static FluentString Empty => FluentString.FromString(string.Empty);
  /// <summary>
  /// Serialized as the element's text content. The setter stores null unchanged and the getter
  /// turns it into an empty string, so readers never see null.
  /// </summary>
  [XmlText]
  [DataMember]
  public string Value
  {
    get
    {
      return text ?? string.Empty;
    }
    set
    {
      text = value;
    }
  }
  /// <summary>
  /// Gives the indexer the name Chars, as System.String does, for languages that call indexers by
  /// name. An index outside 0..Length-1 throws from the string indexer.
  /// </summary>
  [System.Runtime.CompilerServices.IndexerName("Chars")]
  public char this[int index] { get { return Value[index]; } }
  public int Length
  {
    get
    {
      // Reads text directly, so a default instance with null text reports 0 instead of throwing.
      if (string.IsNullOrEmpty(text))
      {
        return 0;
      }
      return text.Length;
    }
  }
  public bool IsEmpty
  {
    get
    {
      return string.IsNullOrEmpty(text);
    }
  }
  public bool IsNotEmpty
  {
    get
    {
      return !IsEmpty;
    }
  }
  public bool IsBlank
  {
    get
    {
      // True for null, empty or whitespace-only text. For "  \t" IsBlank is true while IsEmpty is
      // false.
      return string.IsNullOrWhiteSpace(text);
    }
  }
  public bool IsNotBlank
  {
    get
    {
      return !IsBlank;
    }
  }
  /// <summary>
  /// This parameterless struct constructor runs for new FluentString() but not for
  /// default(FluentString), which is why Value still guards against null.
  /// </summary>
  public FluentString()
  {
    text = string.Empty;
  }
  public FluentString(string value)
  {
    // Null input is stored as empty, so FromString(null) and Empty hold the same text.
    text = (value ?? string.Empty);
  }
  public FluentString(char[] value)
  {
    text = new string(value);
  }
  public FluentString(char c, int count)
  {
    text = new string(c, count);
  }
  public FluentString(char[] value, int startIndex, int length)
  {
    text = new string(value, startIndex, length);
  }
  /// <summary>
  /// The transforming members use these factory forms to wrap each result.
  /// </summary>
  public static FluentString FromString(string value)
  {
    return new FluentString(value);
  }
  public static FluentString FromChars(char[] value)
  {
    return new FluentString(value);
  }
  public static string ToPlainString(FluentString value)
  {
    // Reads through Value, so a default instance yields an empty string rather than null.
    return value.Value;
  }
  public int CompareTo(FluentString other)
  {
    // The two-argument string.Compare orders by the current culture, so the result can depend on
    // the machine's culture settings. CompareWith lets the caller pick the comparison.
    return string.Compare(Value, FluentString.ToPlainString(other));
  }
  public int CompareTo(string strB)
  {
    return string.Compare(Value, strB);
  }
  public int CompareWith(string other, StringComparison comparisonType)
  {
    return string.Compare(Value, other, comparisonType);
  }
  public bool ContainsText(string value)
  {
    return Value.Contains(value);
  }
  public bool ContainsWith(string value, StringComparison comparisonType)
  {
    return Value.IndexOf(value, comparisonType) >= 0;
  }
  public void CopyTextTo(int sourceIndex, char[] destination, int destinationIndex, int count)
  {
    Value.CopyTo(sourceIndex, destination, destinationIndex, count);
  }
  public bool EndsWithCulture(string value, bool ignoreCase, System.Globalization.CultureInfo culture)
  {
    return Value.EndsWith(value, ignoreCase, culture);
  }
  public bool EndsWithText(string value)
  {
    return Value.EndsWith(value);
  }
  public bool EndsWithComparison(string value, StringComparison comparisonType)
  {
    return Value.EndsWith(value, comparisonType);
  }
  public override bool Equals(object obj)
  {
    if (obj == null)
    {
      return false;
    }
    // A boxed FluentString is compared by its text. Any other object goes to string.Equals, so a
    // plain string with the same characters counts as equal and other types never do. The
    // comparison is ordinal and case-sensitive.
    if (obj is FluentString)
    {
      FluentString other = (FluentString)obj;
      return Value.Equals(other.Value);
    }
    return Value.Equals(obj);
  }
  public bool Equals(FluentString other)
  {
    return Value.Equals(other.Value);
  }
  public bool Equals(string value)
  {
    return Value.Equals(value);
  }
  public bool EqualsWith(string value, StringComparison comparisonType)
  {
    return Value.Equals(value, comparisonType);
  }
  public override int GetHashCode()
  {
    // Hashes Value, so instances that are equal through Equals, including a null text and an empty
    // one, produce the same hash.
    return Value.GetHashCode();
  }
  public int IndexOfChar(char value)
  {
    return Value.IndexOf(value);
  }
  public int IndexOfCharFrom(char value, int startIndex)
  {
    return Value.IndexOf(value, startIndex);
  }
  public int IndexOfText(string value)
  {
    return Value.IndexOf(value);
  }
  public int IndexOfTextWith(string value, StringComparison comparisonType)
  {
    return Value.IndexOf(value, comparisonType);
  }
  public int IndexOfCharIn(char value, int startIndex, int count)
  {
    return Value.IndexOf(value, startIndex, count);
  }
  public int IndexOfTextFrom(string value, int startIndex)
  {
    return Value.IndexOf(value, startIndex);
  }
  public int IndexOfTextFromWith(string value, int startIndex, StringComparison comparisonType)
  {
    return Value.IndexOf(value, startIndex, comparisonType);
  }
  public int IndexOfTextIn(string value, int startIndex, int count)
  {
    return Value.IndexOf(value, startIndex, count);
  }
  public int IndexOfTextInWith(string value, int startIndex, int count, StringComparison comparisonType)
  {
    return Value.IndexOf(value, startIndex, count, comparisonType);
  }
  public int IndexOfAnyChar(char[] anyOf)
  {
    return Value.IndexOfAny(anyOf);
  }
  public int IndexOfAnyCharFrom(char[] anyOf, int startIndex)
  {
    return Value.IndexOfAny(anyOf, startIndex);
  }
  public int IndexOfAnyCharIn(char[] anyOf, int startIndex, int count)
  {
    return Value.IndexOfAny(anyOf, startIndex, count);
  }
  public FluentString InsertText(int startIndex, string value)
  {
    return FluentString.FromString(Value.Insert(startIndex, value));
  }
  public bool IsNormalForm()
  {
    return Value.IsNormalized();
  }
  public bool IsNormalizedAs(System.Text.NormalizationForm normalizationForm)
  {
    return Value.IsNormalized(normalizationForm);
  }
  public int LastIndexOfChar(char value)
  {
    return Value.LastIndexOf(value);
  }
  public int LastIndexOfCharFrom(char value, int startIndex)
  {
    return Value.LastIndexOf(value, startIndex);
  }
  public int LastIndexOfText(string value)
  {
    return Value.LastIndexOf(value);
  }
  public int LastIndexOfTextWith(string value, StringComparison comparisonType)
  {
    return Value.LastIndexOf(value, comparisonType);
  }
  public int LastIndexOfCharIn(char value, int startIndex, int count)
  {
    return Value.LastIndexOf(value, startIndex, count);
  }
  public int LastIndexOfTextFrom(string value, int startIndex)
  {
    return Value.LastIndexOf(value, startIndex);
  }
  public int LastIndexOfTextFromWith(string value, int startIndex, StringComparison comparisonType)
  {
    return Value.LastIndexOf(value, startIndex, comparisonType);
  }
  public int LastIndexOfTextIn(string value, int startIndex, int count)
  {
    return Value.LastIndexOf(value, startIndex, count);
  }
  public int LastIndexOfTextInWith(string value, int startIndex, int count, StringComparison comparisonType)
  {
    return Value.LastIndexOf(value, startIndex, count, comparisonType);
  }
  public int LastIndexOfAnyChar(char[] anyOf)
  {
    return Value.LastIndexOfAny(anyOf);
  }
  public int LastIndexOfAnyCharFrom(char[] anyOf, int startIndex)
  {
    return Value.LastIndexOfAny(anyOf, startIndex);
  }
  public int LastIndexOfAnyCharIn(char[] anyOf, int startIndex, int count)
  {
    return Value.LastIndexOfAny(anyOf, startIndex, count);
  }
  public FluentString Normalized()
  {
    return FluentString.FromString(Value.Normalize());
  }
  public FluentString NormalizedAs(System.Text.NormalizationForm normalizationForm)
  {
    return FluentString.FromString(Value.Normalize(normalizationForm));
  }
  public FluentString PadLeftTo(int totalWidth)
  {
    return FluentString.FromString(Value.PadLeft(totalWidth));
  }
  public FluentString PadLeftWith(int totalWidth, char paddingChar)
  {
    return FluentString.FromString(Value.PadLeft(totalWidth, paddingChar));
  }
  public FluentString PadRightTo(int totalWidth)
  {
    return FluentString.FromString(Value.PadRight(totalWidth));
  }
  public FluentString PadRightWith(int totalWidth, char paddingChar)
  {
    return FluentString.FromString(Value.PadRight(totalWidth, paddingChar));
  }
  public FluentString RemoveFrom(int startIndex)
  {
    return FluentString.FromString(Value.Remove(startIndex));
  }
  public FluentString RemoveRange(int startIndex, int count)
  {
    return FluentString.FromString(Value.Remove(startIndex, count));
  }
  public FluentString ReplaceChar(char oldChar, char newChar)
  {
    return FluentString.FromString(Value.Replace(oldChar, newChar));
  }
  public FluentString ReplaceText(string oldValue, string newValue)
  {
    return FluentString.FromString(Value.Replace(oldValue, newValue));
  }
  public string[] SplitChars(params char[] separator)
  {
    return Value.Split(separator);
  }
  public string[] SplitOnChar(char separator, StringSplitOptions options = StringSplitOptions.None)
  {
    // Unlike SplitChars, null or empty text yields an empty array. For "", SplitChars(',') returns
    // one empty element while SplitOnChar(',') returns none.
    if (string.IsNullOrEmpty(text))
    {
      return Array.Empty<string>();
    }
    return text.Split(new char[]
    {
            separator
    }, options);
  }
  public string[] SplitOnText(string separator, StringSplitOptions options = StringSplitOptions.None)
  {
    // Follows the same empty-text rule as SplitOnChar, with a single string separator matched
    // ordinally.
    if (string.IsNullOrEmpty(text))
    {
      return Array.Empty<string>();
    }
    return text.Split(new string[]
    {
            separator
    }, options);
  }
  public string[] SplitCharsWith(char[] separator, StringSplitOptions options)
  {
    return Value.Split(separator, options);
  }
  public string[] SplitTexts(string[] separator, StringSplitOptions options = StringSplitOptions.None)
  {
    return Value.Split(separator, options);
  }
  public string[] SplitTextsMax(string[] separator, int count, StringSplitOptions options = StringSplitOptions.None)
  {
    return Value.Split(separator, count, options);
  }
  public bool StartsWithText(string value)
  {
    return Value.StartsWith(value);
  }
  public bool StartsWithComparison(string value, StringComparison comparisonType)
  {
    return Value.StartsWith(value, comparisonType);
  }
  public bool StartsWithCulture(string value, bool ignoreCase, System.Globalization.CultureInfo culture)
  {
    return Value.StartsWith(value, ignoreCase, culture);
  }
  public FluentString SubstringFrom(int startIndex)
  {
    return FluentString.FromString(Value.Substring(startIndex));
  }
  public FluentString SubstringOf(int startIndex, int length)
  {
    return FluentString.FromString(Value.Substring(startIndex, length));
  }
  public char[] ToChars()
  {
    return Value.ToCharArray();
  }
  public FluentString ToLowerCase()
  {
    return FluentString.FromString(Value.ToLower());
  }
  public FluentString ToLowerInvariantText()
  {
    return FluentString.FromString(Value.ToLowerInvariant());
  }
  public override string ToString()
  {
    return Value;
  }
  public FluentString ToUpperCase()
  {
    return FluentString.FromString(Value.ToUpper());
  }
  public FluentString ToUpperInvariantText()
  {
    return FluentString.FromString(Value.ToUpperInvariant());
  }
  public FluentString Trimmed()
  {
    return FluentString.FromString(Value.Trim());
  }
  public FluentString TrimChars(params char[] trimChars)
  {
    return FluentString.FromString(Value.Trim(trimChars));
  }
  public FluentString TrimEndChars(params char[] trimChars)
  {
    return FluentString.FromString(Value.TrimEnd(trimChars));
  }
  public FluentString TrimStartChars(params char[] trimChars)
  {
    return FluentString.FromString(Value.TrimStart(trimChars));
  }
  public FluentString Left(int length)
  {
    string value = Value;
    // Returns the whole text when length reaches or exceeds its size, so Left(10) on "abc" gives
    // "abc". Otherwise it returns the first length characters. A negative length still reaches
    // Substring, which throws.
    return FluentString.FromString((length >= value.Length) ? value : value.Substring(0, length));
  }
  public FluentString Right(int length)
  {
    string value = Value;
    // Takes the last length characters by starting at Length - length. For "abcdef" and length 2
    // the start is 4, giving "ef". A length at or above the text length returns the whole text.
    return FluentString.FromString((length >= value.Length) ? value : value.Substring(value.Length - length, length));
  }
  public IEnumerator<char> GetCharEnumerator()
  {
    return Value.GetEnumerator();
  }
  public static bool IsEqualTo(FluentString left, string right)
  {
    // Goes through Equals(string), so the comparison is ordinal and a null right side is unequal
    // to every instance, even an empty one.
    return left.Equals(right);
  }
  public static bool IsNotEqualTo(FluentString left, string right)
  {
    return !FluentString.IsEqualTo(left, right);
  }
}
