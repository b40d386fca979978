using System;

/// <summary>
/// A localisation key in data ({"Tag": "population_need"}); as a string it is the localised text.
/// </summary>
[Serializable]
public class StringLocale
{
    public string Tag = string.Empty;

    public StringLocale()
    {
    }

    public StringLocale(string _tag)
    {
        Tag = _tag;
    }

    public static explicit operator StringLocale(string _tag)
    {
        return new StringLocale(_tag);
    }

    public static implicit operator string(StringLocale _value)
    {
        return _value != null ? Language.Get(_value.Tag) : string.Empty;
    }

    public override string ToString()
    {
        return this;
    }
}
