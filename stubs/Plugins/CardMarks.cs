// Stand-in helper beside AlgorithmInstance (not part of the card maker's library): paints the card marks that
// the recognition stand-in reads, for the host and the tests. Each card is one pixel in row 0 at x = its index:
// R = letter code 1–26, G = colour code (1 red, 2 blue), B = 202, A = 255.
using System;
using UnityEngine;

public static class CardMarks
{
    /// The blue channel that marks a card pixel.
    public const byte MarkBlue = 202;

    /// A width×height grey picture with the cards of text like "A:red B:blue" (space separated, case-insensitive)
    /// painted in row 0; null or empty text gives an empty table. Throws FormatException on a malformed card.
    /// Cards beyond the picture's width are left out.
    public static Color32[] Paint(string cards, int width = 640, int height = 480)
    {
        var pixels = new Color32[width * height];
        for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(128, 128, 128, 255);
        if (string.IsNullOrWhiteSpace(cards)) return pixels;

        string[] items = cards.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        for (int x = 0; x < items.Length; x++)
        {
            string[] parts = items[x].Split(':');
            char c = parts.Length == 2 && parts[0].Length == 1 ? char.ToUpperInvariant(parts[0][0]) : '?';
            if (c < 'A' || c > 'Z')
                throw new FormatException("card \"" + items[x] + "\": expected <letter>:red or <letter>:blue");
            byte letter = (byte)(c - 'A' + 1);
            byte colour;
            if (string.Equals(parts[1], "red", StringComparison.OrdinalIgnoreCase)) colour = 1;
            else if (string.Equals(parts[1], "blue", StringComparison.OrdinalIgnoreCase)) colour = 2;
            else throw new FormatException("card \"" + items[x] + "\": the colour is red or blue");
            if (x < width) pixels[x] = new Color32(letter, colour, MarkBlue, 255);
        }
        return pixels;
    }
}
