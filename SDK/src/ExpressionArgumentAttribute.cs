using System;

/// <summary>
/// Documents an argument of the Expression field it is put on: the name the formula uses, a
/// sample value (what the inspector evaluates the formula with) and what the argument means.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class ExpressionArgumentAttribute : Attribute
{
    public string Name { get; private set; }
    public double DefaultValue { get; private set; }
    public string Description { get; private set; }

    public ExpressionArgumentAttribute(string _name, double _defaultValue, string _description)
    {
        Name = _name;
        DefaultValue = _defaultValue;
        Description = _description;
    }
}
