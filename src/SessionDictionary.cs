/*
 * Holds string key-value session data and answers questions about it, taking every key name from
 * StringTable by index. A session is usable when the id and kind keys are present and it has not
 * expired. Expiry comes either from parsing one date key or from the presence of a separate flag
 * key. IsAllowed and IsStandard both start from IsUsable and then branch on IsSpecialKind. GetGuid
 * parses the id value lazily and keeps the result in _guid.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 処理結果クラス
/// </summary>
public sealed class SessionDictionary : Dictionary<string, string>
{
    // メンバ
    private Guid _guid;

    // パブリックメソッド
    public SessionDictionary(IDictionary<string, string> param) : base(param) { }

    /// <summary>
    /// 必要なキーが揃っているか判定する
    /// </summary>
    public bool HasSessionKeys()
    {
        // Only the presence of the keys is checked, so either value may still be empty.
        return ContainsKey(StringTable.Get(518)) && ContainsKey(StringTable.Get(519));
    }

    /// <summary>
    /// 利用可能かどうか判定する
    /// </summary>
    public bool IsUsable()
    {
        return HasSessionKeys() && !IsExpired();
    }

    /// <summary>
    /// 次回の日付文字列を取得する
    /// </summary>
    public string GetNextDateText()
    {
        return DictionaryHelpers.GetOrDefault<string, string>(this, StringTable.Get(525));
    }

    /// <summary>
    /// 有効期限の文字列を取得する
    /// </summary>
    public string GetDateText()
    {
        return DictionaryHelpers.GetOrDefault<string, string>(this, StringTable.Get(520));
    }

    /// <summary>
    /// 有効期限を取得する
    /// </summary>
    public DateTime GetExpiryDate()
    {
        if (HasSessionKeys())
        {
            var expiration = GetDateText();
            // Parsing uses one exact format under the invariant culture, and empty or unparsable
            // text falls through to the default below.
            if (StringUtil.HasText(expiration) && DateTime.TryParseExact(expiration, StringTable.Get(57), global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.DateTimeStyles.None, out var value))
            {
                return value;
            }
        }

        // MaxValue means a missing or bad expiry never compares as past, so IsExpired then depends
        // only on the flag key.
        return DateTime.MaxValue;
    }

    /// <summary>
    /// 期限を取得する
    /// </summary>
    public DateTime? GetOptionalDate()
    {
        if (HasSessionKeys())
        {
            var date = GetNextDateText();
            // Three formats are tried in turn, and unlike GetExpiryDate a failure yields null
            // rather than a far-future date.
            if (StringUtil.HasText(date) && DateTime.TryParseExact(date, new[] { StringTable.Get(526), StringTable.Get(57), StringTable.Get(58) }, global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.DateTimeStyles.None, out var value))
            {
                return value;
            }
        }

        return null;
    }

    /// <summary>
    /// 有効期限を判定する
    /// </summary>
    public bool IsExpired()
    {
        // The expiry is compared with local time, and the flag key forces expiry whatever its
        // value.
        return GetExpiryDate() < DateTime.Now || ContainsKey(StringTable.Get(527));
    }

    /// <summary>
    /// 期限切れかどうか判定する
    /// </summary>
    public bool HasLapsed()
    {
        return IsExpired();
    }

    /// <summary>
    /// 種別を取得する
    /// </summary>
    public string GetKindValue()
    {
        return DictionaryHelpers.GetOrDefault<string, string>(this, StringTable.Get(519));
    }

    /// <summary>
    /// 種別を判定する
    /// </summary>
    public bool IsSpecialKind()
    {
        var type = GetKindValue();
        return type == StringTable.Get(528) || type == StringTable.Get(529);
    }

    /// <summary>
    /// 許可されているか判定する
    /// </summary>
    public bool IsAllowed()
    {
        if (!IsUsable())
        {
            return false;
        }

        if (IsSpecialKind())
        {
            var key = StringTable.Get(530);
            // Only the exact text "1" grants permission, and any other value or a missing key
            // denies it.
            return ContainsKey(key) && this[key] == "1";
        }

        return true;
    }

    /// <summary>
    /// 標準の種別か判定する
    /// </summary>
    public bool IsStandard()
    {
        if (!IsUsable())
        {
            return false;
        }

        // An unusable session counts as neither standard nor, through IsAllowed, allowed.
        return !IsSpecialKind();
    }

    /// <summary>
    /// 任意のタグを取得する
    /// </summary>
    public string GetOptionalTag()
    {
        return DictionaryHelpers.GetOrDefault<string, string>(this, StringTable.Get(531), string.Empty);
    }

    /// <summary>
    /// GUIDを取得する
    /// </summary>
    public Guid GetGuid()
    {
        // The parsed value is cached in _guid after the first successful parse, and malformed id
        // text makes the Guid constructor throw FormatException.
        if (_guid == Guid.Empty && ContainsKey(StringTable.Get(518)))
        {
            _guid = new Guid(this[StringTable.Get(518)]);
        }

        return _guid;
    }

    /// <summary>
    /// IDの文字列を取得する
    /// </summary>
    public string GetId()
    {
        return DictionaryHelpers.GetOrDefault<string, string>(this, StringTable.Get(518));
    }

    /// <summary>
    /// 任意の値を取得する
    /// </summary>
    public string GetValue(string key)
    {
        return DictionaryHelpers.GetOrDefault<string, string>(this, key);
    }

    /// <summary>
    /// 任意の値を取得する
    /// </summary>
    public bool TryGetValueSafe(string key, out string value)
    {
        // Keys that StringUtil.IsEmpty rejects return false with a null value before the
        // dictionary lookup runs.
        if (StringUtil.IsEmpty(key))
        {
            value = null;
            return false;
        }

        return TryGetValue(key, out value);
    }
}
