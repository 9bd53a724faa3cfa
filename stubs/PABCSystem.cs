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
    /// Writes the prompt and reads the next word. Stores it and returns true when it is an int;
    /// otherwise the word is used up and the result is false.
    /// </summary>
    public static bool TryRead(ref int value, string prompt)
    {
        Write(prompt);
        bool ok = int.TryParse(ReadWord(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int read);
        if (ok)
        {
            value = read;
        }
        return ok;
    }

    public static bool TryRead(ref byte value, string prompt)
    {
        Write(prompt);
        bool ok = byte.TryParse(ReadWord(), NumberStyles.Integer, CultureInfo.InvariantCulture, out byte read);
        if (ok)
        {
            value = read;
        }
        return ok;
    }

    /// <summary>
    /// Reads the next word as an int. A word that is no number throws FormatException.
    /// </summary>
    public static void Read(ref int value)
    {
        value = int.Parse(ReadWord(), CultureInfo.InvariantCulture);
    }

    public static void Read(ref byte value)
    {
        value = byte.Parse(ReadWord(), CultureInfo.InvariantCulture);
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
