/*
 * Caches the hash of name and recomputes it whenever name differs from the string it was computed
 * from, so a name edited after a read still gives the matching hash.
 */
using System;
using UnityEngine;

/// <summary>
/// An animator state name with its hash (Animator.StringToHash), e.g. {"name": "stay"} in data.
/// </summary>
[Serializable]
public class StringHashed
{
    public string name = string.Empty;

    [NonSerialized]
    private string hashedName;
    [NonSerialized]
    private int hash;

    public StringHashed()
    {
    }

    public StringHashed(string _name)
    {
        name = _name;
    }

    public int Hash
    {
        get
        {
            if (hashedName != name)
            {
                // A null name is hashed as the empty string.
                hash = Animator.StringToHash(name ?? string.Empty);
                hashedName = name;
            }
            return hash;
        }
    }

    public static implicit operator StringHashed(string _name)
    {
        return new StringHashed(_name);
    }

    public static implicit operator string(StringHashed _value)
    {
        // A null StringHashed converts to a null string.
        return _value != null ? _value.name : null;
    }

    public override string ToString()
    {
        return name;
    }
}
