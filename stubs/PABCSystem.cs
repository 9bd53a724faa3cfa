// Stand-in for the system unit of PascalABC.NET, which no package registry serves. It holds only
// the members that src/ calls, written from those calls, on top of System.Console.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace PABCSystem;

public static class PABCSystem
{
    private static readonly Random random = new Random();

    /// <summary>
    /// Writes each value as plain text: numbers in invariant form, a char as itself.
    /// </summary>
    public static void Write(params object[] values)
    {
        foreach (object value in values)
        {
            Console.Write(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }

    public static void writeln(params object[] values)
    {
        Write(values);
        Console.WriteLine();
    }

    /// <summary>
    /// The value's text right-aligned in width characters.
    /// </summary>
    public static string FormatValue(object value, int width)
    {
        return Convert.ToString(value, CultureInfo.InvariantCulture).PadLeft(width);
    }

    /// <summary>
    /// The nearest integer, halves away from zero.
    /// </summary>
    public static int Round(double value)
    {
        return (int)Math.Round(value, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// A random integer from 0 to n-1.
    /// </summary>
    public static int Random(int n)
    {
        return random.Next(n);
    }

    /// <summary>
    /// Writes the prompt and reads the next word. Stores it and returns true when it is a number
    /// of the value's type; otherwise the word is used up and the result is false.
    /// </summary>
    public static bool TryRead<T>(ref T value, string prompt) where T : IParsable<T>
    {
        Write(prompt);
        bool ok = T.TryParse(ReadWord(), CultureInfo.InvariantCulture, out T read);
        if (ok)
        {
            value = read;
        }
        return ok;
    }

    /// <summary>
    /// Reads the next word as a number of the value's type. A word that is no number throws
    /// FormatException.
    /// </summary>
    public static void Read<T>(ref T value) where T : IParsable<T>
    {
        value = T.Parse(ReadWord(), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The next whitespace-separated word of standard input. At the end of input it throws, so
    /// that no read loop spins on an input that has run out.
    /// </summary>
    private static string ReadWord()
    {
        int c = Console.In.Read();
        while (c >= 0 && char.IsWhiteSpace((char)c))
        {
            c = Console.In.Read();
        }
        if (c < 0)
        {
            throw new EndOfStreamException("Standard input has ended.");
        }
        StringBuilder word = new StringBuilder();
        while (c >= 0 && !char.IsWhiteSpace((char)c))
        {
            word.Append((char)c);
            c = Console.In.Read();
        }
        return word.ToString();
    }
}
