/*
 * Compiles a text formula once into a tree of closures, by recursive descent over the string, and
 * runs that tree on each call with the given named arguments. Evaluate keeps the compiled delegate
 * with the text it came from and rebuilds only when the serialised text differs. Syntax errors
 * therefore surface at the first evaluation, and unknown names only when the tree runs. Parser
 * levels nest from loosest to tightest: sums, products, unary signs, powers, then numbers, names,
 * parentheses and min/max calls, with each level calling the next for its operands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A serialised formula evaluated with named arguments, e.g. "min(9, 2 + L * 0.25)".
/// Grammar: numbers, argument names (case-sensitive), + - * / ^ (power, right-associative),
/// unary minus, parentheses and the functions min(a, …) and max(a, …).
/// A blank formula is empty (IsEmpty); evaluating it, bad syntax or an unknown name throw
/// a FormatException or ArgumentException with a message.
/// </summary>
[Serializable]
public class Expression
{
    /// <summary>
    /// A named argument value.
    /// </summary>
    public struct Arg
    {
        /// <summary>
        /// Compared case-sensitively with the names in the formula; if names repeat, the first
        /// match in the array wins.
        /// </summary>
        public string Name;
        public double Value;

        public Arg(string _name, double _value)
        {
            Name = _name;
            Value = _value;
        }
    }

    [SerializeField]
    private string formula = string.Empty;

    /// <summary>
    /// Neither cache field is serialised, so after loading only the formula text exists and the
    /// first Evaluate compiles it.
    /// </summary>
    [NonSerialized]
    private string compiledFormula;
    [NonSerialized]
    private Func<Arg[], double> compiled;

    public Expression()
    {
    }

    public Expression(string _formula)
    {
        // A null formula is stored as empty, so IsEmpty and ToString never see null.
        formula = _formula ?? string.Empty;
    }

    public string Formula
    {
        get { return formula; }
    }

    public bool IsEmpty
    {
        get { return string.IsNullOrWhiteSpace(formula); }
    }

    public double Evaluate(params Arg[] args)
    {
        if (IsEmpty)
            throw new InvalidOperationException("Expression: the formula is empty");

        // The formula field may be set after construction (deserialisation), so the cache is keyed
        // by its text.
        if (compiled == null || compiledFormula != formula)
        {
            compiled = new Parser(formula).Compile();
            compiledFormula = formula;
        }
        // A null argument array becomes empty, so any name in the formula then throws its
        // unknown-name ArgumentException.
        return compiled(args ?? new Arg[0]);
    }

    /// <summary>
    /// The value rounded down to an integer (a tiny tolerance absorbs float error, so 2.9999999 is 3).
    /// </summary>
    public int EvaluateToInt(params Arg[] args)
    {
        // Floor rounds toward negative infinity: 2.9999999999 becomes 3, 2.7 becomes 2 and -0.5
        // becomes -1.
        return (int)Math.Floor(Evaluate(args) + 1e-9);
    }

    public override string ToString()
    {
        return formula;
    }

    class Parser
    {
        readonly string text;
        int pos;

        public Parser(string _text)
        {
            text = _text;
        }

        FormatException Error(string message)
        {
            // The position is where scanning stood when the error was found, counted from zero in
            // the formula text.
            return new FormatException("Expression \"" + text + "\": " + message + " at position " + pos);
        }

        public Func<Arg[], double> Compile()
        {
            // The whole text must be used up: for "2 3" the sum ends after 2, and the leftover 3
            // is reported as unexpected.
            var result = ParseSum();
            SkipSpace();
            if (pos < text.Length)
                throw Error("unexpected '" + text[pos] + "'");
            return result;
        }

        void SkipSpace()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                pos++;
        }

        /// <summary>
        /// Whitespace is skipped before every operator test, so spaces may appear anywhere between
        /// tokens; pos advances only on a match.
        /// </summary>
        bool Accept(char c)
        {
            SkipSpace();
            if (pos < text.Length && text[pos] == c)
            {
                pos++;
                return true;
            }
            return false;
        }

        Func<Arg[], double> ParseSum()
        {
            var left = ParseProduct();
            while (true)
            {
                if (Accept('+'))
                {
                    // The current left delegate is copied into a before left is reassigned,
                    // because a closure that captured left itself would call itself. Looping keeps
                    // sums left-associative: 10 - 3 - 2 is (10 - 3) - 2 = 5.
                    var a = left; var b = ParseProduct();
                    left = args => a(args) + b(args);
                }
                else if (Accept('-'))
                {
                    var a = left; var b = ParseProduct();
                    left = args => a(args) - b(args);
                }
                else
                {
                    return left;
                }
            }
        }

        Func<Arg[], double> ParseProduct()
        {
            var left = ParseUnary();
            while (true)
            {
                if (Accept('*'))
                {
                    var a = left; var b = ParseUnary();
                    left = args => a(args) * b(args);
                }
                else if (Accept('/'))
                {
                    var a = left; var b = ParseUnary();
                    // Division follows double rules, so dividing by zero yields an infinity or NaN
                    // rather than throwing.
                    left = args => a(args) / b(args);
                }
                else
                {
                    return left;
                }
            }
        }

        // Unary minus binds looser than ^, so -2^2 is -4.
        Func<Arg[], double> ParseUnary()
        {
            if (Accept('-'))
            {
                var a = ParseUnary();
                return args => -a(args);
            }
            if (Accept('+'))
                return ParseUnary();
            return ParsePower();
        }

        Func<Arg[], double> ParsePower()
        {
            var left = ParsePrimary();
            if (Accept('^'))
            {
                // The exponent is parsed by ParseUnary, which leads back here, so powers are
                // right-associative and may take a sign: 2^3^2 is 2^9 = 512 and 2^-1 is 0.5.
                var a = left; var b = ParseUnary();
                return args => Math.Pow(a(args), b(args));
            }
            return left;
        }

        Func<Arg[], double> ParsePrimary()
        {
            SkipSpace();
            if (pos >= text.Length)
                throw Error("unexpected end of formula");

            var c = text[pos];
            if (c == '(')
            {
                pos++;
                var inner = ParseSum();
                if (!Accept(')'))
                    throw Error("expected ')'");
                return inner;
            }
            // A leading '.' starts a number, so .5 reads as 0.5.
            if (char.IsDigit(c) || c == '.')
                return ParseNumber();
            if (char.IsLetter(c) || c == '_')
            {
                var start = pos;
                while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_'))
                    pos++;
                var name = text.Substring(start, pos - start);
                SkipSpace();
                // Space between a name and '(' is allowed, so "min (1, 2)" is a call; any other
                // name followed by '(' is rejected in ParseFunction.
                if (pos < text.Length && text[pos] == '(')
                    return ParseFunction(name);
                // The name is resolved on each evaluation, not here, so a missing argument throws
                // only when the formula runs.
                return args => Lookup(args, name);
            }
            throw Error("unexpected '" + c + "'");
        }

        Func<Arg[], double> ParseNumber()
        {
            var start = pos;
            while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.'))
                pos++;
            double value;
            var s = text.Substring(start, pos - start);
            // The invariant culture makes '.' the decimal point whatever the device locale, and a
            // run such as 1.2.3 fails. Exponents are not read: in 1e5 the number stops at 'e' and
            // Compile reports the leftover letter.
            if (!double.TryParse(s, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value))
                throw Error("bad number '" + s + "'");
            return args => value;
        }

        Func<Arg[], double> ParseFunction(string name)
        {
            if (name != "min" && name != "max")
                throw Error("unknown function '" + name + "'");

            // ParsePrimary stopped on the '(' after skipping space, so this steps past it. At
            // least one argument is required: min() fails on the ')'.
            pos++; // '('
            var parameters = new List<Func<Arg[], double>> { ParseSum() };
            while (Accept(','))
                parameters.Add(ParseSum());
            if (!Accept(')'))
                throw Error("expected ')' after the arguments of " + name);

            var list = parameters.ToArray();
            var isMin = name == "min";
            return args =>
            {
                // Arguments fold left to right against the running result: max(1, 5, 3) holds 1,
                // then 5, then 5.
                var result = list[0](args);
                for (var i = 1; i < list.Length; i++)
                {
                    var v = list[i](args);
                    result = isMin ? Math.Min(result, v) : Math.Max(result, v);
                }
                return result;
            };
        }

        double Lookup(Arg[] args, string name)
        {
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i].Name == name)
                    return args[i].Value;
            }
            throw new ArgumentException("Expression \"" + text + "\": unknown name '" + name + "'");
        }
    }
}
