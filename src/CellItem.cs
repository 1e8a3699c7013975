using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// One rule of the filter bar: a column's value (selector) compared with Value by Operator.
/// </summary>
internal class CellItem
{
	public FilterOperator Operator;

	public object Value;

	private readonly Func<ResultEntry, object> selector;

	private readonly FilterOperator[] operators;

	private string patternText;

	private Regex pattern;

	public CellItem(Func<ResultEntry, object> selector, params FilterOperator[] operators)
	{
		this.selector = selector;
		this.operators = operators;
	}

	/// <summary>The operators this column offers.</summary>
	public FilterOperator[] Operators
	{
		get { return operators; }
	}

	/// <summary>Takes the edited value as the rule: text trimmed, a blank text clears it.</summary>
	public void Commit()
	{
		// Only a text value is trimmed. Other values stay as they are.
		string text = Value as string;
		if (text != null)
		{
			text = text.Trim();
			Value = text.Length == 0 ? null : text;
		}
	}

	/// <summary>The item passes this rule (an empty rule passes every item).</summary>
	public bool Accepts(ResultEntry item)
	{
		if (Operator == FilterOperator.None || Value == null || item == null)
		{
			return true;
		}
		string text = Value as string;
		// A blank text passes the item even if Commit was not called.
		if (text != null && text.Trim().Length == 0)
		{
			return true;
		}
		return Matches(selector(item));
	}

	protected virtual bool Matches(object actual)
	{
		switch (Operator)
		{
			case FilterOperator.Text:
				return MatchesText(actual);
			case FilterOperator.NotText:
				return !MatchesText(actual);
			case FilterOperator.Equal:
				return Compare(actual) == 0;
			case FilterOperator.NotEqual:
				return Compare(actual) != 0;
			case FilterOperator.Less:
				return Compare(actual) < 0;
			case FilterOperator.Greater:
				return Compare(actual) > 0;
			default:
				return true;
		}
	}

	/// <summary>Wildcards (* and ?) match the whole text; without them the text is searched for (case ignored).</summary>
	private bool MatchesText(object actual)
	{
		// For an enum column, the text operators mean "has this flag". The name is parsed with
		// case ignored. An unknown name fails Text and passes NotText.
		if (actual is Enum)
		{
			return HasFlags((Enum)actual);
		}
		string text = Convert.ToString(Value, CultureInfo.CurrentCulture).Trim();
		string value = Convert.ToString(actual, CultureInfo.CurrentCulture) ?? string.Empty;
		if (text.IndexOf('*') < 0 && text.IndexOf('?') < 0)
		{
			// Without wildcards this is a substring search, culture-aware and case-ignored.
			return value.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
		}
		// The regex is cached and rebuilt only when the text changes, e.g. "a*.txt" becomes
		// ^a.*\.txt$.
		if (pattern == null || patternText != text)
		{
			patternText = text;
			pattern = new Regex("^" + Regex.Escape(text).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
		}
		return pattern.IsMatch(value);
	}

	private bool HasFlags(Enum actual)
	{
		try
		{
			Enum wanted = (Enum)Enum.Parse(actual.GetType(), Convert.ToString(Value, CultureInfo.InvariantCulture), true);
			return actual.HasFlag(wanted);
		}
		catch (ArgumentException)
		{
			return false;
		}
	}

	/// <summary>Orders the column's value against Value: dates by day, numbers as numbers, text case ignored.</summary>
	private int Compare(object actual)
	{
		if (actual == null)
		{
			// A null value orders first, so Less and NotEqual match it while Equal and Greater do
			// not.
			return -1;
		}
		if (actual is DateTime)
		{
			DateTime wanted;
			if (!TryGetDate(out wanted))
			{
				// Date text that can't be parsed also orders the value first.
				return -1;
			}
			// Only the day counts. Times of day are ignored.
			return ((DateTime)actual).Date.CompareTo(wanted.Date);
		}
		if (actual is string || actual is Enum)
		{
			return string.Compare(actual.ToString(), Convert.ToString(Value, CultureInfo.CurrentCulture).Trim(), StringComparison.CurrentCultureIgnoreCase);
		}
		try
		{
			// Value is converted to the column's type, so "10" against 9 compares as numbers, not
			// as text.
			object wanted = Convert.ChangeType(Value, actual.GetType(), CultureInfo.CurrentCulture);
			return Comparer.Default.Compare(actual, wanted);
		}
		catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
		{
			// If the conversion fails, both are compared as text.
			return string.Compare(actual.ToString(), Value.ToString(), StringComparison.CurrentCultureIgnoreCase);
		}
	}

	private bool TryGetDate(out DateTime date)
	{
		if (Value is DateTime)
		{
			date = (DateTime)Value;
			return true;
		}
		return DateTime.TryParse(Convert.ToString(Value, CultureInfo.CurrentCulture), CultureInfo.CurrentCulture, DateTimeStyles.None, out date);
	}
}
